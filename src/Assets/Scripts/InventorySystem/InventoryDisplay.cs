/*
 * Connects the UI slots of an inventory panel to the player's inventory slots and turns
 * right-clicks into item use. Awake finds the player's components in the parent hierarchy and
 * pairs each UI slot with the inventory slot at the same index. Using an item first checks class,
 * level and cooldown locally, then either asks the server to consume a consumable or asks the
 * equipment manager to equip gear. The server applies the effect, starts a cooldown for the item's
 * cooldown class and removes one item when it is consumed on use, then sends the cooldown duration
 * to clients, which record their own expiry time.
 */
using Unity.Netcode;
using UnityEngine;
using System.Collections.Generic;

//  Generic class for Inventory
public class InventoryDisplay : NetworkBehaviour
{
    [SerializeField] public MouseItemData mouseInventoryItem;
    protected InventorySystem inventorySystem;
    public InventorySystem InventorySystem => inventorySystem;
    protected Dictionary<InventorySlot_UI, InventorySlot> slotDictionary;
    public Dictionary<InventorySlot_UI, InventorySlot> SlotDictionary => slotDictionary;
    private InventoryHolder inventoryHolder;
    private PlayerLevel playerLevel;
    private EquipmentManager equipmentManager;
    private PlayerStats playerStats;
    private Player player;
    /// <summary>
    /// Maps a cooldown class ID to the Time.time at which it ends, so items of the same class share
    /// one cooldown; a 10 second cooldown set at time 50 stores 60.
    /// </summary>
    public Dictionary<int, float> consumableTypeCooldowns = new Dictionary<int, float>();
    private EffectEventManager effectEventManager;
    public ConsumableClassDatabase consumableClassDatabase;
    /// <summary>
    /// Paired by index with the inventory slots, so it needs at least InventorySize entries or slot
    /// setup fails.
    /// </summary>
    [SerializeField] private InventorySlot_UI[] slots;


    public void Awake()
    {
        playerStats = GetComponentInParent<PlayerStats>();
        playerLevel = GetComponentInParent<PlayerLevel>();
        equipmentManager = GetComponentInParent<EquipmentManager>();
        // InventoryHolder and Player are read from the PlayerStats object, so all three must sit
        // on the same GameObject; inventorySystem has to be set before the slot dictionary is
        // built.
        inventoryHolder = playerStats.GetComponent<InventoryHolder>();
        inventorySystem = inventoryHolder.InventorySystem;
        player = playerStats.GetComponent<Player>();
        // Takes the first active EffectEventManager in the scene; it is passed on to every
        // consumable effect.
        effectEventManager = FindObjectOfType<EffectEventManager>();
        InitializeSlotDictionary();
    }

    private void InitializeSlotDictionary()
    {
        slotDictionary = new Dictionary<InventorySlot_UI, InventorySlot>();
        for (int i = 0; i < inventorySystem.InventorySize; i++)
        {
            // Dictionary.Add throws if the same UI slot appears twice in the array.
            slotDictionary.Add(slots[i], inventorySystem.InventorySlots[i]);
            slots[i].Init(inventorySystem.InventorySlots[i]);
        }
    }

    public void SlotRightClicked(InventorySlot_UI clickedUISlot)
    {
        UseItem(clickedUISlot);
    }

    public void UseItem(InventorySlot_UI slot)
    {
        // A requiredClass of None lets any class use the item; a mismatch ends the use here,
        // before the emptiness check below.
        if (slot != null && slot.AssignedInventorySlot.itemScript != null && slot.AssignedInventorySlot.itemScript.itemData != null
            && slot.AssignedInventorySlot.itemScript.itemData.requiredClass != PlayerClass.None
            && slot.AssignedInventorySlot.itemScript.itemData.requiredClass != player.GetPlayerClass())
        {
            return;
        }

        // Clicking an empty slot does nothing.
        if (slot == null || slot.AssignedInventorySlot.itemScript == null)
        {
            return;
        }

        if (slot.AssignedInventorySlot.itemScript.itemData != null
            && slot.AssignedInventorySlot.itemScript.itemData.itemType == ItemType.Consumable
            && slot.AssignedInventorySlot.itemScript.itemData.consumableEffect.consumableMinLevel <= playerLevel.GetCurrentLevel()
            && !IsItemOnCooldown(slot.AssignedInventorySlot.itemScript.itemData.consumableEffect.cooldownClass.ID))
        {

            // These checks only filter requests, and the server repeats them; the UI refresh runs
            // right after the request is sent, not after the server has applied it.
            UseConsumableServerRpc(slot.AssignedInventorySlot.Index);
            slot.UpdateUISlot();
        }

        // Not an else branch, but an item has one itemType, so at most one of the two actions runs
        // per use.
        if (slot.AssignedInventorySlot.itemScript.itemData != null
            && slot.AssignedInventorySlot.itemScript.itemData.itemType == ItemType.Equipment
            && slot.AssignedInventorySlot.itemScript.itemData.minLevel <= playerLevel.GetCurrentLevel())
        {
            equipmentManager.EquipServerRpc(slot.AssignedInventorySlot.itemScript.itemID, slot.AssignedInventorySlot.itemScript.itemItemLevel, slot.AssignedInventorySlot.itemScript.stackSize);
        }
    }

