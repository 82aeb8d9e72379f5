/*
 * Drives one tab of the customisation menu. Clicking its button raises onSelectedCategorie,
 * switches the background, text colour and icon to their selected look, and shows the items panel
 * under the tab. UnSelectCategorie restores the unselected look and hides that panel, and a
 * listener decides when to call it. Save and init calls are passed on to every ItemUIHolder found
 * under the items panel.
 */
using System;
using System.Collections.Generic;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CustomisationCategorieUI : MonoBehaviour
{
    private Button _button;

    public bool firstSelectedCategorie;
    
    [SerializeField] private GameObject itemsHolder;
    
    [Header("BG")]
    [SerializeField] private Image img;
    [SerializeField] private Sprite selectedSprite;
    [SerializeField] private Sprite notSelectedSprite;
    
    [Header("Text")]
    [SerializeField] private TMP_Text text;
    [SerializeField] private Color selectedTextColor;
    [SerializeField] private Color notSelectedTextColor;

    [Header("Icon")] 
    [SerializeField] private Image icon;
    [SerializeField] private Sprite iconSelectedSprite;
    [SerializeField] private Sprite iconNotSelectedSprite;
    
    /// <summary>
    /// Filled in Awake with inactive children too (the true argument), so holders inside a hidden
    /// panel are still initialised and saved.
    /// </summary>
    [SerializeField, ReadOnly] private List<ItemUIHolder> _holders = new List<ItemUIHolder>();

    public event Action<CustomisationCategorieUI> onSelectedCategorie;

    private void Awake()
    {
        _holders.AddRange(itemsHolder.GetComponentsInChildren<ItemUIHolder>(true));
        
        _button = GetComponent<Button>();
        _button.onClick.AddListener(SelectCategorie);
    }

    public void SelectCategorie()
    {
        // The event is raised before the visuals change, so a listener can unselect the previous
        // tab first.
        onSelectedCategorie?.Invoke(this);
        
        img.sprite = selectedSprite;
        text.color = selectedTextColor;
        icon.sprite = iconSelectedSprite;
        
        itemsHolder.SetActive(true);
    }
    
    public void UnSelectCategorie()
    {
        img.sprite = notSelectedSprite;
        text.color = notSelectedTextColor;
        icon.sprite = iconNotSelectedSprite;
        
        itemsHolder.SetActive(false);
    }

    public void SaveCustom()
    {
        _holders.ForEach(x => x.SaveCustom());
    }

    public void InitHolders()
    {
        _holders.ForEach(x => x.InitHolder());
    }
}
