/*
 * Adds 0.2 to the target's crit chance on initialize and takes it away in OnDestroy.
 */
using Unity.Netcode;
using UnityEngine;

public class HammeringStrikes : EffectScript
{
    public override void Initialize()
    {
        target = ReturnTarget();
        target.AddCritChanceIncrease(0.2f);
    }
    public override void OnDestroy()
    {
        // Remove the crit chance boost when the effect ends
        target.AddCritChanceIncrease(-0.2f);
    }

    public override string GetEffectEffect()
    {
        // The text shows the 0.2 added above as 20%.
        return $"<color=#FF0000>Increases your Critical Chance by 20%.</color>";
    }
}
