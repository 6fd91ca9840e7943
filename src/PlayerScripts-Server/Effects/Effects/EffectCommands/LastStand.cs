/*
 * Tooltip-only effect: Initialize just runs base setup, and no stat is changed here.
 */
using UnityEngine;

public class LastStandEffect : EffectScript
{ 

    public override void Initialize()
    {
        base.Initialize();
    }
    public override string GetEffectEffect()
    {
        return "<color=#00FF00>Heals yourself when near to defeat by 50%.</color>";
    }
}
