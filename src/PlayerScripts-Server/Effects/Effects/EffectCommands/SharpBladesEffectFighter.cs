/*
 * Short 3-second buff that adds 5 outgoing damage to the target and, on the server, listens to the
 * source's hitCritical event. The first crit by the source with a damage skill adds effect 100009
 * to the source, unsubscribes and shortens the remaining duration to 0.1 seconds. DoBeforeDestroy
 * takes the 5 back and unsubscribes again, which covers the case where no crit happened.
 */
using UnityEngine;

public class SharpBladesEffectFighter : EffectScript
{
    static float baseDuration = 3f;
    PlayerStatsClass statsClass;
    public override void Initialize()
    {
        SetSource();
        if(!IsServer ||  initialized.Value){ return; }
        duration.Value = baseDuration;
        base.Initialize();
        target.AddOutgoingDamageIncrease(5);
        // statsClass is set only on the server; DoBeforeDestroy needs it to unsubscribe.
        statsClass = source.GetComponent<PlayerStatsClass>();
        statsClass.hitCritical += GrantLethalityStack;
    }

    /// <summary>
    /// The target parameter hides the effect's target field inside this method and is not read.
    /// </summary>
    public void GrantLethalityStack(Skill skill, int playerID, CharacterStatsBaseClass target){
        if(playerID != source.BaseClassID) { return; }
        if(!IsServer) { return; }
        if(skill.SkillEffectTypes.Contains(SkillEffectType.Damage)){
            FindObjectOfType<EffectEventManager>().AddEffectOnCharacterStatsBaseClass(source, source, 100009);
            statsClass.hitCritical-=GrantLethalityStack;
            // The duration write is skipped when the network object is not spawned.
            if(IsSpawned){
                remainingDuration.Value = 0.1f;
            }
        }
    }
    public override void DoBeforeDestroy()
    {
        target.AddOutgoingDamageIncrease(-5);
        statsClass.hitCritical -= GrantLethalityStack;
    }

    public override void SetRemainingDuration()
    {
        remainingDuration.Value = CalcDuration(source.GetComponent<PlayerStatsFighter>());
    }

    public override string GetEffectEffect()
    {
        return EffectColors.effectColor + "Increases Outgoing Damage by 5% and grants Lethality on Skillcrits." + EffectColors.endColor;
    }

    public static float CalcDuration(PlayerStatsFighter statsFighter)
    {
        if(statsFighter == null){ 
            return baseDuration;
        }
        // E.g. base 3 plus an OffensiveBuffDuration of 2 gives 5 seconds; no stats component falls
        // back to 3.
        return baseDuration + statsFighter.OffensiveBuffDuration;
    }
}
