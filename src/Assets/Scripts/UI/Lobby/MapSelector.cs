/*
 * One map entry: clicking its Button shows the selected icon and panel sprite, then raises
 * onMapSelected with its map type and itself. It never clears its own highlight; the listener
 * calls UnSelectMap on the previously chosen entry instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MapSelector : MonoBehaviour
{
    public event Action<EMAP_TYPE, MapSelector> onMapSelected;
    
    private Button button;
    
    [SerializeField] private Image selectedPanelImage;
    [SerializeField] private Sprite selectedPanelSprite;
    [SerializeField] private Sprite unSelectedPanelSprite;

    [SerializeField] private Image selectedIconImage;

    [SerializeField] private EMAP_TYPE mapType;
    
    private void Awake()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(OnSelectMap);
    }

    private void OnSelectMap()
    {
        selectedIconImage.enabled = true;
        
        selectedPanelImage.sprite = selectedPanelSprite;
        
        onMapSelected?.Invoke(mapType, this);
    }

    public void UnSelectMap()
    {
        selectedIconImage.enabled = false;
        
        selectedPanelImage.sprite = unSelectedPanelSprite;
    }
}
