/*
 * Only resolves its target; it changes no stats and returns empty description text.
 */
using UnityEngine;

public class UnguardedPosture : EffectScript
{
    public override void Initialize()
    {
        target = ReturnTarget();
    }
    public override string GetEffectEffect()
    {
        return "";
    }
}
