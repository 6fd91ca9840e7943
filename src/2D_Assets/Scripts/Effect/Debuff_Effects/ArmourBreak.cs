/*
 * Adds 5 to the target's incoming damage increase on initialization and removes it in
 * DoBeforeDestroy, with no server check on either side.
 */
using UnityEngine;

public class ArmourBreak : EffectScript
{

    int damageIncrease = 5;

    public override void Initialize()
    {
        target = ReturnTarget();
        // Runs the base setup before the stat change is applied.
        base.Initialize();
        target.incomingDamageIncrease.Value += damageIncrease;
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
