/*
 * One selectable entry in a holder. Clicking it raises onSelectedItem with itself and then
 * activates its linked objects, and UnSelectItem deactivates them. Index is not set here; holders
 * use it as the position of the matching object or shader value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ItemUI : MonoBehaviour
{
    public event Action<ItemUI> onSelectedItem;

    private Button _button;

    [SerializeField] private List<GameObject> toActivateOnSelected;

    public bool IsBodyActivated { get; set; }

    public int Index { get; set; }

    private void Awake()
    {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(SelectItem);
    }

    public void SelectItem()
    {
        onSelectedItem?.Invoke(this);
        
        // IsBodyActivated becomes true when any linked object's name contains "Body". Suit saving
        // reads this flag.
        var body = toActivateOnSelected.FirstOrDefault(x => x.name.Contains("Body"));
        IsBodyActivated = body != null;

        toActivateOnSelected.ForEach(x => x.SetActive(true));
    }

    public void UnSelectItem()
    {
        toActivateOnSelected.ForEach(x => x.SetActive(false));
    }
}
