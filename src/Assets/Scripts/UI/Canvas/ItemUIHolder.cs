/*
 * Base class for panels that list selectable items in one category. SetUpHolder gives each direct
 * child's ItemUI its position as Index and routes its selection event to OnSelectedItem.
 * Subclasses decide how to load the current item, react to a selection, save, and initialise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public abstract class ItemUIHolder : MonoBehaviour
{
    [SerializeField] protected List<Transform> itemHolders;
    [SerializeField] protected ECATEGORIE categorie;
    protected ItemUI selectedItem;

    protected List<ItemUI> _itemsUI = new List<ItemUI>();

    protected abstract void LoadCurrentItem();

    protected void SetUpHolder()
    {
        // Cast<Transform> lists only direct children, in hierarchy order, so Index matches sibling
        // order.
        List<Transform> children = transform.Cast<Transform>().ToList();
        for (int i = 0; i < children.Count; i++)
        {
            // Expects every direct child to carry an ItemUI.
            ItemUI itemUI = children[i].GetComponent<ItemUI>();
            itemUI.Index = i;
            itemUI.onSelectedItem += OnSelectedItem;
            _itemsUI.Add(itemUI);
        }
    }

    protected abstract void OnSelectedItem(ItemUI itemUI);

    public abstract void SaveCustom();

    public abstract void InitHolder();
}
