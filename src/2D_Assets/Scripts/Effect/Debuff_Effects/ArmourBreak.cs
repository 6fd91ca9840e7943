using UnityEngine;

public class ArmourBreak : EffectScript
{

    int value = 5;

    public override void Initialize()
    {
        target = ReturnTarget();
        base.Initialize();
        target.incomingDamageIncrease.Value += value;
    }

    public override string GetEffectEffect()
    {
        return $"<color=#FF0000>Increases Incoming Damage by {value}%.</color>";
    }

    public override void DoBeforeDestroy()
    {
        target.incomingDamageIncrease.Value -= value;
    }
}
