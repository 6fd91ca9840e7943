/*
 * Keeps one player's inventory in step between the server and the clients, and saves it. Each
 * change method (the ServerRpc versions and their plain twins) first changes the local
 * InventorySystem. It then sends a matching ClientRpc and finally calls SaveInventory. Clients
 * apply the same change only when they are not the server and the sent player ID equals their own
 * player's BaseClassID. LoadPlayerData replays saved slots through AddToInventoryIntoSlot while
 * currentlyLoading holds saving off. Awake builds the InventorySystem that every other method
 * uses, so it must run before any of them.
 */
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class InventoryHolder : NetworkBehaviour
{
    [SerializeField]
    private int inventorySize;
    [SerializeField]
    protected InventorySystem inventorySystem;

    public static UnityAction<InventorySystem> OnDynamicInventoryDisplayRequested;

    public InventorySystem InventorySystem => inventorySystem;

    private Player player;
    private PlayerLevel playerLevel;
    private PlayerStats playerStats;

    // Loading
    private bool currentlyLoading;
    private void Awake()
    {
        player = GetComponent<Player>();
        playerLevel = GetComponent<PlayerLevel>();
        playerStats = GetComponent<PlayerStats>();
        // Builds a new InventorySystem from the serialized size, replacing whatever
        // inventorySystem held from serialization, then wires stats and player into it.
        inventorySystem = new InventorySystem(inventorySize);
        inventorySystem.playerStats = playerStats;
        inventorySystem.player = player;
    }

    private void Update()
    {
        // playerLevel is handed to the system every frame, while playerStats and player are set
        // once in Awake.
        inventorySystem.playerLevel = playerLevel;
    }

    [ServerRpc]
    public void AddToInventoryServerRpc(int itemID, int itemLevel, int stackSize)
    {
        Item item = new Item(itemID, itemLevel, stackSize);
        inventorySystem.AddToInventory(item);

        // The broadcast comes after the server-side change. On a host, the ClientRpc's IsServer
        // guard stops the item being added a second time.
        AddToInventoryClientRpc(player.characterStatsBaseClass.BaseClassID, itemID, itemLevel, stackSize);
        SaveInventory();
    }

    /// <summary>
    /// Does the same work as the ServerRpc, but server-side code calls it directly without going
    /// through an RPC.
    /// </summary>
    public void AddToInventory(int itemID, int itemLevel, int stackSize)
    {
        Item item = new Item(itemID, itemLevel, stackSize);
        inventorySystem.AddToInventory(item);

        AddToInventoryClientRpc(player.characterStatsBaseClass.BaseClassID, itemID, itemLevel, stackSize);
        SaveInventory();
    }

    [ClientRpc]
    public void AddToInventoryClientRpc(int playerID, int itemID, int itemLevel, int stackSize)
    {
        // Returns early on the server, which has already applied the change, and on any instance
        // whose player ID differs from the one sent.
        if (player.characterStatsBaseClass.BaseClassID != playerID || IsServer)
            return;

        Item item = new Item(itemID, itemLevel, stackSize);
        inventorySystem.AddToInventory(item);
    }

    [ServerRpc]
    public void RemoveFromInventoryServerRpc(int itemID, int itemLevel, int stackSize)
    {
        Item item = new Item(itemID, itemLevel, stackSize);
        inventorySystem.RemoveFromInventory(item);
        RemoveFromInventoryClientRpc(player.characterStatsBaseClass.BaseClassID, itemID, itemLevel, stackSize);
        SaveInventory();
    }

    public void RemoveFromInventory(int itemID, int itemLevel, int stackSize)
    {
        Item item = new Item(itemID, itemLevel, stackSize);
        inventorySystem.RemoveFromInventory(item);
        RemoveFromInventoryClientRpc(player.characterStatsBaseClass.BaseClassID, itemID, itemLevel, stackSize);
        SaveInventory();
    }

    [ClientRpc]
    public void RemoveFromInventoryClientRpc(int playerID, int itemID, int itemLevel, int stackSize)
    {
        if (player.characterStatsBaseClass.BaseClassID != playerID || IsServer)
            return;

        Item item = new Item(itemID, itemLevel, stackSize);
        inventorySystem.RemoveFromInventory(item);
    }

    [ServerRpc]
    public void AddToInventoryIntoSlotServerRpc(int slotID, int itemID, int itemLevel, int stackSize)
    {
        // The slot variant places the item at a given slot index rather than letting
        // InventorySystem choose where it goes.
        Item item = new Item(itemID, itemLevel, stackSize);
        inventorySystem.AddToInventoryIntoSlot(item, slotID);

        AddToInventoryIntoSlotClientRpc(player.characterStatsBaseClass.BaseClassID, slotID, itemID, itemLevel, stackSize);
        SaveInventory();
    }

    // For loading
    public void AddToInventoryIntoSlot(int slotID, int itemID, int itemLevel, int stackSize)
    {
        Item item = new Item(itemID, itemLevel, stackSize);
        inventorySystem.AddToInventoryIntoSlot(item, slotID);

        // During LoadPlayerData this still sends one ClientRpc per replayed item, but the
        // following SaveInventory returns at once because currentlyLoading is true.
        AddToInventoryIntoSlotClientRpc(player.characterStatsBaseClass.BaseClassID, slotID, itemID, itemLevel, stackSize);
        SaveInventory();
    }

    [ClientRpc]
    public void AddToInventoryIntoSlotClientRpc(int playerID, int slotID, int itemID, int itemLevel, int stackSize)
    {
        // Here the server check comes first and the player ID check second; the outcome matches
        // the combined condition used in the other ClientRpcs.
        if (IsServer)
            return;

        if (player.characterStatsBaseClass.BaseClassID != playerID)
            return;

        Item item = new Item(itemID, itemLevel, stackSize);
        inventorySystem.AddToInventoryIntoSlot(item, slotID);
    }

    [ServerRpc]
    public void RemoveFromInventorySlotServerRpc(int slotID, int itemID, int itemLevel, int stackSize)
    {
        Item item = new Item(itemID, itemLevel, stackSize);
        inventorySystem.RemoveFromInventorySlot(item, slotID);

        RemoveFromInventorySlotClientRpc(player.characterStatsBaseClass.BaseClassID, slotID, itemID, itemLevel, stackSize);
        SaveInventory();
    }

    public void RemoveFromInventorySlot(int slotID, int itemID, int itemLevel, int stackSize)
    {
        Item item = new Item(itemID, itemLevel, stackSize);
        inventorySystem.RemoveFromInventorySlot(item, slotID);

        RemoveFromInventorySlotClientRpc(player.characterStatsBaseClass.BaseClassID, slotID, itemID, itemLevel, stackSize);
        SaveInventory();
    }

    [ClientRpc]
    public void RemoveFromInventorySlotClientRpc(int playerID, int slotID, int itemID, int itemLevel, int stackSize)
    {
        if (IsServer)
            return;

        if (player.characterStatsBaseClass.BaseClassID != playerID)
            return;

        Item item = new Item(itemID, itemLevel, stackSize);
        inventorySystem.RemoveFromInventorySlot(item, slotID);
    }

    [ServerRpc]
    public void ClearSlotServerRpc(int slotId)
    {
        // Clearing goes through the same three steps as the other changes: local change, then
        // ClientRpc, then save.
        inventorySystem.ClearSlot(slotId);
        ClearSlotClientRpc(player.characterStatsBaseClass.BaseClassID, slotId);
        SaveInventory();
    }

    [ClientRpc]
    public void ClearSlotClientRpc(int playerId, int slotID)
    {
        if (playerId != player.characterStatsBaseClass.BaseClassID || IsServer)
            return;
        inventorySystem.ClearSlot(slotID);
    }

    public InventoryData GetInvData()
    {
        List<InventoryItem> data = new List<InventoryItem>();
        foreach (InventorySlot slot in InventorySystem.InventorySlots)
        {
            // An itemID of 0 marks an empty slot, so only occupied slots are saved. For example,
            // with 20 slots and items in slots 2, 5 and 9, the list holds 3 entries tagged with
            // indexes 2, 5 and 9.
            if (slot.itemScript.itemID == 0)
                continue;
            InventoryItem item = new InventoryItem(slot.Index, new ItemData(slot.itemScript.itemID, slot.itemScript.itemItemLevel, slot.itemScript.stackSize));
            data.Add(item);
        }
        return new InventoryData(data);
    }

    public void LoadPlayerData()
    {
        // With no saved inventory or no item list, loading stops before currentlyLoading is set,
        // so nothing changes.
        if (player.playerData.inventoryData == null)
            return;
        if (player.playerData.inventoryData.itemDataList == null)
            return;

        // Without this flag, each replayed item would write the partly loaded inventory to the
        // database. Loading 5 saved items would cause 5 writes, the first holding just 1 item.
        currentlyLoading = true;

        foreach (InventoryItem item in player.playerData.inventoryData.itemDataList)
        {
            AddToInventoryIntoSlot(item.slotID, item.itemData.itemID, item.itemData.itemLevel, item.itemData.stackSize);
        }

        currentlyLoading = false;
    }

    public void SaveInventory()
    {
        if (currentlyLoading)
            return;
        // The stored inventoryData is replaced by a fresh snapshot, and then the whole playerData
        // record is passed to DatabaseManager, not just the inventory part.
        player.playerData.inventoryData = GetInvData();
        DatabaseManager.instance.CreateOrUpdateUser(player.playerData);
    }
}
