/*
 * Mirrors the player's inventory as sell rows, re-syncing every frame. Each filled slot maps to a
 * key built from item data, stack size and slot index; the dictionary holds one spawned row per
 * key. Rows whose key is still present are refreshed, new keys get a new row, and keys that are
 * gone have their rows destroyed. A change in stack size therefore replaces the row rather than
 * editing it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// Value-type key for a slot's contents: two keys are equal only when item data, stack size and
/// slot index all match.
/// </summary>
public class InventoryItemKey
{
    public InventoryItemData ItemData { get; }
    public int StackSize { get; }
    public int SlotIndex { get; }

    public InventoryItemKey(InventoryItemData itemData, int stackSize, int slotIndex)
    {
        ItemData = itemData;
        StackSize = stackSize;
        SlotIndex = slotIndex;
    }

    public override bool Equals(object obj)
    {
        return obj is InventoryItemKey key &&
               EqualityComparer<InventoryItemData>.Default.Equals(ItemData, key.ItemData) &&
               StackSize == key.StackSize &&
               SlotIndex == key.SlotIndex;
    }

    public override int GetHashCode()
    {
        // Combines the same three fields Equals compares, so equal keys hash alike in the
        // dictionary and set.
        return System.HashCode.Combine(ItemData, StackSize, SlotIndex);
    }
}
public class Trader : MonoBehaviour
{
    public Transform contentPanel;
    public GameObject itemPrefab;
    /// <summary>
    /// Owns the spawned rows; every entry is destroyed as soon as its key leaves the inventory.
    /// </summary>
    Dictionary<InventoryItemKey, GameObject> instantiatedPrefabs = new Dictionary<InventoryItemKey, GameObject>();

    /// <summary>
    /// The whole inventory is rebuilt every frame, so sales and pickups show up without an event.
    /// </summary>
    public void Update()
    {
        DisplayInventory();
    }
    void DisplayInventory()
    {
        // Throws if no Player is found among the parents, because .gameObject is read before the
        // null check.
        GameObject playerObject = GetComponentInParent<Player>().gameObject;
        if (playerObject != null)
        {
            InventoryHolder inventoryHolder = playerObject.GetComponent<InventoryHolder>();
            if (inventoryHolder != null)
            {
                InventorySystem playerInventory = inventoryHolder.InventorySystem;
                if (playerInventory != null && itemPrefab != null)
                {
                    HashSet<InventoryItemKey> currentItems = new HashSet<InventoryItemKey>();

                    // Iterate through inventory slots to get the current set of items
                    foreach (InventorySlot itemSlot in playerInventory.InventorySlots)
                    {
                        if (itemSlot.itemScript != null && itemSlot.itemScript.itemData != null)
                        {
                            // Example: slot 3 going from 5 arrows to 4 yields a new key, so a new
                            // row is spawned for it, and the old 5-arrow key is removed in the
                            // cleanup below.
                            var itemKey = new InventoryItemKey(itemSlot.itemScript.itemData,itemSlot.itemScript.stackSize, itemSlot.Index);
                            currentItems.Add(itemKey);

                            if (instantiatedPrefabs.ContainsKey(itemKey))
                            {
                                // Item is already instantiated, update it
                                instantiatedPrefabs[itemKey].GetComponent<ItemPrefabTraderScript>().SetItemInfo(itemSlot.itemScript);
                            }
                            else
                            {
                                // Item is new or changed, instantiate a new prefab
                                GameObject prefabInstance = Instantiate(itemPrefab, contentPanel);
                                instantiatedPrefabs.Add(itemKey, prefabInstance);
                                prefabInstance.GetComponent<ItemPrefabTraderScript>().SetItemInfo(itemSlot.itemScript);
                            }
                        }
                    }

                    // Remove items that are no longer in the inventory
                    var removedItems = instantiatedPrefabs.Keys.Except(currentItems).ToList();
                    foreach (var removedItem in removedItems)
                    {
                        Destroy(instantiatedPrefabs[removedItem]);
                        instantiatedPrefabs.Remove(removedItem);
                    }
                }
            }
        }
    }
}
