/*
 * Applies a suit colour or skin choice by writing the selected item's index into the _Index float
 * of the first material on every Renderer under the item holders. InitHolder gathers those
 * renderers, including inactive ones, and then selects the saved colour. For suit colour, the
 * holder's sibling position is treated as the suit it belongs to. Only the holder matching the
 * saved SUIT_INDEX restores SUIT_COLOR_INDEX, and the others start at colour 0.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemShaderHolderUI : ItemUIHolder
{
    private static readonly int Index = Shader.PropertyToID("_Index");
    private List<Renderer> renderers = new List<Renderer>();

    private int siblingIndex;

    public override void InitHolder()
    {
        SetUpHolder();

        siblingIndex = transform.GetSiblingIndex();

        List<Renderer> children = new List<Renderer>();

        // Returning here also skips LoadCurrentItem, so no colour is selected when there are no
        // item holders.
        if (itemHolders == null) return;
        foreach (Transform t in itemHolders)
        {
            children.AddRange(t.GetComponentsInChildren<Renderer>(true).ToList());
        }

        children.ForEach(x =>
        {
            Renderer r = x.GetComponent<Renderer>();
            renderers.Add(r);
        });

        LoadCurrentItem();
    }

    protected override async void LoadCurrentItem()
    {
        float colorIndex = -1;

        switch (categorie)
        {
            case ECATEGORIE.SUIT_COLOR:
                float suitIndex = await SaveService.Client.Load<float>("SUIT_INDEX", "1");
                if ((int) suitIndex == siblingIndex)
                    colorIndex = await SaveService.Client.Load<float>("SUIT_COLOR_INDEX", "0");
                else
                    colorIndex = 0;
                break;
            case ECATEGORIE.SKIN:
                colorIndex = await SaveService.Client.Load<float>("SKIN_COLOR_INDEX", "0");
                break;
        }

        _itemsUI[(int) colorIndex].SelectItem();
    }

    protected override void OnSelectedItem(ItemUI item)
    {
        if (selectedItem != null && selectedItem != item)
        {
            selectedItem.UnSelectItem();
        }

        selectedItem = item;

        // Renderer.materials yields this renderer's own material instances, so the colour change
        // does not alter the shared material asset.
        renderers.ForEach(x => { x.materials[0].SetFloat(Index, item.Index); });
    }

    public override void SaveCustom()
    {
        switch (categorie)
        {
            case ECATEGORIE.SUIT_COLOR:
                // Only the active suit-colour holder saves, so holders for other suits do not
                // overwrite SUIT_COLOR_INDEX.
                if (gameObject.activeSelf)
                    SaveService.Client.Save("SUIT_COLOR_INDEX", selectedItem.Index);
                break;
            case ECATEGORIE.SKIN:
                SaveService.Client.Save("SKIN_COLOR_INDEX", selectedItem.Index);
                break;
        }
    }
}
