/*
 * Keeps an in-memory list of SCItem entries alongside an item database reference; the AddItem
 * operation is declared here.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * 
 * Holds inventory state and methods
 * 
 */
public class InventoryManager : MonoBehaviour
{
    public ItemDataScriptableObject itemDatabase;
    /// <summary>
    /// GetAllItems hands back this same list instance, so changes a caller makes to it change the
    /// inventory itself.
    /// </summary>
    private List<SCItem> m_Items = new List<SCItem>();

    
    //----------------------------------------------------------
    //
    // Accessor
    //
    //----------------------------------------------------------

    public List<SCItem> GetAllItems() { return m_Items; }

    //----------------------------------------------------------
    //
    // Opperators
    //
    //----------------------------------------------------------

    public void AddItem(string key, bool wantsSave = true)
    {
    }


}
