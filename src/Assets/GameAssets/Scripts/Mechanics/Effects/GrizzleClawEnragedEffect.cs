/*
 * Adds 500 to the target's outgoing damage increase on the server, and subtracts the same 500
 * before the effect is destroyed.
 */
using UnityEngine;

public class GrizzleClawEnragedEffect : EffectScript
{
    public override void Initialize()
    {
        target = ReturnTarget();

        // base.Initialize runs on every peer here, before the server check.
        base.Initialize();
        if (!IsServer) return;

        target.outgoingDamageIncrease.Value += 500;
    }


    public override void DoBeforeDestroy()
    {
        target.outgoingDamageIncrease.Value -= 500;
    }
    public override string GetEffectEffect()
    {
        return "<color=#FF0000>Increases enemy damage by 500% Outgoing Damage.</color>";
    }

}
