/*
 * When removed, applies the effect with id 201021 to the same target and source through the
 * EffectEventManager, so one effect hands over to the next.
 */
using UnityEngine;

public class GrizzleClawEnrageTimerEffect : EffectScript
{
    private EffectEventManager effectEventManager;

    public override void Initialize()
    {
        // Passing true lets the search also find an inactive EffectEventManager.
        effectEventManager = FindObjectOfType<EffectEventManager>(true);
        target = ReturnTarget();

        // Clients still resolve the manager and target, but they skip base.Initialize.
        if (!IsServer) return;

        base.Initialize();
    }


    public override void DoBeforeDestroy()
    {
        effectEventManager.AddEffectOnCharacterStatsBaseClass(target, source, 201021);
    }
    public override string GetEffectEffect()
    {
        return "<color=#FF0000>The enemy's rage seem to grow over time.</color>";
    }

}
