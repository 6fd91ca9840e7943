/*
 * Mage stats overrides: every skill gets the same fixed parameters no matter which skill is
 * passed, and the effect text comes from playerStats.
 */
using UnityEngine;
using Unity.Netcode;
using Unity.Collections;
using UnityEngine.UI;

public class PlayerStatsMage : PlayerStatsClass
{
    public override string GetSkillEffect(Skill assignedSkill)
    {
        return playerStats.NullRef().ToString();
    }

    public override SkillParameters GetSkillParameters(Skill assignedSkill)
    {
        return new SkillParameters(assignedSkill, 1, 0, 1);
    }
}
