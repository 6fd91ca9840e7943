/*
 * Holds one serializable stat: a StatType tag paired with a float value, which callers read
 * through GetStatValue and write through SetStatValue.
 */
using System;
using UnityEngine;

[Serializable]
public class Stat
{
    public enum StatType
    {
        Damage,
        Heal,
        Health,
        CritChance,

        CritMultiplier,
        OutgoingDamage,

        IncomingDamage,

        IncomingHealing,
        CritRating,

        OutgoingDamageRating,
        IncomingDamageRating,
        IncomingHealingRating,
        AttackDuration,
    }
    public StatType statType;
    /// <summary>
    /// The constructor never sets scalingID, so it stays 0 unless something assigns it or it is
    /// serialized.
    /// </summary>
    public int scalingID;
    public float statValue;

    public Stat(StatType statType, float statValue)
    {
        this.statType = statType;
        this.statValue = statValue;
    }

    public void SetStatValue(float amount)
    {
        statValue = amount;
    }

    public float GetStatValue()
    {
        return statValue;
    }
}
