/*
 * Ten-second buff that waits for the source's next skill. Skill 100010 is ignored; any other skill
 * consumes the buff by dropping the remaining time to 0.1 seconds, and skill 100000 also applies
 * 101004 to the source. effectApplied makes sure the buff is consumed only once.
 */
using Unity.Netcode;
using UnityEngine;

[CreateAssetMenu(fileName = "TargetedAttackEffect", menuName = "Effect Scripts/Combat/ST-Mid/TargetedAttackEffect")]
public class TargetedAttackEffectFighter : EffectScript
{
    static float baseDuration = 10;
    PlayerCombatClass combatClass;
    bool effectApplied = false;
    public override void Initialize()
    {
        SetSource();

        if (!IsServer || initialized.Value)
        {
            return;
        }

        duration.Value = baseDuration;

        base.Initialize();

        if (!IsServer)
        {
            return;
        }

        combatClass = source.GetComponent<PlayerCombatClass>();
        // combatClass and this subscription exist only on the server.
        combatClass.skillExecuted += OnSkillExecute;
    }

    public void OnSkillExecute (Skill skill, int playerID, CharacterStatsBaseClass target)
    {
        if (playerID != source.BaseClassID)
        {
            return;
        }
        if (!IsServer || effectApplied)
        {
            return;
        }
        // Skill 100010 leaves the buff active.
        if (skill.SkillID == 100010)
        {
            return;
        }
        else
        {
            // Set before the branch, so later skills return early even when the handler stays
            // subscribed.
            effectApplied = true;
            if (skill.SkillID == 100000)
            {
                EffectEventManager _eventManager = FindObjectOfType<EffectEventManager>();

                _eventManager.AddEffectOnCharacterStatsBaseClass(source, source, 101004);

                // Only the 100000 path unsubscribes here; otherwise DoBeforeDestroy removes the
                // handler.
                combatClass.skillExecuted -= OnSkillExecute;
            }
            remainingDuration.Value = 0.1f;
        }
    }

    public override void DoBeforeDestroy()
    {
        combatClass.skillExecuted -= OnSkillExecute;
    }

    public override string GetEffectEffect()
    {
        return EffectColors.effectColor + ($"Your next ST-Mid-Finisher will stack another Focus Buff. This buff is consumed on skill-use.") + EffectColors.endColor;
    }
}
