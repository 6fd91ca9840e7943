/*
 * On the non-server client whose playerID matches, rebuilds the Item from ID, level and stack size
 * and shows it in that slot's UI.
 */
using Unity.Netcode;

public partial class EquipmentManager
{
    //Triggerign from server to owners
    [ClientRpc]
    public void EquipItemIntoSlotClientRpc(int PlayerID, EquipmentSlot equipmentSlot, int itemID, int itemLevel, int stackSize)
    {
        if (IsServer || PlayerID != playerID)
        {
            return;
        }

        equipmentSlotUIs[equipmentSlot].UpdateSlot(new Item(itemID, itemLevel, stackSize));
    }
}
