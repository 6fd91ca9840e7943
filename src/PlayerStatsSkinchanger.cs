using Unity.Netcode;
using UnityEngine;

// This class handles skill calculations for the Player character.
public partial class PlayerStatsSkinchanger : PlayerStatsClass
{
    public override string GetSkillEffect(Skill assignedSkill)
    {
        return playerStats.NullRef().ToString();
    }

    /// <summary>
    /// Neutral parameters: every multiplier is 1, with no extra crit chance.
    /// </summary>
    public override SkillParameters GetSkillParameters(Skill assignedSkill)
    {
        return new SkillParameters(assignedSkill, 1, 0, 1);
    }
}
