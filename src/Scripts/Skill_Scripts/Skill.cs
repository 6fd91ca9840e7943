using System.Collections.Generic;
using UnityEngine;
using System;


/// <summary>
/// Unity serializes the data fields. The hook events are delegates and are not serialized, so
/// subscribers must be attached at runtime.
/// </summary>
[System.Serializable]
public class Skill
{
    /// <summary>
    /// Duplicate checks and database lookups both key on SkillID, so it must be unique.
    /// </summary>
    [ReadOnly]
    public int SkillID;
    public string SkillName;
    public Sprite Icon;
    public float skillRange;
    public float skillDuration;
    public bool IsToggle;
    [TextArea(3, 10)]
    public string Description;
    public AnimationClip Clip;
    public float AnimationSpeed;
    public SkillRequirements SkillRequirement;
    public bool usableWhileHardCCed;
    public List<EffectData> requiredEffects;
    public List<EffectData> blockingEffects;


    public List<SkillType> SkillTypes = new List<SkillType>();
    public List<SkillEffectType> SkillEffectTypes = new List<SkillEffectType>();

    // Event to trigger when the skill is executed
    public event Action<Skill, Player, CharacterStatsBaseClass> OnExecuteHook;
    public event SkillHook OnExecute2Hook;
    public event SkillHook2 OnExecuteHookWithFloat;

    /// <summary>
    /// Each overload raises only its own event, and does nothing when that event has no
    /// subscribers.
    /// </summary>
    public void Execute(Player player, CharacterStatsBaseClass target)
    {
        if (OnExecuteHook != null)
        {
            OnExecuteHook.Invoke(this, player, target);  // Pass the skill instance, player, and target to the event
        }
    }
    public void Execute(float damage, Player player, CharacterStatsBaseClass target)
    {
        if (OnExecuteHookWithFloat != null)
        {
            OnExecuteHookWithFloat.Invoke(this, damage, player, target);  // Pass the skill instance, player, and target to the event
        }
    }
    public void Execute2(Player player, CharacterStatsBaseClass target)
    {
        if (OnExecute2Hook != null)
        {
            OnExecute2Hook.Invoke(this, player, target);  // Pass the skill instance, player, and target to the event
        }
    }


}
