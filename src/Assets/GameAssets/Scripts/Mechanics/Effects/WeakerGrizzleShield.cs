/*
 * Lowers the target's incoming damage increase by 80% of its incoming damage base, on the server's
 * first initialization, and adds the same amount back before destruction.
 */
using Unity.Netcode;
using UnityEngine;

public class WeakerGrizzleShield : EffectScript
{
    /// <summary>
    /// The float is stored and cast the same way both times, so the amount added back matches the
    /// amount taken off. For example, a base of 37 gives 29.6, so 29 is subtracted and later 29 is
    /// added.
    /// </summary>
    float enemyBaseDmg;
    public override void Initialize()
    {
        target = ReturnTarget();

        if (!IsServer || initialized.Value) return;

        enemyBaseDmg = target.incomingDamageBase.Value * 0.8f;

        target.incomingDamageIncrease.Value -= (int)enemyBaseDmg;

        base.Initialize();
    }

    public override void DoBeforeDestroy()
    {
        target.incomingDamageIncrease.Value += (int)enemyBaseDmg;
    }
    public override string GetEffectEffect()
    {
        return "<color=#FF0000>Reduces Incoming Damage by 80%.</color>";
    }
}
