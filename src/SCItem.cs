/*
 * Item catalogue asset that holds each item's key, sprite and multiple-ownership flag, with lookup
 * by key.
 */
using UnityEngine;
using System;

[CreateAssetMenuAttribute(fileName = "Data", menuName = "ScriptableObjects/ItemDataScriptableObject", order = 1)]
public class ItemDataScriptableObject : ScriptableObject
{
    public SCItem[] allItems;

    public SCItem FindByKey(string key)
    {
        // Returns the first match, or null when no item has the key.
        int index = Array.FindIndex(allItems, x => x.itemKey == key);
        if (index != -1)
        {
            return allItems[index];
        }
        else
        {
            return null;
        }
    }
}

[Serializable]
public class SCItem
{
    public string itemKey;
    public Sprite img;
    public bool allowMultiple = true;
}
