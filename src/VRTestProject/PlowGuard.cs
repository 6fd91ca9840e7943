/*
 * Lowers the target's incoming damage increase by 33 on initialization and adds 33 back in
 * OnDestroy, so the net change over the effect's life is zero.
 */
using UnityEngine;

public class PlowGuard : EffectScript
{
    public override void Initialize()
    {
        target = ReturnTarget();
        target.AddIncomingDamageIncrease(-33);
    }

    public override string GetEffectEffect()
    {
        return $"<color=#00FF00>Decreases Incoming Damage by 33%.</color>";
    }

    public override void OnDestroy()
    {
        target.AddIncomingDamageIncrease(33);
    }
}
