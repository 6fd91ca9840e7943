/*
 * 20-second debuff on the source. Initialize applies a 0.9 outgoing-damage multiplier through a
 * named buff, lowers crit chance by 0.03 and adds 20 incoming healing; DoBeforeDestroy reverses
 * each of these.
 */
using Unity.Netcode;
using UnityEngine;

public class ExhaustedEffect : EffectScript
{
    private string damageBuffID = "DamageDebuffExhausedFighter";
    static float baseDuration = 20f;
    public override void Initialize()
    {
        SetSource();
        if(!IsServer ||  initialized.Value){ return; }
        duration.Value = baseDuration;
        source.ApplyBuff(Stat.StatType.OutgoingDamage, 0.9f, damageBuffID);
        source.AddCritChanceIncrease(-0.03f);
        source.AddIncomingHealingIncrease(20);
        base.Initialize();
    }

    public override void SetRemainingDuration()
    {
        // E.g. a duration of 20 plus an OffensiveBuffDuration of 5 gives 25 seconds.
        remainingDuration.Value = duration.Value + source.GetComponent<PlayerStatsFighter>().OffensiveBuffDuration;
    }

    /// <summary>
    /// Each line mirrors one change in Initialize; any change added there needs its reverse here.
    /// </summary>
    public override void DoBeforeDestroy(){
        source.RemoveBuff(damageBuffID);
        source.AddCritChanceIncrease(0.03f);
        source.AddIncomingHealingIncrease(-20);
    }
    public override string GetEffectEffect()
    {
        return  EffectColors.damageColor + "x0.9 Damage\n+20% Incoming Healing\n-3% Critical Chance" + EffectColors.endColor;
    }
}
