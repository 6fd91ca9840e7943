/*
 * Keeps a fixed-size list of InventorySlot objects and handles adds, counts and removals on them.
 * Adding first tries to stack onto a slot with the same item ID and item level that has room, and
 * otherwise fills the first slot whose itemData is null. Slots are found either by their position
 * in the list or by their Index field, which the constructor sets to 0 through size-1. Removals
 * lower stack sizes and clear a slot once its stack reaches zero or below.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class InventorySystem
{
    /// <summary>
    /// The constructor fills this list with empty slots, so a lookup by Index finds a slot for
    /// every index from 0 to size-1.
    /// </summary>
    [SerializeField] List<InventorySlot> inventorySlots;

    public Player player;
    public PlayerLevel playerLevel;
    public PlayerStats playerStats;

    public List<InventorySlot> InventorySlots => inventorySlots;
    public int InventorySize => InventorySlots.Count;

    public InventorySystem(int size)
    {
        // The argument is only the initial capacity; the loop below adds the slots, so size 3
        // gives slots with Index 0, 1 and 2.
        inventorySlots = new List<InventorySlot>(size);

        for (int i = 0; i < size; i++)
        {
            InventorySlot invSlot = new InventorySlot();
            invSlot.Index = i;

            inventorySlots.Add(invSlot);
        }
    }

    public bool AddToInventory(Item item)
    {
        // Stacking is tried before using a free slot, so 10 added to an existing stack of 5 with a
        // max of 20 gives 15 and uses no new slot.
        if (ContainsItem(item.itemID, out List<InventorySlot> invSlots))
        {
            foreach(var slot in invSlots)
            {
                // Item level must match as well, so the same ID at a different level goes to a
                // separate slot. RoomLeftInStack also counts a slot with null itemData as having
                // room.
                if (slot.RoomLeftInStack(item.stackSize) && slot.itemScript.itemItemLevel == item.itemItemLevel)
                {
                    slot.AddToStack(item.stackSize);
                    return true;
                }
            }
            
        }
        // Reached only when no matching stack has room. The item object itself is placed in the
        // slot.
        if (HasFreeSlot(out InventorySlot freeSlot))
        {
            freeSlot.UpdateInventorySlot(item);
            return true;
        }

        return false;
    }

    public bool AddToInventoryIntoSlot(Item item, int slot)
    {
        // Looks the slot up by its Index field, not by list position.
        InventorySlot freeSlot = inventorySlots.Find(s => s.Index == slot);

        if (freeSlot.IsSlotFree())
        {
            freeSlot.UpdateInventorySlot(item);
            return true;
        }
        // An item ID or item level of 0 on the incoming item counts as matching here, but the
        // check below still requires equal item levels.
        if ((item.itemData.ID == freeSlot.itemScript.itemID || item.itemData.ID == 0) && (item.itemItemLevel == freeSlot.itemScript.itemItemLevel || item.itemItemLevel == 0))
        {
            if (freeSlot.RoomLeftInStack(item.stackSize) && freeSlot.itemScript.itemItemLevel == item.itemItemLevel)
            {
                freeSlot.AddToStack(item.stackSize);
                return true;
            }

            return false;
        }

        return false;
    }

    public bool ContainsItem(int itemToAdd, out List<InventorySlot> invSlots)
    {
        // Matches on itemData.ID and skips slots whose itemData is null.
        invSlots = InventorySlots.Where(i => i.itemScript.itemData != null && i.itemScript.itemData.ID == itemToAdd).ToList();

        return invSlots != null && invSlots.Count > 0;
    }

    public bool HasFreeSlot(out InventorySlot freeSlot)
    {
        // A slot counts as free when its itemData is null; the first such slot in list order is
        // returned.
        freeSlot = InventorySlots.FirstOrDefault(slot => slot.itemScript.itemData == null);

        return freeSlot != null;
    }

    public Item ConvertItemGainDataToItem(ItemGainItemData itemGainItemData)
    {
        return new Item(itemGainItemData.ItemData, itemGainItemData.itemLevel, itemGainItemData.stackSize);
    }

    public List<InventoryItemData> GetInventory()
    {
        // Returns one entry per slot, in slot order, with null for each empty slot.
        return inventorySlots.Select(slot => slot.itemScript.itemData).ToList();
    }

    public int CountItem(Item itemToCount)
    {
        int amount = 0;
        
        foreach (InventorySlot slot in InventorySlots)
        {
            // Compares against the counted item's itemData.ID and ignores item level, so stacks of
            // every level add up.
            if (slot.itemScript.itemID == itemToCount.itemData.ID)
            {
                amount += slot.itemScript.stackSize;
            }
        }
        return amount;
    }

    public void RemoveFromInventory(Item item)
    {
        int amountToRemove = item.stackSize;

        // Walks stacks in list order. For example, removing 7 from stacks of 5 and 4 clears the
        // first, leaving 2 to remove, then takes 2 from the second, which keeps 2.
        while (amountToRemove > 0)
        {
            // Find the first slot that contains the item
            InventorySlot lastInvSlot = inventorySlots.Find(s => s.itemScript.itemID == item.itemID && s.itemScript.itemItemLevel == item.itemItemLevel);
            if (lastInvSlot == null)
            {
                // No more stacks of that item in inventory; exit loop early
                break;
            }

            int stackSize = lastInvSlot.itemScript.stackSize;
            if (stackSize > amountToRemove)
            {
                // If more items remain in that stack than we need to remove, subtract the amount we need to remove and exit.
                lastInvSlot.RemoveFromStack(amountToRemove);
                amountToRemove = 0;
            }
            else
            {
                // Clear the item
                lastInvSlot.ClearSlot();
                amountToRemove -= stackSize;
            }
        }
    }

    public void RemoveFromInventorySlot(Item item, int slotID)
    {
        InventorySlot invSlot = inventorySlots.Find(s => s.Index == slotID);
        // The request is ignored when the item has no data, or when its ID or level differs from
        // the slot's contents.
        if (item.itemData == null || item.itemData.ID != invSlot.itemScript.itemID || item.itemItemLevel != invSlot.itemScript.itemItemLevel)
            return;

        // Subtracts directly; a result of zero or below clears the slot below.
        invSlot.itemScript.stackSize -= item.stackSize;

        if (invSlot.itemScript.stackSize <= 0)
        {
            invSlot.ClearSlot();
        }
    }

    public void ClearSlot(int slotID)
    {
        InventorySlot invSlot = inventorySlots.Find(s => s.Index == slotID);
        invSlot.ClearSlot();
    }
}
