/*
 * Maps store inventory items to their list entries and, on request, selects the matching entry in
 * scrollingPanel one frame later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoreInventorySelector : MonoBehaviour
{
    [System.Serializable]
    public class ItemToObjectMap
    {
        public StoreInventoryItems item;
        public GameObject listEntry;
    }

    public ItemToObjectMap[] supportedItems;
    public ScrollingPanel scrollingPanel;

    private Dictionary<StoreInventoryItems, GameObject> itemMap = new Dictionary<StoreInventoryItems, GameObject>();

    private void Awake()
    {
        for(int x = 0; x < supportedItems.Length; ++x)
        {
            // Indexed assignment, so a repeated item keeps the last entry instead of throwing.
            itemMap[supportedItems[x].item] = supportedItems[x].listEntry;
        }
    }

    public void SelectItem(StoreInventoryItems item)
    {
        // Items with no entry are ignored.
        if(itemMap.ContainsKey(item))
        {
            StartCoroutine(DoSelection(itemMap[item]));
        }
    }

    private IEnumerator DoSelection(GameObject obj)
    {
        // The selection waits one frame before reaching the panel.
        yield return null;
        scrollingPanel.SelectChild(obj, true);
    }
}
