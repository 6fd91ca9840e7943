/*
 * 15-second server buff that multiplies the source's outgoing damage by 1.2 and speeds up
 * cooldowns on critical hits. Initialize caches the source's skill manager and stats class,
 * subscribes OnSkillCrit to hitCritical and applies the named damage buff. DoBeforeDestroy removes
 * the buff and unsubscribes. Each crit by the source with a damage skill lowers the remaining
 * cooldown of every active damage skill by 1 second.
 */
using UnityEngine;

public class FuriousEffectFighter : EffectScript
{
    static float baseDuration = 15f;
    private string damageBuffID = "DamageBuffFuriousighter";
    /// <summary>
    /// Both are set only on the server after the guard; DoBeforeDestroy relies on statsClass to
    /// unsubscribe.
    /// </summary>
    PlayerSkillManager generalCombat;
    PlayerStatsClass statsClass;
    public override void Initialize()
    {
        SetSource();
        if(!IsServer ||  initialized.Value){ return; }
        generalCombat = source.GetComponent<PlayerSkillManager>();
        statsClass = source.GetComponent<PlayerStatsClass>();
        statsClass.hitCritical += OnSkillCrit;
        duration.Value = baseDuration;
        source.ApplyBuff(Stat.StatType.OutgoingDamage, 1.2f, damageBuffID);
        base.Initialize();
    }

    private void OnSkillCrit(Skill skill, int playerID, CharacterStatsBaseClass target){
        if(playerID != source.BaseClassID) { return; }
        // Skills without the Damage effect type are skipped on both sides, e.g. a crit from a
        // damage skill gives each active damage skill AddRemainingCooldown(-1) and leaves the
        // others untouched.
        if(skill.SkillEffectTypes.Contains(SkillEffectType.Damage)){
            foreach (ActiveSkillClass cdSkill in generalCombat.activeSkills) {
                if(cdSkill.skill.SkillEffectTypes.Contains(SkillEffectType.Damage)){
                    generalCombat.AddRemainingCooldown(cdSkill.skill, -1);
                }
            }
        }
    }

    public override void SetRemainingDuration()
    {
        // Uses duration.Value (15) plus the bonus, which matches CalcDuration while the duration
        // is unchanged.
        remainingDuration.Value = duration.Value + source.GetComponent<PlayerStatsFighter>().OffensiveBuffDuration;
    }

    public override void DoBeforeDestroy(){
        source.RemoveBuff(damageBuffID);
        statsClass.hitCritical -= OnSkillCrit;
    }

    public override string GetEffectEffect()
    {
        return  EffectColors.damageColor + "x1.2 Damage\nCritical Hits with Damageskills will reset active Damageskillcooldowns by 1s\nSingle Target Finisher will not consume any Bleeds\nAOE-Finisher will refresh the bleeds on your target" + EffectColors.endColor;
    }

    /// <summary>
    /// Static so the preview can be shown before the effect exists; the text matches
    /// GetEffectEffect with the computed duration appended.
    /// </summary>
    public static string GetEffectPreview(PlayerStatsFighter statsFighter){
        return  EffectColors.damageColor + "x1.2 Damage\nCritical Hits with Damageskills will reset active Damageskillcooldowns by 1s\nSingle Target Finisher will not consume any Bleeds\nAOE-Finisher will refresh the bleeds on your target" + EffectColors.endColor
        + "\n" + string.Format("{0}Duration: {1}{2}", EffectColors.durationColor, CalcDuration(statsFighter), EffectColors.endColor);
    }
    /// <summary>
    /// statsFighter must not be null; there is no fallback.
    /// </summary>
    public static float CalcDuration(PlayerStatsFighter statsFighter){
        return baseDuration + statsFighter.OffensiveBuffDuration;
    }
}
