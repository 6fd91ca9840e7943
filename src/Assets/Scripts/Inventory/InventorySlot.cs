using UnityEngine;

[System.Serializable]
public class InventorySlot
{
    // This instance of Item is supposed to act and work
    // as a reference. ItemData shall not be able to directly
    // change Item but will change the per level variables
    // on initialization and on level change.
    // This way every slot holding the same item will not affect
    // the players base stats making it a good resource reference.
    public Item itemScript;
    public int Index;

    /// <summary>
    /// A slot always holds an Item. Emptying replaces it with a fresh Item(0, 0, 0) rather than
    /// null, so callers read itemScript without a null check.
    /// </summary>
    public InventorySlot()
    {
        itemScript = new Item(0, 0, 0);
        ClearSlot();
    }

    public void ClearSlot()
    {
        if (itemScript != null)
        {
            itemScript = new Item(0, 0, 0);
        }
    }

    public bool RoomLeftInStack(int amountToAdd, out int amountRemaining)
    {
        // amountRemaining is the free space in the stack, not what is left of amountToAdd. For
        // example, MaxStackSize 20 and stackSize 15 gives 5. An empty slot reports amountToAdd.
        amountRemaining = itemScript.itemData == null ? amountToAdd : itemScript.itemData.MaxStackSize - itemScript.stackSize;

        return RoomLeftInStack(amountToAdd);
    }

    public bool RoomLeftInStack(int amountToAdd)
    {
        if (itemScript.itemData == null)
            return true;
        if (itemScript.stackSize + amountToAdd <= itemScript.itemData.MaxStackSize)
            return true;
        return false;
    }

    public void AddToStack(int amount)
    {
        itemScript.stackSize += amount;
    }

    public void RemoveFromStack(int amount)
    {
        itemScript.stackSize -= amount;

        // Reaching zero or below empties the slot.
        if(itemScript.stackSize <= 0)
            ClearSlot();
    }

    public void UpdateInventorySlot(Item item)
    {
        itemScript = item;

    }

    public bool SplitStack(out Item splitStack)
    {
        if (itemScript.stackSize <= 1)
        {
            splitStack = null;
            return false;
        }
        // Integer division runs first, so a stack of 5 gives 2.
        int halfStack = Mathf.RoundToInt(itemScript.stackSize / 2);

        splitStack = new Item(itemScript.itemData.ID, itemScript.itemItemLevel, halfStack);
        return true;
    }

    public bool IsSlotFree()
    {
        if (itemScript.itemID == 0)
            return true;
        else
            return false;
    }
}
