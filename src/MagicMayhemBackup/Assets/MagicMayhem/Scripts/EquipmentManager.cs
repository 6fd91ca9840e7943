/*
 * Keeps one player's equipped items in currentEquipment, one Item per EquipmentSlot, indexed by
 * the enum's int value. Each change moves an item between the slot and the InventoryHolder, adds
 * or subtracts its stats on PlayerStats, updates the slot's EquiptmentSlot_UI and notifies clients
 * by ClientRpc. Client requests come in through UnequipServerRpc and EquipServerRpc, which do
 * their work through Unequip and EquipInSlot. Equip, Unequip and both RPCs end in SaveEquipment,
 * which writes the player data to DatabaseManager. LoadEquipment replays saved items through Equip
 * with currentlyLoading set. While that flag is set, items are not taken from the inventory and
 * nothing is saved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Unity.Netcode;

[Serializable]
public partial class EquipmentManager : NetworkBehaviour
{
    /// <summary>
    /// Slot views assigned in the Inspector. InitializeDictionary copies them into
    /// equipmentSlotUIs, and GetSlotUIByIndex returns them straight from these fields.
    /// </summary>
    public EquiptmentSlot_UI mainhandSlotUI;
    public EquiptmentSlot_UI offhandShieldSlotUI;
    public EquiptmentSlot_UI headSlotUI;
    public EquiptmentSlot_UI chestSlotUI;
    public EquiptmentSlot_UI legsSlotUI;
    public EquiptmentSlot_UI bootsSlotUI;
    public EquiptmentSlot_UI relicSlotUI;

    /// <summary>
    /// Maps each slot to its view and is filled by InitializeDictionary. The unequip paths check
    /// ContainsKey first, but EquipInSlot indexes it directly, so every slot that can be equipped
    /// must be mapped.
    /// </summary>
    public Dictionary<EquipmentSlot, EquiptmentSlot_UI> equipmentSlotUIs = new Dictionary<EquipmentSlot, EquiptmentSlot_UI>();
    /// <summary>
    /// Indexed by (int)EquipmentSlot, so the enum values must run from 0 without gaps. A slot
    /// counts as empty when its entry is null or its itemData is null. Unequipping leaves an Item
    /// built from zeros rather than null.
    /// </summary>
    public Item[] currentEquipment;
    private PlayerStats playerStats;
    /// <summary>
    /// Raised by RemoveStats with the player's BaseClassID after stats are taken away.
    /// </summary>
    public HealthChanged healthChanged;

    private Player player;
    /// <summary>
    /// True only while LoadEquipment replays saved items. During that time EquipInSlot leaves the
    /// inventory alone and SaveEquipment returns without writing.
    /// </summary>
    private bool currentlyLoading = false;
    /// <summary>
    /// Reads through player, which Start assigns, so it is only usable after Start.
    /// </summary>
    private int playerID { get { return player.characterStatsBaseClass.BaseClassID; } }

    /// <summary>
    /// The equipment array is allocated only when serialization left it null or empty, with one
    /// entry per EquipmentSlot name.
    /// </summary>
    void Start()
    {
        playerStats = GetComponent<PlayerStats>();
        InitializeDictionary();
        player = GetComponent<Player>();
        if(currentEquipment == null || currentEquipment.Length == 0)
        {
            int numEquipmentSlots = Enum.GetNames(typeof(EquipmentSlot)).Length;
            currentEquipment = new Item[numEquipmentSlots];
        }
    }

    /// <summary>
    /// Restores equipment from the player data already held on Player.
    /// </summary>
    public void LoadEquipItems()
    {
        LoadEquipment(player.playerData.equipmentData);
    }

    /// <summary>
    /// Replaces the whole map on each call, so changes to the Inspector fields only show up after
    /// calling it again.
    /// </summary>
    public void InitializeDictionary()
    {
        equipmentSlotUIs = new Dictionary<EquipmentSlot, EquiptmentSlot_UI>
        {
            { EquipmentSlot.Mainhand, mainhandSlotUI },
            { EquipmentSlot.Offhand, offhandShieldSlotUI },
            { EquipmentSlot.Head, headSlotUI },
            { EquipmentSlot.Chest, chestSlotUI },
            { EquipmentSlot.Legs, legsSlotUI },
            { EquipmentSlot.Boots, bootsSlotUI },
            { EquipmentSlot.Relic,relicSlotUI}
        };
    }

    /// <summary>
    /// Runs on the server at a client's request. slotIndex comes from the client, so it is
    /// bounds-checked before use.
    /// </summary>
    [ServerRpc]
    public void UnequipServerRpc(int slotIndex)
    {
        Item item;

        // Out-of-range indices and null entries are ignored without saving. A non-null entry with
        // no itemData skips the move but still saves.
        if (slotIndex >= 0 && slotIndex < currentEquipment.Length && currentEquipment[slotIndex] != null)
        {
            if (currentEquipment[slotIndex].itemData != null)
            {
                InventoryHolder inv = GetComponent<InventoryHolder>();
                item = currentEquipment[slotIndex];
                // Stats come off first, then the item goes back to the inventory with its level
                // and stack size, and only then is the slot cleared.
                RemoveStats(item.stats);
                inv.AddToInventory(item.itemID, item.itemItemLevel, item.stackSize); //add to inventory
                currentEquipment[slotIndex] = new Item(0, 0, 0);

                if (equipmentSlotUIs.ContainsKey((EquipmentSlot)slotIndex))
                {
                    // The server copy only records the empty slot; the ClientRpc redraws it on the
                    // clients' UI.
                    equipmentSlotUIs[(EquipmentSlot)slotIndex].UpdateSlotServer(null);
                    UnequipSlotClientRpc(playerID,slotIndex);
                }
            }
            SaveEquipment();
        }
    }

    /// <summary>
    /// Same steps as UnequipServerRpc but without the bounds check, and used by the equip paths.
    /// The caller must pass an index inside currentEquipment.
    /// </summary>
    public void Unequip(int slotIndex)
    {
        if (currentEquipment[slotIndex] != null)
        {
            if (currentEquipment[slotIndex].itemData != null)
            {
                InventoryHolder inv = GetComponent<InventoryHolder>();
                Item item = currentEquipment[slotIndex];
                RemoveStats(item.stats);
                inv.AddToInventory(item.itemID, item.itemItemLevel, item.stackSize); //add to inventory
                currentEquipment[slotIndex] = new Item(0, 0, 0);

                if (equipmentSlotUIs.ContainsKey((EquipmentSlot)slotIndex))
                {

                    equipmentSlotUIs[(EquipmentSlot)slotIndex].UpdateSlotServer(null);
                    UnequipSlotClientRpc(playerID, slotIndex);
                }
            }
            SaveEquipment();
        }
    }

    //Triggerign from server to owners
    [ClientRpc]
    public void UnequipSlotClientRpc(int PlayerID ,int slotIndex)
    {
        // The server skips this because it already updated its slot, and an instance whose
        // playerID differs from the sent id skips it too. Otherwise the slot is redrawn empty.
        if(IsServer || PlayerID != playerID)
        {
            return;
        }

        if (equipmentSlotUIs.ContainsKey((EquipmentSlot)slotIndex))
        {
            equipmentSlotUIs[(EquipmentSlot)slotIndex].UpdateSlot(null);
        }
    }

    /// <summary>
    /// Subtracts each stat by passing its negated value to the same PlayerStats adders that
    /// ApplyStats uses; Health also lowers max health here. Stat types without a case are ignored.
    /// </summary>
    public void RemoveStats(Stat[] stats)
    {
        foreach (Stat stat in stats)
        {
            switch (stat.statType)
            {

                case Stat.StatType.Health:
                    playerStats.AddHealthIncrease(-stat.GetStatValue());
                    playerStats.AddMaxHealth(-stat.GetStatValue());
                    break;
                case Stat.StatType.CritChance:

                    // Crit chance values are divided by 100 first, so a stat of 5 changes the
                    // stored chance by 0.05.
                    playerStats.AddCritChanceIncrease(-(stat.GetStatValue() / 100));
                    break;
                case Stat.StatType.CritMultiplier:

                    playerStats.AddCritMultiIncrease(-stat.GetStatValue());
                    break;
                case Stat.StatType.OutgoingDamage:

                    playerStats.AddOutgoingDamageIncrease(-stat.GetStatValue());
                    break;
                case Stat.StatType.IncomingDamage:

                    playerStats.AddIncomingDamageIncrease(-stat.GetStatValue());
                    break;
                case Stat.StatType.Heal:
                    playerStats.AddHealIncrease(-stat.GetStatValue());

                    break;
                case Stat.StatType.Damage:

                    playerStats.AddDamage(-stat.GetStatValue());
                    break;
                case Stat.StatType.IncomingHealing:
                    // The (int) cast truncates toward zero, so a value of 2.7 removes 2.
                    playerStats.AddIncomingHealingIncrease(-(int)stat.GetStatValue());
                    break;
                case Stat.StatType.CritRating:

                    playerStats.AddCritRating(-stat.GetStatValue());
                    break;
                case Stat.StatType.OutgoingDamageRating:

                    playerStats.AddOutgoingDamageRating(-stat.GetStatValue());
                    break;
                case Stat.StatType.IncomingDamageRating:

                    playerStats.AddIncomingDamageRating(-stat.GetStatValue());
                    break;
                case Stat.StatType.IncomingHealingRating:
                    playerStats.AddIncomingHealingRating(-stat.GetStatValue());
                    break;
            }
        }
        // Fires once after the loop, with the class id read from the Player next to playerStats.
        if (healthChanged != null)
        {
            healthChanged(playerStats.GetComponent<Player>().characterStatsBaseClass.BaseClassID);
        }
    }
    /// <summary>
    /// Adds each stat to PlayerStats according to its type and raises no event. Types without a
    /// case are skipped.
    /// </summary>
    public void ApplyStats(Stat[] stats)
    {
        foreach (Stat stat in stats)
        {
            switch (stat.statType)
            {
                case Stat.StatType.Health:
                    playerStats.AddHealthIncrease(stat.GetStatValue());
                    break;
                case Stat.StatType.CritChance:
                    // Same percent-to-fraction step as in RemoveStats, so 5 adds 0.05.
                    playerStats.AddCritChanceIncrease(stat.GetStatValue() / 100);
                    break;
                case Stat.StatType.CritMultiplier:
                    playerStats.AddCritMultiIncrease(stat.GetStatValue());
                    break;
                case Stat.StatType.OutgoingDamage:
                    playerStats.AddOutgoingDamageIncrease(stat.GetStatValue());
                    break;
                case Stat.StatType.IncomingDamage:
                    playerStats.AddIncomingDamageIncrease(stat.GetStatValue());
                    break;
                case Stat.StatType.Heal:
                    playerStats.AddHealIncrease(stat.GetStatValue());
                    break;
                case Stat.StatType.Damage:
                    playerStats.AddDamage(stat.GetStatValue());
                    break;

                case Stat.StatType.IncomingHealing:
                    playerStats.AddIncomingHealingIncrease((int)stat.GetStatValue());
                    break;
                case Stat.StatType.CritRating:
                    playerStats.AddCritRating(stat.GetStatValue());
                    break;
                case Stat.StatType.OutgoingDamageRating:
                    playerStats.AddOutgoingDamageRating(stat.GetStatValue());
                    break;
                case Stat.StatType.IncomingDamageRating:
                    playerStats.AddIncomingDamageRating(stat.GetStatValue());
                    break;
                case Stat.StatType.IncomingHealingRating:
                    playerStats.AddIncomingHealingRating(stat.GetStatValue());
                    break;

            }
        }
    }

    /// <summary>
    /// Reads the Inspector fields directly, so it works before InitializeDictionary has run. Any
    /// value outside the seven listed slots gives null.
    /// </summary>
    public EquiptmentSlot_UI GetSlotUIByIndex(EquipmentSlot slotIndex)
    {
        switch (slotIndex)
        {
            case EquipmentSlot.Mainhand:
                return mainhandSlotUI;
            case EquipmentSlot.Offhand:
                return offhandShieldSlotUI;
            case EquipmentSlot.Head:
                return headSlotUI;
            case EquipmentSlot.Chest:
                return chestSlotUI;
            case EquipmentSlot.Legs:
                return legsSlotUI;
            case EquipmentSlot.Boots:
                return bootsSlotUI;
            case EquipmentSlot.Relic:
                return relicSlotUI;
            default:
                return null;
        }
    }
    /// <summary>
    /// False both for a null Relic entry and for an Item with no itemData.
    /// </summary>
    public bool RelicEquipped()
    {
        if (currentEquipment[(int)EquipmentSlot.Relic] != null && currentEquipment[(int)EquipmentSlot.Relic].itemData != null)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Order matters. Unequip first returns whatever is in the slot to the inventory and removes
    /// its stats. Then the new item is stored, its stats are added, the server slot view is
    /// updated, the item is taken from the inventory unless loading, and clients are told. Nothing
    /// is saved here; the callers save.
    /// </summary>
    public void EquipInSlot(int itemID, int itemLevel, int stackSize, EquipmentSlot equipmentSlot)
    {
        Item item = new Item(itemID, itemLevel, stackSize);

        Unequip((int)equipmentSlot);
        currentEquipment[(int)equipmentSlot] = item;
        ApplyStats(item.stats);
        equipmentSlotUIs[equipmentSlot].UpdateSlotServer(item);
        if (!currentlyLoading) // saved equipment is not in the saved inventory
            GetComponent<InventoryHolder>().RemoveFromInventory(item.itemID, item.itemItemLevel, item.stackSize);
        EquipItemIntoSlotClientRpc(playerID, equipmentSlot, item.itemID, item.itemItemLevel, item.stackSize);
    }

    /// <summary>
    /// Sends the item to the slot its itemData names. A two-handed item empties both hands first.
    /// An offhand item empties the main hand if it holds a two-handed weapon, and otherwise the
    /// offhand. Anything else replaces its own slot. This method does not check that the inventory
    /// holds the item; EquipServerRpc does that.
    /// </summary>
    public void Equip(int itemID, int itemLevel, int stackSize)
    {
        Item item = new Item(itemID, itemLevel, stackSize);

        if (item == null)
        {
            return;
        }
        EquipmentSlot equipmentSlot = item.itemData.equipmentSlot;

        int slotIndex = (int)equipmentSlot;

        if (currentEquipment[slotIndex] != null)
        {

            if (item.itemData.weaponType == WeaponType.TwoHanded)
            {

                Unequip((int)EquipmentSlot.Mainhand);
                Unequip((int)EquipmentSlot.Offhand);
                EquipInSlot(item.itemID, item.itemItemLevel, item.stackSize, equipmentSlot);

            }
            else if (item.itemData.equipmentSlot == EquipmentSlot.Offhand)
            {
                // For example, equipping a shield while a two-handed weapon is in the main hand
                // sends that weapon back to the inventory and leaves the main hand empty.
                if (currentEquipment[(int)EquipmentSlot.Mainhand] != null && currentEquipment[(int)EquipmentSlot.Mainhand].itemData != null && currentEquipment[(int)EquipmentSlot.Mainhand].itemData.weaponType == WeaponType.TwoHanded)
                {
                    Unequip((int)EquipmentSlot.Mainhand);
                    EquipInSlot(item.itemID, item.itemItemLevel, item.stackSize, equipmentSlot);
                }
                else
                {
                    Unequip((int)EquipmentSlot.Offhand);
                    EquipInSlot(item.itemID, item.itemItemLevel, item.stackSize, equipmentSlot);
                }

            }
            else
            {
                EquipInSlot(item.itemID, item.itemItemLevel, item.stackSize, equipmentSlot);

            }
        }
        else
        {

            if (item.itemData.weaponType == WeaponType.TwoHanded)
            {
                Unequip((int)EquipmentSlot.Mainhand);
                Unequip((int)EquipmentSlot.Offhand);
                EquipInSlot(item.itemID, item.itemItemLevel, item.stackSize, equipmentSlot);
            }
            else if (item.itemData.equipmentSlot == EquipmentSlot.Offhand)
            {
                if (currentEquipment[(int)EquipmentSlot.Mainhand] != null && currentEquipment[(int)EquipmentSlot.Mainhand].itemData != null && currentEquipment[(int)EquipmentSlot.Mainhand].itemData.weaponType == WeaponType.TwoHanded)
                {
                    Unequip((int)EquipmentSlot.Mainhand);
                    EquipInSlot(item.itemID, item.itemItemLevel, item.stackSize, equipmentSlot);
                }
                else
                {
                    Unequip((int)EquipmentSlot.Offhand);
                    EquipInSlot(item.itemID, item.itemItemLevel, item.stackSize, equipmentSlot);
                }

            }
            else
            {
                EquipInSlot(item.itemID, item.itemItemLevel, item.stackSize, equipmentSlot);
            }

        }
        // During LoadEquipment this returns without writing.
        SaveEquipment();

    }




    /// <summary>
    /// Before equipping, one inventory slot must hold the same id and level with at least the
    /// requested stack size. Asking for 3 against a slot holding 2 is rejected even if another slot
    /// holds more. After that the same routing as Equip runs.
    /// </summary>
    [ServerRpc]
    public void EquipServerRpc(int itemID, int itemLevel, int stackSize)
    {
        if (!GetComponent<InventoryHolder>().InventorySystem.InventorySlots.Exists(s => s.itemScript.itemData != null && s.itemScript.itemID == itemID && s.itemScript.itemItemLevel == itemLevel && s.itemScript.stackSize >= stackSize))
        {
            return;
        }
        Item item = new Item(itemID, itemLevel, stackSize);

        if (item == null)
        {
            return;
        }
        EquipmentSlot equipmentSlot = item.itemData.equipmentSlot;

        int slotIndex = (int)equipmentSlot;

        if (currentEquipment[slotIndex] != null)
        {

            if (item.itemData.weaponType == WeaponType.TwoHanded)
            {

                Unequip((int)EquipmentSlot.Mainhand);
                Unequip((int)EquipmentSlot.Offhand);
                EquipInSlot(item.itemID, item.itemItemLevel, item.stackSize, equipmentSlot);

            }
            else if (item.itemData.equipmentSlot == EquipmentSlot.Offhand)
            {
                if (currentEquipment[(int)EquipmentSlot.Mainhand] != null && currentEquipment[(int)EquipmentSlot.Mainhand].itemData != null && currentEquipment[(int)EquipmentSlot.Mainhand].itemData.weaponType == WeaponType.TwoHanded)
                {
                    Unequip((int)EquipmentSlot.Mainhand);
                    EquipInSlot(item.itemID, item.itemItemLevel, item.stackSize, equipmentSlot);
                }
                else
                {
                    Unequip((int)EquipmentSlot.Offhand);
                    EquipInSlot(item.itemID, item.itemItemLevel, item.stackSize, equipmentSlot);
                }

            }
            else
            {
                EquipInSlot(item.itemID, item.itemItemLevel, item.stackSize, equipmentSlot);

            }
        }
        else
        {

            if (item.itemData.weaponType == WeaponType.TwoHanded)
            {
                Unequip((int)EquipmentSlot.Mainhand);
                Unequip((int)EquipmentSlot.Offhand);
                EquipInSlot(item.itemID, item.itemItemLevel, item.stackSize, equipmentSlot);
            }
            else if (item.itemData.equipmentSlot == EquipmentSlot.Offhand)
            {
                if (currentEquipment[(int)EquipmentSlot.Mainhand] != null && currentEquipment[(int)EquipmentSlot.Mainhand].itemData != null && currentEquipment[(int)EquipmentSlot.Mainhand].itemData.weaponType == WeaponType.TwoHanded)
                {
                    Unequip((int)EquipmentSlot.Mainhand);
                    EquipInSlot(item.itemID, item.itemItemLevel, item.stackSize, equipmentSlot);
                }
                else
                {
                    Unequip((int)EquipmentSlot.Offhand);
                    EquipInSlot(item.itemID, item.itemItemLevel, item.stackSize, equipmentSlot);
                }

            }
            else
            {
                EquipInSlot(item.itemID, item.itemItemLevel, item.stackSize, equipmentSlot);
            }

        }
        SaveEquipment();

    }


    /// <summary>
    /// Returns the first slot whose item has the same itemData.ID as the given item, or -1 if none
    /// does. The given item's itemData must be non-null.
    /// </summary>
    public int FindSlotIndex(Item item)
    {
        for (int i = 0; i < currentEquipment.Length; i++)
        {
            if (currentEquipment[i] != null && currentEquipment[i].itemData != null && currentEquipment[i].itemData.ID == item.itemData.ID)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Builds the save record: one entry per non-empty slot, with its index and the item's id,
    /// level and stack size. Empty slots are simply left out.
    /// </summary>
    public EquipmentData GetCurrentEquipmentData()
    {
        List<EquipmentItem> equipmentDataList = new List<EquipmentItem>();

        for (int i = 0; i < currentEquipment.Length; i++)
        {
            Item item = currentEquipment[i];
            if (item != null && item.itemData != null)
            {
                equipmentDataList.Add(new EquipmentItem(i, new ItemData(item.itemID, item.itemItemLevel, item.stackSize)));
            }
        }

        return new EquipmentData(equipmentDataList);
    }

    /// <summary>
    /// Equip is given only id, level and stack size, so each saved item lands in the slot its
    /// itemData names rather than the stored index. The dictionary is built here if Start has not
    /// built it yet. currentlyLoading is cleared on each return path.
    /// </summary>
    public void LoadEquipment(EquipmentData equipmentData)
    {
        currentlyLoading = true;
        if (equipmentSlotUIs.Count == 0)
        {
            InitializeDictionary();
        }
        if (equipmentData == null)
        {
            currentlyLoading = false;
            return;
        }
        if (equipmentData.equipmentDataList == null)
        {
            currentlyLoading = false;
            return;
        }

        foreach (var equipmentItem in equipmentData.equipmentDataList)
        {
            Equip(equipmentItem.itemData.itemID, equipmentItem.itemData.itemLevel, equipmentItem.itemData.stackSize);
        }

        currentlyLoading = false;
        return;
    }

    /// <summary>
    /// Writes the snapshot into player.playerData and hands the whole record to DatabaseManager. It
    /// is skipped while loading so a load does not save once per restored item.
    /// </summary>
    public void SaveEquipment()
    {
        if (currentlyLoading)
        {
            return;
        }
        player.playerData.equipmentData = GetCurrentEquipmentData();

        DatabaseManager.instance.CreateOrUpdateUser(player.playerData);
    }

}
