/*
 * A loot table asset made of independent slots. GetLoot rolls each slot against its slotChance,
 * then picks at most one item from that slot by cumulative dropChance, and returns the chosen
 * entry objects themselves.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Loot Table", menuName = "Custom/Loot Table")]
public class LootTable : ScriptableObject
{
    public List<LootSlot> lootEntries = new List<LootSlot>();

    [System.Serializable]
    public class LootSlotItem
    {
        public InventoryItemData itemData;
        public int itemLevel;
        public float dropChance;
        public int minQuantity;
        public int maxQuantity;
    }

    [System.Serializable]
    public class LootSlot
    {
        public float slotChance;

        public LootSlotItem GetRandomLootItem()
        {
            float randomValue = Random.Range(0f, 100f);
            float cumulativeWeight = 0f;

            foreach (var item in lootItems)
            {
                cumulativeWeight += item.dropChance;
                // Example: with items of 30 and 50, a roll of 20 picks the first, 65 picks the
                // second (cumulative 80), and 90 returns null. Unity's float Random.Range includes
                // both ends.
                if (randomValue <= cumulativeWeight)
                {
                    return item;
                }
            }
            return null;
        }

        public List<LootSlotItem> lootItems = new List<LootSlotItem>();
    }

    public List<LootSlotItem> GetLoot()
    {
        List<LootSlotItem> loot = new List<LootSlotItem>();

        foreach (var lootEntry in lootEntries)
        {
            // A slotChance of 100 always passes, while 0 passes only on a roll of exactly 0.
            if (Random.Range(0f, 100f) <= lootEntry.slotChance) // Überprüfe die Gesamtwahrscheinlichkeit für den Slot
            {
                var lootItem = lootEntry.GetRandomLootItem();
                if (lootItem != null)
                {
                    loot.Add(lootItem);
                }
            }
        }

        return loot;
    }
}
