/*
 * Holds one enemy skill's designer settings together with its runtime cooldown and priority.
 * EnemyCombat copies each instance per enemy, calls InitialMethod, ticks UpdateCooldown every
 * frame and asks CanUseSkill whether the skill is eligible. SetCooldown and the priority methods
 * are driven by skill selection and by interrupted inductions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EnemySkill
{

    [Header("SkillData")]
    public string SkillName;


    [Header("Cooldown")]
    public float initialFightCooldown;
    /// <summary>
    /// Counts down in seconds to zero; any positive value blocks use.
    /// </summary>
    public float remainingCooldown;
    public float Cooldown;


    [Header("Skillinfo")]

    public SkillTypes skillType;
    public float skillRange;
    public float skillDuration;
    public bool isCCBreak;
    public float baseStat;
    public bool selfOnly;
    public float TargetHPThreshold;
    public float OwnHpThreshold;
    public List<CharacterType> validTargets;


    [Header("Skillanimations")]
    public AnimationClip skillAnimation;
    public AnimationClip animationWhileInducting;


    [Header("AOE")]
    public bool isAOE;
    public bool isTargetedAOE;
    public float AOEAngle;
    public float AOERadius;




    [Header("Induction")]
    public bool isInduction;
    public float inductionDuration;
    public bool isInterruptable;

    

    [Header("Effect")]
    public EffectData[] effectsRequiredOnEnemy;
    public EffectData[] effectsRequiredOnTarget;
    public EffectData[] effectsToRemoveFromTarget;
    public EffectData[] effectsToRemoveFromEnemy;
    public EffectData[] effectsToApplyOnEnemy;
    public EffectData[] effectsToApplyOnTarget;

    [Header("Required CombatStates")]
    public List<CombatStates> ownPossibleCombatStates;
    public List<CombatStates> targetPossibleCombatStates;


    [Header("Priority Settings")]
    public float startPriority;
    public float priorityGrowthRate;


    /// <summary>
    /// Compared across skills to choose the next one; it grows while a usable skill is passed over.
    /// </summary>
    private float currentPriority;


    public float CurrentPriority => currentPriority;


    /// <summary>
    /// Must run after Copy and before selection, so the first use waits initialFightCooldown
    /// seconds and priority starts at startPriority.
    /// </summary>
    public void InitialMethod()
    {

        remainingCooldown = initialFightCooldown;
        currentPriority = startPriority;


    }

    /// <summary>
    /// MemberwiseClone is shallow: value fields such as cooldown and priority become independent,
    /// but the arrays and lists stay shared with the source asset.
    /// </summary>
    public EnemySkill Copy()
    {
        return (EnemySkill)MemberwiseClone();
    }

    public void IncreasePriority()
    {
        currentPriority += priorityGrowthRate * 1;
    }

    /// <summary>
    /// Drops priority to zero, so the skill sorts below the others until it has been passed over
    /// enough times.
    /// </summary>
    public void ResetPriority()
    {
        currentPriority = 0;
    }


    public enum SkillTypes
    {
        Damage,
        Heal
    }

    /// <summary>
    /// The checks run in order, and the first failure returns false: target present, cooldown
    /// finished, range, own and target combat states, required effects, then the own HP threshold.
    /// </summary>
    public bool CanUseSkill(CharacterStatsBaseClass target, CharacterStatsBaseClass self)
    {
        if (target == null)
        {
            return false;
        }

        if (HasCooldown())
        {
            return false;
        }

        if (!IsInRange(target, self))
        {
            return false;
        }

        if (!InCorrectCombatState(self))
        {
            return false;
        }

        if (!InCorrectTargetCombatState(target))
        {
            return false;
        }

        if (!EffectRequirementMet(target, self))
        {
            return false;
        }

        if (!BaseGameMechanics.MeetsHPThreshold(self, OwnHpThreshold))
        {
            return false;
        }


        return true;
    }

    /// <summary>
    /// Clamped so the value never goes negative: 0.01 left with a 0.016 s frame becomes 0, not
    /// -0.006.
    /// </summary>
    public void UpdateCooldown()
    {
        if (remainingCooldown > 0)
        {
            remainingCooldown -= Time.deltaTime;
            remainingCooldown = Mathf.Max(remainingCooldown, 0);
        }
    }



    public void SetCooldown(float cooldown)
    {
        remainingCooldown = cooldown;
    }



    /// <summary>
    /// Measures between the CharacterMovement objects of target and self, including inactive ones;
    /// self's is found from its NetworkObject root.
    /// </summary>
    public bool IsInRange(CharacterStatsBaseClass target, CharacterStatsBaseClass self)
    {
        if (Vector3.Distance(target.GetComponentInChildren<CharacterMovement>(true).transform.position, self.GetComponentInParent<Unity.Netcode.NetworkObject>(true).GetComponentInChildren<CharacterMovement>(true).transform.position) <= skillRange)
        {
            return true;
        }
        return false;
    }

    public bool HasCooldown()
    {
        if (remainingCooldown > 0)
        {
            return true;
        }
        return false;
    }
    public bool InCorrectCombatState(CharacterStatsBaseClass self)
    {
        // An empty list means the skill may be used in any combat state.
        if (ownPossibleCombatStates.Count == 0)
        {
            return true;
        }


        if (ownPossibleCombatStates.Contains(self.combatState.Value))
        {
            return true;
        }

        return false;
    }

    public bool InCorrectTargetCombatState(CharacterStatsBaseClass target)
    {
        if (targetPossibleCombatStates.Count == 0)
        {
            return true;
        }


        if (targetPossibleCombatStates.Contains(target.combatState.Value))
        {
            return true;
        }

        return false;
    }



    /// <summary>
    /// Both sides must hold every listed effect, matched by defaultEffectData reference, and an
    /// empty list counts as met. Each required entry is counted at most once, so with requirements
    /// A and B and only A present the count is 1 of 2 and the check fails. The target is searched
    /// only among its own children, the enemy from its NetworkObject root.
    /// </summary>
    public bool EffectRequirementMet(CharacterStatsBaseClass target, CharacterStatsBaseClass self)
    {
        bool isEnemyRequirementMet = false;
        bool isTargetRequirementMet = false;




        if (effectsRequiredOnEnemy.Length == 0)
        {
            isEnemyRequirementMet = true;
        }


        if (effectsRequiredOnTarget.Length == 0)
        {
            isTargetRequirementMet = true;
        }

        if (effectsRequiredOnEnemy.Length > 0)
        {
            int equalEffects = 0;
            EffectScript[] enemyEffectScripts = self.GetComponentInParent<Unity.Netcode.NetworkObject>().GetComponentsInChildren<EffectScript>();
            foreach (var effectData in effectsRequiredOnEnemy)
            {
                foreach (var effectScript in enemyEffectScripts)
                {
                    if (effectScript.defaultEffectData == effectData)
                    {
                        equalEffects++;
                        break;
                    }
                }

            }

            if (equalEffects == effectsRequiredOnEnemy.Length)
            {
                isEnemyRequirementMet = true;
            }
        }



        if (effectsRequiredOnTarget.Length > 0)
        {
            int equalEffects = 0;
            EffectScript[] targetEffectScripts = target.GetComponentsInChildren<EffectScript>();
            foreach (var effectData in effectsRequiredOnTarget)
            {
                foreach (var effectScript in targetEffectScripts)
                {
                    if (effectScript.defaultEffectData == effectData)
                    {
                        equalEffects++;
                        break;
                    }
                }

            }

            if (equalEffects == effectsRequiredOnTarget.Length)
            {
                isTargetRequirementMet = true;
            }
        }





        if (isEnemyRequirementMet && isTargetRequirementMet)
        {
            return true;

        }
        return false;
    }
}
