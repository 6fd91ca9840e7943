/*
 * 5-second buff that adds 0.1 crit chance and 10 outgoing damage to the source and subtracts the
 * same amounts on destroy.
 */
using Unity.Netcode;
using UnityEngine;

public class FinishedEffectFighter : EffectScript
{
    static float baseDuration = 5f;
    public override void Initialize()
    {
        SetSource();
        if(!IsServer ||  initialized.Value){ return; }
        duration.Value = baseDuration;
        source.AddCritChanceIncrease(0.1f);
        source.AddOutgoingDamageIncrease(10);
        base.Initialize();
    }
    public override void DoBeforeDestroy()
    {
        source.AddCritChanceIncrease(-0.1f);
        source.AddOutgoingDamageIncrease(-10);
    }
    public override string GetEffectEffect()
    {
        return EffectColors.effectColor + "+10% Critical Chance\n+10% Outgoing Damage" + EffectColors.endColor;
    }
    public override void SetRemainingDuration(){
        // E.g. base 5 plus an OffensiveBuffDuration of 3 gives 8 seconds; the source must carry a
        // PlayerStatsFighter.
        remainingDuration.Value = baseDuration + source.GetComponent<PlayerStatsFighter>().OffensiveBuffDuration;
    }
}
