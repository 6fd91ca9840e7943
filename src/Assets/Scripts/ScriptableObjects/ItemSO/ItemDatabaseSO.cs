/*
 * Asset holding a list of InventoryItemData entries, created from the Custom/ItemDatabase menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Custom/ItemDatabase")]
public class ItemDatabaseSO : ScriptableObject {
    public List<InventoryItemData> invItemData = new List<InventoryItemData>();

}
