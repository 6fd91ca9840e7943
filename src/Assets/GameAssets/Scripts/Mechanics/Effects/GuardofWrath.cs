/*
 * Subtracts 10 from the target's incoming damage increase on initialize, and adds it back in
 * OnDestroy.
 */
using Unity.Netcode;
using UnityEngine;

public class GuardofWrath : EffectScript
{
    public override void Initialize()
    {
        target = ReturnTarget();


        // No IsServer guard, so every peer that runs Initialize applies this.
        target.AddIncomingDamageIncrease(-10);


    }

    public override string GetEffectEffect()
    {
        return "<color=#00FF00>Decreases Incoming Damage by 10%.</color>";
    }
    public override void OnDestroy()
    {
        target.AddIncomingDamageIncrease(10);
    }
}
