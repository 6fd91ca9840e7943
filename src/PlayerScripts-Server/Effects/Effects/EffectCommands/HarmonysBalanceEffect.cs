/*
 * Lowers its target's incoming damage by 5 while active and adds the 5 back when destroyed.
 */
using UnityEngine;

public class HarmonysBalanceEffect : EffectScript
{
    public override void Initialize()
    {
        SetSource();

        if(!IsServer){ return; }
        base.Initialize();
        // Applied to target rather than source, after base initialization.
        target.AddIncomingDamageIncrease(-5);
    }
    public override void DoBeforeDestroy()
    {
        target.AddIncomingDamageIncrease(5);
    }
    public override string GetEffectEffect()
    {
        return "<color=#00FF00>Decreases Incoming Damage by 5%.</color>";
    }
}
