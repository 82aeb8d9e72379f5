/*
 * Shows one piece of clothing at a time for the hat, eye, accessory or suit category by switching
 * child GameObjects on and off. InitHolder collects the direct children of every item holder,
 * drops any whose name contains "Judge", hides the rest and then selects the saved item. The item
 * buttons and _items are matched by position, since item.Index picks the object to show.
 * SaveCustom writes the selected index under the same key that LoadCurrentItem reads.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemGoHolderUI : ItemUIHolder
{
    [SerializeField] private List<Transform> _items = new List<Transform>();

    public override void InitHolder()
    {
        SetUpHolder();
        
        foreach (Transform t in itemHolders)
        {
            // Cast<Transform> enumerates direct children only, in hierarchy order, so nested
            // objects are not counted as items.
            _items.AddRange(t.Cast<Transform>().ToList());
        }

        _items.RemoveAll(s => s.gameObject.name.Contains("Judge"));

        _items.ForEach(x => x.gameObject.SetActive(false));
        
        LoadCurrentItem();
    }

    protected override async void LoadCurrentItem()
    {
        // Saved indexes are read as float and cast to int before indexing _itemsUI. Suits fall
        // back to "1" and the other categories to "0".
        float itemIndex = -1;

        switch (categorie)
        {
            case ECATEGORIE.HATS:
                itemIndex = await SaveService.Client.Load<float>("HAT_INDEX", "0");
                break;
            case ECATEGORIE.EYES:
                itemIndex = await SaveService.Client.Load<float>("EYE_INDEX", "0");
                break;
            case ECATEGORIE.ACCESORIES:
                itemIndex = await SaveService.Client.Load<float>("ACCESSORY_INDEX", "0");
                break;
            case ECATEGORIE.SUITS:
                itemIndex = await SaveService.Client.Load<float>("SUIT_INDEX", "1");
                break;
        }

        _itemsUI[(int) itemIndex].SelectItem();
    }

    protected override void OnSelectedItem(ItemUI item)
    {
        // The previous item's object is hidden through its own Index before the new one is shown.
        // Selecting the same item again just keeps it visible.
        if (selectedItem != null && selectedItem != item)
        {
            _items[selectedItem.Index].gameObject.SetActive(false);
            selectedItem.UnSelectItem();
        }

        _items[item.Index].gameObject.SetActive(true);
        selectedItem = item;
    }

    public override void SaveCustom()
    {
        switch (categorie)
        {
            case ECATEGORIE.HATS:
                SaveService.Client.Save("HAT_INDEX", selectedItem.Index);
                break;
            case ECATEGORIE.EYES:
                SaveService.Client.Save("EYE_INDEX", selectedItem.Index);
                break;
            case ECATEGORIE.ACCESORIES:
                SaveService.Client.Save("ACCESSORY_INDEX", selectedItem.Index);
                break;
            case ECATEGORIE.SUITS:
                SaveService.Client.Save("SUIT_INDEX", selectedItem.Index);
                // IS_BODY records, as 1 or 0, whether the chosen suit's linked objects include one
                // whose name contains "Body".
                SaveService.Client.Save("IS_BODY", selectedItem.IsBodyActivated ? 1 : 0);
                break;
        }
    }
}
