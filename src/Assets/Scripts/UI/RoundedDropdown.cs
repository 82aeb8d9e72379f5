/*
 * Networked deck picker on a TMP_Dropdown. A local choice writes the index and option text into
 * two SyncVars, and their hooks show the name and switch the background between the base-deck
 * sprite (index 0) and the custom-deck sprite. Update polls the dropdown every frame and raises
 * onDropDownExpanded only when its expanded state changes, which restyles the first and last
 * entries of the opened list.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Mirror;

public class RoundedDropdown : NetworkBehaviour
{
    TMP_Dropdown _dropdown;
    [SerializeField] private TMP_Text dropdownText;
    [SerializeField] private GameObject arrow;
    [SerializeField] private Image bgImage;
    [SerializeField] private Sprite bgCustomCardsSelectedSprite;
    [SerializeField] private Sprite bgBaseCardsSelectedSprite;
    [SerializeField] private Image bgExpandedImage;
    [SerializeField] private Sprite firstOptionSprite;
    [SerializeField] private Color firstOptionTextColor;
    [SerializeField] private Sprite lastOptionTextBackGround;

    [SyncVar(hook = (nameof(UpdatedSelectedDeckName)))][ReadOnly] public string selectedDeckName;
    [SyncVar(hook = (nameof(UpdatedSelectedDeckIndex)))][ReadOnly] public int selectedDeckIndex;
    private event System.Action<bool> onDropDownExpanded;
    /// <summary>
    /// Holds the last seen value of _dropdown.IsExpanded. Comparing against it turns per-frame
    /// polling into one event per open and one per close.
    /// </summary>
    private bool isEpdanded;

    private void Awake()
    {
        onDropDownExpanded += OnDropdownExpanded;
        _dropdown = GetComponent<TMP_Dropdown>();
        _dropdown.onValueChanged.AddListener(OnDropdownValueChanged);
    }

    private void OnDropdownValueChanged(int index)
    {
        selectedDeckIndex = index;
        selectedDeckName = _dropdown.options[index].text;
    }

    private void UpdatedSelectedDeckName(string oldValue, string newValue)
    {
        Debug.Log(newValue);
        // The displayed name goes through SetSubString with 13 and "...", while the full name
        // stays in selectedDeckName.
        dropdownText.text = newValue.SetSubString(13, "...");
    }

    private void UpdatedSelectedDeckIndex(int oldValue, int newValue)
    {
        if (newValue != 0)
        {
            bgImage.sprite = bgCustomCardsSelectedSprite;
            return;
        }
        bgImage.sprite = bgBaseCardsSelectedSprite;
    }

    public void Init(bool isHost)
    {
        // The arrow is visible only when isHost is true.
        arrow.SetActive(isHost);
    }

    private void OnDropdownExpanded(bool expanded)
    {

        bgExpandedImage.enabled = expanded;
        if (!expanded) return;
        var content = _dropdown.transform.FindRecursive("Content");
        // Child 1, not child 0, is styled as the first option. With a single option it is also the
        // last child and gets both treatments.
        var firstOptionGo = content.GetChild(1);
        var firstOption = firstOptionGo.GetComponent<RoundedDropdownOption>();
        firstOption.SwitchSprite(firstOptionSprite);
        firstOption.SwitchTextColor(firstOptionTextColor);

        var childCount = content.childCount;
        var lastOptionGo = content.GetChild(childCount - 1);
        var LastOption = lastOptionGo.GetComponent<RoundedDropdownOption>();
        LastOption.SwitchBackground(lastOptionTextBackGround);
    }
    private void Update()
    {
        SetDropdown();
    }

    private void SetDropdown()
    {
        if (_dropdown.IsExpanded && !isEpdanded)
        {
            isEpdanded = true;
            onDropDownExpanded?.Invoke(true);
            return;
        }

        if (!_dropdown.IsExpanded && isEpdanded)
        {
            isEpdanded = false;
            onDropDownExpanded?.Invoke(false);
        }

    }
}
