/*
 * Serializable data for consumables. ItemGainItemData describes one item grant, and
 * ConsumableEffect pairs an effect type with the fields that the headers mark for each type.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ItemGainItemData
{
    public Item item;

    /// <summary>
    /// InventorySystem.ConvertItemGainDataToItem builds an Item from ItemData, itemLevel and
    /// stackSize.
    /// </summary>
    public InventoryItemData ItemData;
    public int itemLevel;
    public int stackSize;
}

[System.Serializable]
public class ConsumableEffect
{
    public ConsumableType effectType;
    public ConsumableTypeAndCooldown cooldownClass;

    [Header("If EffectType == RestoreHealth")]
    public float effectValue;
    
    [Header("If EffectType == ItemGain")]
    [SerializeField] public List<ItemGainItemData> items;

    [Header("If EffectType == Effect")]
    public EffectData effect;

    [Header("Consumable Min Level")]
    public int consumableMinLevel;
}
