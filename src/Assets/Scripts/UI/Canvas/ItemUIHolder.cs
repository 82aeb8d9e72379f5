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
        List<Transform> childern = transform.Cast<Transform>().ToList();
        for (int i = 0; i < childern.Count; i++)
        {
            ItemUI _itemSUI = childern[i].GetComponent<ItemUI>();
            _itemSUI.Index = i;
            _itemSUI.onSelectedItem += OnSelectedItem;
            _itemsUI.Add(_itemSUI);
        }
    }

    protected abstract void OnSelectedItem(ItemUI itemUI);

    public abstract void SaveCustom();

    public abstract void InitHolder();
}
