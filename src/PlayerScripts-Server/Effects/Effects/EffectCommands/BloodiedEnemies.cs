/*
 * One-shot 10-second server buff that waits for the source's next skill. Initialize subscribes
 * OnSkillExecute to the source's skillExecuted event. The handler ignores other players and skill
 * 100009. For skill 100008 it refreshes every DotEffectScript on the target whose sourceID equals
 * this effect's. Any other skill also consumes the buff by unsubscribing and cutting the remaining
 * duration to 0.1 seconds.
 */
using UnityEngine;

public class BloodiedEnemiesEffectFighter : EffectScript
{
    static float baseDuration = 10f;
    PlayerCombatClass combatClass;
    public override void Initialize()
    {
        SetSource();

        if(!IsServer ||  initialized.Value){ return; }
        duration.Value = baseDuration;
        base.Initialize();
        if(!IsServer){ return; }
        // combatClass is set only on the server, and only after base initialization.
        combatClass = source.GetComponent<PlayerCombatClass>();
        combatClass.skillExecuted += OnSkillExecute;
    }
    public void OnSkillExecute(Skill skill, int playerID, CharacterStatsBaseClass target){
        if(playerID != source.BaseClassID) { return; }
        if(!IsServer) { return; }
        if(skill.SkillID == 100009) { return; }
        if(skill.SkillID == 100008){ 
            // Searches from the target's NetworkObject down through its children, so DoTs anywhere
            // under that object are found.
            foreach(DotEffectScript effect in target.GetComponentInParent<Unity.Netcode.NetworkObject>().GetComponentsInChildren<DotEffectScript>()){
                if(sourceID.Value == effect.sourceID.Value){
                    effect.RefreshRemainingDuration(source.BaseClassID);
                }
            }
        }
        combatClass.skillExecuted-=OnSkillExecute;
        // The duration write is skipped when the network object is not spawned.
        if(IsSpawned){
            remainingDuration.Value = 0.1f;
        }
    }

    public override void DoBeforeDestroy()
    {
        combatClass.skillExecuted-=OnSkillExecute;
    }

    public override string GetEffectEffect()
    {
        return EffectColors.effectColor + "Your next DoT-Mid-Finisher will refresh all Bleeds on the Target. This buff is consumed on skill-use." + EffectColors.endColor;
    }
}
