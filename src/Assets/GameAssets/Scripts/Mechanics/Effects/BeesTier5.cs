/*
 * Raises the target's incoming and outgoing damage increase by 160 each while the effect lasts,
 * and removes the same amounts before it is destroyed.
 */
using Unity.Netcode;
using UnityEngine;

public class BeesTier5 : EffectScript
{
    public override void Initialize()
    {
        target = ReturnTarget();
        // Every peer resolves target, but only the server changes the networked values, and only
        // while initialized is still false.
        if (!IsServer || initialized.Value) return;
        target.incomingDamageIncrease.Value += 160;
        target.outgoingDamageIncrease.Value += 160;
        base.Initialize();

    }

    public override void DoBeforeDestroy()
    {
        target.incomingDamageIncrease.Value -= 160;
        target.outgoingDamageIncrease.Value -= 160;
    }
    public override string GetEffectEffect()
    {
        return "<color=#FF0000> + 160% Outgoing Damage\n+ 160% Incoming Damage</color>";
    }
}
