/*
 * One-shot 10-second server buff that reacts to the source's next skill. OnSkillExecute is
 * subscribed in Initialize and ignores other players and skill 100002. The first other skill sets
 * effectApplied and cuts the remaining duration to 0.1 seconds. Skill 100003 also adds effect
 * 101002 to the source and unsubscribes.
 */
using Unity.Netcode;
using UnityEngine;

public class DistributedStrikesEffectFighter : EffectScript
{
    static float baseDuration = 10f;
    PlayerCombatClass combatClass;
    bool effectApplied;
    public override void Initialize()
    {
        SetSource();

        if(!IsServer ||  initialized.Value){ return; }
        duration.Value = baseDuration;
        base.Initialize();
        if(!IsServer){ return; }
        combatClass = source.GetComponent<PlayerCombatClass>();
        combatClass.skillExecuted += OnSkillExecute;
    }
    public void OnSkillExecute(Skill skill, int playerID, CharacterStatsBaseClass target){
        if(playerID != source.BaseClassID) { return; }
        // For skills other than 100003 the handler stays subscribed until DoBeforeDestroy, so
        // effectApplied stops a second skill from acting in the meantime.
        if(!IsServer || effectApplied) { return; }
        if(skill.SkillID == 100002) { return; }
        effectApplied = true;
        if(skill.SkillID == 100003){ 
            FindObjectOfType<EffectEventManager>().AddEffectOnCharacterStatsBaseClass(source, source, 101002);
            combatClass.skillExecuted-=OnSkillExecute;
        }
        remainingDuration.Value = 0.1f;
    }

    public override void DoBeforeDestroy()
    {
        // Detaches the handler on teardown for the paths that did not unsubscribe already.
        combatClass.skillExecuted-=OnSkillExecute;
    }

    public override string GetEffectEffect()
    {
        return EffectColors.effectColor + "Your next AOE-Mid-Finisher will stack another Extended Range Buff. This buff is consumed on skill-use." + EffectColors.endColor;
    }
}
