/*
 * Subtracts 45 from the target's incoming damage increase on initialize, and adds it back in
 * OnDestroy.
 */
using Unity.Netcode;
using UnityEngine;

public class GuardOfIronDoors : EffectScript
{
    public override void Initialize()
    {
        target = ReturnTarget();

        // No IsServer guard, so every peer that runs Initialize applies this.
        target.AddIncomingDamageIncrease(-45);
    }

    public override string GetEffectEffect()
    {
        return "<color=#00FF00>Reduces Incoming Damage by 45%.</color>";
    }
    public override void OnDestroy()
    {
        target.AddIncomingDamageIncrease(45);
    }
}
