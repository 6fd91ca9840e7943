/*
 * Computes a float stat value for an item by multiplying its level by a chain of lookup-table
 * factors. GetScalingFactor combines a slot or weapon-type factor, a rarity factor, a level-based
 * endgame factor and a per-stat multiplier. The tables are static and read-only, so the result
 * depends only on the arguments.
 */
using System.Collections.Generic;
using UnityEngine;
using static Stat;

public static class ItemScaling
{
    /// <summary>
    /// A slot listed here still falls back to defaultStatMultipliers for any stat it omits; for
    /// example, Head with Health gives 0.7.
    /// </summary>
    private static readonly Dictionary<EquipmentSlot, Dictionary<StatType, float>> statMultipliersPerSlot = new Dictionary<EquipmentSlot, Dictionary<StatType, float>>
    {
        { EquipmentSlot.Head, new Dictionary<StatType, float>
            {
                { StatType.Damage, 0.1f },
                { StatType.Heal, 0.01f }
            }
        },
        { EquipmentSlot.Chest, new Dictionary<StatType, float>
            {
                { StatType.Damage, 0.1f },
                { StatType.Heal, 0.01f }
            }
        },
        { EquipmentSlot.Boots, new Dictionary<StatType, float>
            {
                { StatType.Damage, 0.01f },
                { StatType.Heal, 0.1f }
            }
        }
    };

    /// <summary>
    /// This whole table is used for slots missing from statMultipliersPerSlot; IncomingDamageRating
    /// is negative, so that stat comes out negative for positive levels.
    /// </summary>
    private static readonly Dictionary<StatType, float> defaultStatMultipliers = new Dictionary<StatType, float>
    {
        { StatType.Damage, 0.01f },
        { StatType.Heal, 0.01f },
        { StatType.Health, 0.7f },
        { StatType.CritRating, 0.85f },
        { StatType.OutgoingDamageRating, 1f },
        { StatType.IncomingDamageRating, -0.6f },
        { StatType.IncomingHealingRating, 1f }
    };

    /// <summary>
    /// Mainhand and Offhand are absent here, so they start at 1.0 before the weapon-type override;
    /// any other unlisted slot stays at 1.0.
    /// </summary>
    private static readonly Dictionary<EquipmentSlot, float> scalingFactorsPerArmourSlot = new Dictionary<EquipmentSlot, float>
    {
        { EquipmentSlot.Head, 0.7f },
        { EquipmentSlot.Chest, 1f },
        { EquipmentSlot.Legs, 0.95f },
        { EquipmentSlot.Boots, 0.6f },
        { EquipmentSlot.Relic, 1f }
    };

    private static readonly Dictionary<WeaponType, float> scalingFactorsPerWeaponType = new Dictionary<WeaponType, float>
    {
        { WeaponType.OneHanded, 0.55f },
        { WeaponType.TwoHanded, 1f }
    };

    /// <summary>
    /// This table is indexed directly, so a rarity missing from it throws KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<ItemRarety, float> rarityMultipliers = new Dictionary<ItemRarety, float>
    {
        { ItemRarety.Common, 1.0f },
        { ItemRarety.Uncommon, 1.05f },
        { ItemRarety.Rare, 1.1f },
        { ItemRarety.Epic, 1.15f },
        { ItemRarety.Legendary, 1.2f }
    };

    // Function to calculate the endgame multiplier based on item level
    private static float CalculateEndgameMultiplier(int itemLevel)
    {
        // The level is split by integer division and remainder, but the sum equals 1 + level/200:
        // level 250 gives 2 hundreds and 0.5 remainder, so 1 + 1.0 + 0.25 = 2.25.
        int hundreds = itemLevel / 100;
        float remainder = (itemLevel % 100) / 100.0f;
        return 1 + hundreds * 0.5f + remainder * 0.5f;
    }

    // Function to get the scaling factor for a given item level and stat type
    public static float GetScalingFactor(int itemLevel, ItemRarety rarity, EquipmentSlot slot, StatType statType, WeaponType? weaponType = null)
    {
        // Default scaling factor for armor slots
        float scalingFactor = scalingFactorsPerArmourSlot.ContainsKey(slot) ? scalingFactorsPerArmourSlot[slot] : 1.0f;

        // Check if the slot is MainHand or Offhand and use weapon type scaling factor
        if (slot == EquipmentSlot.Mainhand || slot == EquipmentSlot.Offhand)
        {
            scalingFactor = weaponType.HasValue && scalingFactorsPerWeaponType.ContainsKey(weaponType.Value) ? scalingFactorsPerWeaponType[weaponType.Value] : 1.0f;
        }

        float rarityMultiplier = rarityMultipliers[rarity];
        float endgameMultiplier = CalculateEndgameMultiplier(itemLevel);

        // Use slot-specific multiplier or default if not available
        Dictionary<StatType, float> multipliers = statMultipliersPerSlot.ContainsKey(slot) ? statMultipliersPerSlot[slot] : defaultStatMultipliers;

        float statMultiplier = multipliers.ContainsKey(statType) ? multipliers[statType] : defaultStatMultipliers.ContainsKey(statType) ? defaultStatMultipliers[statType] : 1.0f; // Use the default multiplier, else 1.0, if the slot does not specify the stat type

        // For example, a level 100 Rare Chest Damage item gives 100 × 1 × 1.1 × 1.5 × 0.1 = 16.5;
        // level 0 always yields 0.
        return itemLevel * scalingFactor * rarityMultiplier * endgameMultiplier * statMultiplier;
    }
}
