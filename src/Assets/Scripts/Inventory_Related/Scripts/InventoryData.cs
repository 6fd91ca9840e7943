/*
 * Serializable save containers for an inventory: InventoryData wraps a list of InventoryItem, each
 * tying a slot ID to an ItemData that holds the item's ID, level and stack size.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class InventoryData
{
    public List<InventoryItem> itemDataList;

    public InventoryData(List<InventoryItem> itemDataList)
    {
        this.itemDataList = itemDataList;
    }
}

[Serializable]
public class InventoryItem
{
    public int slotID;
    public ItemData itemData;

    public InventoryItem(int slotID, ItemData itemData)
    {
        this.slotID = slotID;
        this.itemData = itemData;
    }
}

// The saved form of an Item: which item, its level and how many
[Serializable]
public class ItemData
{
    public int itemID;
    public int itemLevel;
    public int stackSize;

    /// <summary>
    /// ItemData is also the item record of the equipment save, where EquipmentItem holds one.
    /// </summary>
    public ItemData(int itemID, int itemLevel, int stackSize)
    {
        this.itemID = itemID;
        this.itemLevel = itemLevel;
        this.stackSize = stackSize;
    }
}
