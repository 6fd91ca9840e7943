/*
 * Raises the target's incoming damage increase by a fixed 8 on the server only, and subtracts the
 * same 8 again in DoBeforeDestroy.
 */
using Unity.Netcode;
using UnityEngine;


public class AThousandMistakes : EffectScript
{
    int damageIncrease = 8;
    public override void Initialize()
    {
        target = ReturnTarget();
        // Clients resolve the target and then stop, so base initialization also runs only on the
        // server.
        if (!IsServer) return;

        target.incomingDamageIncrease.Value += damageIncrease;
        base.Initialize();
    }

    public override string GetEffectEffect()
    {
        return $"<color=#FF0000>Increases Incoming Damage by {damageIncrease}%.</color>";
    }

    public override void DoBeforeDestroy()
    {
        target.incomingDamageIncrease.Value -= damageIncrease;
    }

}
