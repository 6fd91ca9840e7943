using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loot of an enemy: when it dies, every player in its aggro table rolls its loot table and gets what he rolled.
/// </summary>
public class LootComponent
{
    private LootTable lootTable;

    public LootComponent(LootTable lootTable)
    {
        this.lootTable = lootTable;
    }

    public void GenerateLoot(List<CharacterStatsBaseClass> players)
    {
        foreach (CharacterStatsBaseClass player in players)
        {
            InventoryHolder inventory = player.GetComponent<InventoryHolder>();

            foreach (LootTable.LootSlotItem item in lootTable.GetLoot())
            {
                inventory.AddToInventory(item.itemData.ID, item.itemLevel, Random.Range(item.minQuantity, item.maxQuantity + 1));
            }
        }
    }
}