    /// <summary>
    /// Same rules as the UI overload but works on the data slot directly and refreshes no UI.
    /// </summary>
    public void UseItem(InventorySlot slot)
    {
        if (slot != null && slot.itemScript != null && slot.itemScript.itemData != null
            && slot.itemScript.itemData.requiredClass != PlayerClass.None
            && slot.itemScript.itemData.requiredClass != player.GetPlayerClass())
        {
            return;
        }

        if (slot != null && slot.itemScript != null && slot.itemScript.itemData != null
            && slot.itemScript.itemData.itemType == ItemType.Consumable
            && slot.itemScript.itemData.consumableEffect.consumableMinLevel <= playerLevel.GetCurrentLevel()
            && !IsItemOnCooldown(slot.itemScript.itemData.consumableEffect.cooldownClass.ID))
        {

            UseConsumableServerRpc(slot.Index);
        }

        if (slot != null && slot.itemScript != null && slot.itemScript.itemData != null
            && slot.itemScript.itemData.itemType == ItemType.Equipment
            && slot.itemScript.itemData.minLevel <= playerLevel.GetCurrentLevel())
        {
            equipmentManager.EquipServerRpc(slot.itemScript.itemID, slot.itemScript.itemItemLevel, slot.itemScript.stackSize);
        }
    }

    /// <summary>
    /// The slot is looked up by its Index field, not its list position; Find yields null if no slot
    /// has that index.
    /// </summary>
    [ServerRpc]
    public void UseConsumableServerRpc(int slotIndex)
    {

        InventorySlot slot = inventorySystem.InventorySlots.Find(s => s.Index == slotIndex);
        if (slot != null && slot.itemScript.itemData != null && slot.itemScript.itemData.itemType == ItemType.Consumable
            && slot.itemScript.itemData.consumableEffect.consumableMinLevel <= playerLevel.GetCurrentLevel()
            && !IsItemOnCooldown(slot.itemScript.itemData.consumableEffect.cooldownClass.ID))
        {
            slot.itemScript.UseConsumable(playerStats, inventoryHolder, effectEventManager);
            // The cooldown starts whether or not the item is consumed.
            SetCooldown(slot.itemScript.itemData.consumableEffect.cooldownClass.ID, slot.itemScript.itemData.consumableEffect.cooldownClass.cooldown);
            if (slot.itemScript.itemData.consumedOnUse)
            {
                inventoryHolder.RemoveFromInventorySlot(slotIndex, slot.itemScript.itemID, slot.itemScript.itemItemLevel, 1);
            }

            // After removing the last item the stack reaches 0 and the slot is emptied; items not
            // consumed on use keep their stack.
            if (slot.itemScript.stackSize == 0)
            {
                slot.ClearSlot();
            }
        }
    }

    [ClientRpc]
    public void SetCooldownClientRpc(int cooldownClassID, int playerID, float cooldown)
    {
        // Runs only on the client whose player BaseClassID matches the sent value, and skips the
        // server, which already stored the cooldown in SetCooldown.
        if (player.characterStatsBaseClass.BaseClassID != playerID || IsServer)
        {
            return;
        }

        // The duration is turned into an expiry on this machine's own clock, so server and client
        // times need not match.
        float cooldownTime = Time.time + cooldown;
        if (consumableTypeCooldowns.ContainsKey(cooldownClassID))
        {
            consumableTypeCooldowns[cooldownClassID] = cooldownTime;
        }
        else
        {
            consumableTypeCooldowns.Add(cooldownClassID, cooldownTime);
        }
    }

    /// <summary>
    /// Does the same work as the server RPC body, but directly, without going through the network.
    /// </summary>
    public void UseConsumable(int slotIndex)
    {

        InventorySlot slot = inventorySystem.InventorySlots.Find(s => s.Index == slotIndex);
        if (slot.itemScript.itemData.itemType == ItemType.Consumable
            && slot.itemScript.itemData.consumableEffect.consumableMinLevel <= playerLevel.GetCurrentLevel()
            && !IsItemOnCooldown(slot.itemScript.itemData.consumableEffect.cooldownClass.ID))
        {
            slot.itemScript.UseConsumable(playerStats, inventoryHolder, effectEventManager);
            SetCooldown(slot.itemScript.itemData.consumableEffect.cooldownClass.ID, slot.itemScript.itemData.consumableEffect.cooldownClass.cooldown);
            if (slot.itemScript.itemData.consumedOnUse)
            {
                inventoryHolder.RemoveFromInventorySlot(slotIndex, slot.itemScript.itemID, slot.itemScript.itemItemLevel, 1);
            }

            if (slot.itemScript.stackSize == 0)
            {
                slot.ClearSlot();
            }
        }
    }

    public float GetRemainingCooldown(int id)
    {
        if (consumableTypeCooldowns.ContainsKey(id))
        {
            // With an expiry of 60, time 55 gives 5 and time 70 gives 0 through the clamp.
            return Mathf.Max((consumableTypeCooldowns[id] - Time.time), 0);
        }
        return 0f;
    }

    public void SetCooldown(int cooldownClassID, float cooldown)
    {
        // An existing expiry is overwritten, so a new, shorter cooldown can end an older, longer
        // one early.
        float cooldownTime = Time.time + cooldown;
        if (consumableTypeCooldowns.ContainsKey(cooldownClassID))
        {
            consumableTypeCooldowns[cooldownClassID] = cooldownTime;
        }
        else
        {
            consumableTypeCooldowns.Add(cooldownClassID, cooldownTime);
        }

        // Sends the duration, not the absolute expiry time, so each client can compute the end on
        // its own clock.
        SetCooldownClientRpc(cooldownClassID, player.characterStatsBaseClass.BaseClassID, cooldown);
    }

    private bool IsItemOnCooldown(int id)
    {
        // An unknown ID counts as ready, and an expiry exactly equal to the current time is
        // already ready.
        if (consumableTypeCooldowns.ContainsKey(id) && Time.time < consumableTypeCooldowns[id])
        {
            return true;
        }
        return false;
    }
}
