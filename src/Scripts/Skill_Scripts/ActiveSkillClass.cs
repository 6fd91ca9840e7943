/*
 * Holds the runtime state of one skill for a player: its cooldown deadline, flags for executing,
 * queued, toggled, usable and requirements met, and a check against active effects. The quickslot
 * code reads these flags to color buttons and to decide whether a queued skill may run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class ActiveSkillClass
{
    public Skill skill;
    public float cooldown;
    /// <summary>
    /// The Time.time value when the cooldown ends. GetCooldownRemaining subtracts the current time
    /// from it.
    /// </summary>
    public float cooldownReadyAt;
    public bool isExecuting = false;
    public bool isQueued = false;
    public bool ToggleOn = false;
    public bool requirementsMet = false;
    public bool canUse = false;
    public bool GetToggleOn()
    {
        return ToggleOn;
    }
    public void SetRequirements(bool state)
    {
        requirementsMet = state;
    }
    public bool GetRequirementsMet()
    {
        return requirementsMet;
    }
    public bool GetIsExecuting()
    {
        return isExecuting;
    }
    public bool GetIsQueued()
    {
        return isQueued;
    }
    public bool GetCanUse()
    {
        return canUse;
    }
    /// <summary>
    /// Never negative. For example, cooldownReadyAt of 12 at Time.time 10 gives 2, and any time
    /// after 12 gives 0.
    /// </summary>
    public float GetCooldownRemaining()
    {
        if((cooldownReadyAt - Time.time) <= 0)
        {
            return 0;
        }
        return (cooldownReadyAt - Time.time);
    }
    public float GetCooldown()
    {
        return cooldown;
    }
    public ActiveSkillClass(Skill skill, float cooldown)
    {
        this.skill = skill;
        this.cooldown = cooldown;
    }
    /// <summary>
    /// Effect levels are ignored and only the effects themselves count. Empty required and blocking
    /// lists pass their checks.
    /// </summary>
    public bool MeetsRequirementsForSkillUsage(HashSet<(EffectData, int)> effects)
    {
        HashSet<EffectData> activeEffects = effects.Select(e => e.Item1).ToHashSet();

        // Check for required effects
        if (skill.requiredEffects.Any(required => !activeEffects.Contains(required)))
        {
            return false;
        }

        // Check for blocking effects
        if (skill.blockingEffects.Any(blocking => activeEffects.Contains(blocking)))
        {
            return false;
        }

        // Check if the skill can be used while hard-CCed
        if (!skill.usableWhileHardCCed)
        {
            if (activeEffects.Any(e => e.isHardCC))
            {
                return false;
            }
        }
        return true;
    }
}
