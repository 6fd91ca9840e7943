/*
 * Save form of equipped items: a list of EquipmentItem entries, each tying an equipment slot index
 * to the ItemData of the item in it.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class EquipmentData
{
    public List<EquipmentItem> equipmentDataList;

    public EquipmentData(List<EquipmentItem> equipmentDataList)
    {
        this.equipmentDataList = equipmentDataList;
    }
}

[Serializable]
public class EquipmentItem
{
    public int slotIndex;
    public ItemData itemData;

    public EquipmentItem(int slotIndex, ItemData itemData)
    {
        this.slotIndex = slotIndex;
        this.itemData = itemData;
    }
}
