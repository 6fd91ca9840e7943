/*
 * Subtracts 20 from the target's incoming damage increase on initialize, and adds it back in
 * OnDestroy.
 */
using Unity.Netcode;
using UnityEngine;

public class GuardoftheOx : EffectScript
{
    public override void Initialize()
    {
        target = ReturnTarget();

        // No IsServer guard, so every peer that runs Initialize applies this.
        target.AddIncomingDamageIncrease(-20);
    }


    public override string GetEffectEffect()
    {
        return "<color=#00FF00>Reduces Incoming Damage by 20%.</color>";
    }
    public override void OnDestroy()
    {
        target.AddIncomingDamageIncrease(20);
    }
}
