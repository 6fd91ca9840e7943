/*
 * Runtime inventory item identified by a numeric ID, with a level, a stack size and per-item
 * stats. Constructors take item data directly, copy another item, or resolve the data by ID from
 * the ItemDatabase resource; an ID of 0 marks an empty item and skips initialization.
 * Initialization resolves the data if it is missing and, for equipment only, rebuilds stats from
 * the base stats, scaling the listed stat types by level. UseConsumable applies a consumable's
 * heal, item grant or effect to a character.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class Item
{
    /// <summary>
    /// Zero means empty; ClearItem resets it to 0 and every constructor skips initialization for
    /// it.
    /// </summary>
    public int itemID;
    public int itemItemLevel;
    public int stackSize;
    public InventoryItemData itemData; // Here we give the correct itemData, wich holds all Information about the item: Stats, Icon, Name, etc
    public ItemDatabaseSO databaseSO;
    public Stat[] stats; // Items can have coustum stats that depends on the database
    private float scalingFactor = 1.8f;
    public bool scaled = false;

    // Specify which stats should be scaled
    private HashSet<Stat.StatType> statsToScale = new HashSet<Stat.StatType>
    {
        Stat.StatType.Damage,
        Stat.StatType.Heal,
        Stat.StatType.Health,
        Stat.StatType.CritRating,
        Stat.StatType.OutgoingDamageRating,
        Stat.StatType.IncomingDamageRating,
        Stat.StatType.IncomingHealingRating,
    };

    public Item(InventoryItemData inventoryItemData, int itemLevel, int stackSize)
    {
        itemData = inventoryItemData;
        itemID = itemData.ID; // We use an ID Becaus it is better for better tracking and it is smaller in size when sent via network
        itemItemLevel = itemLevel;
        this.stackSize = stackSize;

        if (itemID != 0)
        {
            InitializeItem();
        }
    }

    /// <summary>
    /// Copies the fields, but for a non-empty equipment item InitializeItem then replaces the
    /// copied stats array with freshly scaled stats.
    /// </summary>
    public Item(Item item)
    {
        itemID = item.itemID;
        itemItemLevel = item.itemItemLevel;
        stackSize = item.stackSize;
        itemData = item.itemData;
        databaseSO = item.databaseSO;
        stats = item.stats;
        scalingFactor = item.scalingFactor;
        scaled = item.scaled;
        if (itemID != 0)
        {
            InitializeItem();
        }
    }

    public Item(int itemID, int itemItemLevel, int stackSize)
    {
        this.itemID = itemID;
        this.itemItemLevel = itemItemLevel;
        this.stackSize = stackSize;

        if (itemID != 0)
        {
            itemData = GetInventoryItemData(itemID);
            InitializeItem();
        }
    }

    /// <summary>
    /// Loads the ItemDatabase resource, stores it in databaseSO, and scans linearly for a matching
    /// ID; returns null when none matches.
    /// </summary>
    public InventoryItemData GetInventoryItemData(int itemID) // Here we get the correct itemData via the itemID from the databaseSO
    {
        ItemDatabaseSO database = (ItemDatabaseSO)Resources.Load("ItemDatabase");
        databaseSO = database;

        foreach (InventoryItemData _itemData in database.invItemData)
        {
            if (itemID == _itemData.ID)
            {
                return _itemData;
            }
        }
        return null;
    }


    /// <summary>
    /// Returns the item to the empty state (ID 0) with an empty stats array.
    /// </summary>
    public void ClearItem()
    {
        itemID = 0;
        itemItemLevel = 0;
        stackSize = 0;
        itemData = null;
        ClearStats();
    }

    /// <summary>
    /// Item data is fetched lazily only when missing; non-equipment items keep whatever stats they
    /// already have.
    /// </summary>
    public void InitializeItem()
    {
        if(itemData == null)
        {
            itemData = GetInventoryItemData(itemID);
        }

        if (itemData.itemType == ItemType.Equipment)
        {
            ScaleItem();
        }
    }

    public void ScaleItem()
    {
        // The stats array is rebuilt with the same length and order as the base stats, so index i
        // always matches base stat i.
        stats = new Stat[itemData.baseStats.Count];

        for (int i = 0; i < itemData.baseStats.Count; i++)
        {
            Stat baseStat = itemData.baseStats[i];

            if (statsToScale.Contains(baseStat.statType))
            {
                // Calculate the scaled value for this stat based on item level and rarity
                float scaledValue = ItemScaling.GetScalingFactor(itemItemLevel, itemData.itemRarety, itemData.equipmentSlot, baseStat.statType, itemData.weaponType);
                
                // Create a new Stat instance with the scaled value
                stats[i] = new Stat(baseStat.statType, Mathf.Round(scaledValue));
            }
            else
            {
                // Copy the non-scaled stat
                stats[i] = new Stat(baseStat.statType, baseStat.GetStatValue());
            }
        }
    }

    public void ClearStats()
    {
        stats = new Stat[0];
    }

    /// <summary>
    /// Does nothing for non-consumable items; the effect type picks one of three actions.
    /// </summary>
    public void UseConsumable(CharacterStatsBaseClass user, InventoryHolder holder, EffectEventManager effectEventManager)
    {
        if (itemData.itemType != ItemType.Consumable)
        {
            return;
        }

        switch (itemData.consumableEffect.effectType)
        {
            case ConsumableType.healPotion:
                float amount = itemData.consumableEffect.effectValue;
                // Heals a percentage of max HP: an effectValue of 25 with max HP 400 gives
                // round(0.25 * 400) = 100.
                user.RestoreHealth(Mathf.Round((amount / 100) * (int)user.GetMaxHP()), user);
                break;

            case ConsumableType.ItemGain:
                List<ItemGainItemData> items = itemData.consumableEffect.items;
                // Free slots are those whose item has no data.
                int remainingInventorySpace = holder.InventorySystem.InventorySlots.Count(slot => slot.itemScript.itemData == null);

                // All or nothing: granting 3 items with only 2 free slots adds none and returns
                // early.
                if (remainingInventorySpace >= items.Count)
                {
                    foreach (ItemGainItemData item in items)
                    {
                        holder.AddToInventory(item.ItemData.ID, item.itemLevel, item.stackSize);
                    }
                }
                else
                {
                    return;
                }
                break;
            case ConsumableType.gainEffect:
                // The user is passed as both the source and the target of the effect.
                effectEventManager.AddEffectOnCharacterStatsBaseClass(user, user, itemData.consumableEffect.effect.effectID);
                break;
        }
    }
}
