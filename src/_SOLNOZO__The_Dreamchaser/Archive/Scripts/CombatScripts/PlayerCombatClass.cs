/*
 * Server-authoritative base for a player's combat under Unity Netcode. Each skill hook first
 * checks the skill's cooldown, the shared isAnimating flag and usually the skill's can-use state.
 * It then marks the player as attacking, fires an animation trigger on every client and applies
 * damage, healing or effects through the skill and stats components. It finishes by starting
 * ResetAttackStatus, which waits out the scaled skill duration before starting the cooldown and
 * clearing the cast state. StartMethod must run before any hook, because it resolves every
 * component the hooks use and, on the server only, lets subclasses register their skills.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Unity.Netcode;
using UnityEngine;

public abstract class PlayerCombatClass : NetworkBehaviour
{
    public PlayerClass playerClass;
    /// <summary>
    /// Readable by everyone and writable only by the server, so hooks that set it must run on the
    /// server. The animating hooks refuse to start while it is true, and ResetAttackStatus sets it
    /// back to false.
    /// </summary>
    protected NetworkVariable<bool> isAnimating = new NetworkVariable<bool>(false, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    protected Animator animator;
    public LayerMask enemyLayers;
    protected PlayerEffectManager effectManager;
    protected PlayerStats playerStats;
    public Player player;
    protected TargetSelection targetSelection;
    protected PlayerMovement movement;
    protected EffectEventManager effectEventManager;
    protected InductionInterruptManager inductionInterruptManager;
    protected PlayerStatsClass playerStatsClass;
    [HideInInspector]
    public SkillDatabase skillDatabase;
    public PlayerSkillManager generalCombat;
    protected CharacterEffectManager characterEffectManager;
    /// <summary>
    /// Raised by SkillExecutedEvent at the end of every ResetAttackStatus. The server subscribes
    /// the empty NoMethodHook overload in StartMethod, so the invocation has a subscriber even when
    /// no subclass adds one.
    /// </summary>
    public System.Action<Skill, int, CharacterStatsBaseClass> skillExecuted;
    /// <summary>
    /// Holds the targets already hit during the current cast so a character caught twice takes
    /// damage once. Only key presence is checked, and ResetAttackStatus clears it when the cast
    /// ends.
    /// </summary>
    protected Dictionary<CharacterStatsBaseClass, bool> attackedEnemies = new Dictionary<CharacterStatsBaseClass, bool>();

    public Player GetPlayer()
    {
        return player;
    }

    /// <summary>
    /// Resolves the components on every peer, because PlayAnimationClientRpc needs animator on
    /// clients too. Skill registration is left to the server.
    /// </summary>
    public virtual void StartMethod()
    {
        generalCombat = GetComponent<PlayerSkillManager>();
        characterEffectManager = GetComponent<CharacterEffectManager>();
        playerStats = GetComponent<PlayerStats>();
        targetSelection = GetComponent<TargetSelection>();
        movement = GetComponentInChildren<PlayerMovement>();
        animator = GetComponentInChildren<Animator>();
        effectEventManager = FindObjectOfType<EffectEventManager>();
        effectManager = GetComponentInChildren<PlayerEffectManager>();
        // Must stay after the FindObjectOfType call, since this manager is read from the
        // EffectEventManager's GameObject.
        inductionInterruptManager = effectEventManager.GetComponent<InductionInterruptManager>();


        // Picks the class-specific stats component that GetSkillDamage is read from. A class not
        // listed leaves playerStatsClass null, and the damage and heal hooks need it set.
        switch (playerClass)
        {
            case PlayerClass.Fighter:
                playerStatsClass = GetComponent<PlayerStatsFighter>();
                break;
            case PlayerClass.Mage:
                playerStatsClass = GetComponent<PlayerStatsMage>();
                break;
            case PlayerClass.Skinchanger:
                playerStatsClass = GetComponent<PlayerStatsSkinchanger>();
                break;
            case PlayerClass.Swordmaster:
                playerStatsClass = GetComponent<PlayerStatsSwordmaster>();
                break;
            default:
                break;
        }
        
        // Clients return here, so RegisterSkillHooks, FillSkillDictionary and the skillExecuted
        // subscription happen only on the server.
        if (!IsServer) { return; }
        RegisterSkillHooks();
        FillSkillDictionary();
        skillExecuted += NoMethodHook;
    }

    public void SkillExecutedEvent(Skill skill, CharacterStatsBaseClass target)
    {
        // Reports the caster by its BaseClassID integer rather than by the Player object.
        skillExecuted(skill, playerStats.BaseClassID, target);
    }

    /// <summary>
    /// Empty default, called once from StartMethod on the server, for subclasses to override.
    /// </summary>
    public virtual void RegisterSkillHooks()
    {
        return;
    }

    /// <summary>
    /// Empty default, called on the server right after RegisterSkillHooks.
    /// </summary>
    public virtual void FillSkillDictionary()
    {
        return;
    }

    public virtual void Update()
    {
        
    }

    /// <summary>
    /// Looks up the active skill entry by SkillID and overwrites its cooldown value. It does
    /// nothing when the skill manager, its list or a matching entry is missing.
    /// </summary>
    public void InitiateCooldownForSkill(Skill skill, float cooldown)
    {
        if(generalCombat == null || generalCombat.activeSkills == null) { return; }
        else if (generalCombat.activeSkills.Find(s => s.skill.SkillID == skill.SkillID) != null)
        {
            generalCombat.activeSkills.Find(s => s.skill.SkillID == skill.SkillID).cooldown = cooldown;
        }
        else
        {
            return;
        }
    }

    #region Hooks

    /// <summary>
    /// Hits every enemy in a half-circle in front of the player. Each new enemy gets
    /// Execute(player, enemy), then damage, then the damage overload of Execute, in that order.
    /// </summary>
    public void BaseAOE(Skill assignedSkill, string animationTrigger)
    {
        if (generalCombat.GetRemainingCooldown(assignedSkill) <= 0 && isAnimating.Value == false
            && generalCombat.GetSkillInstanceToSkill(assignedSkill).GetCanUse())
        {
            playerStats.attackState.Value = AttackStates.Attacking;
            isAnimating.Value = true;
            PlayAnimationClientRpc(animationTrigger);
            generalCombat.SetIsExecuting(assignedSkill, true);
            List<CharacterType> validTargets = new List<CharacterType> { CharacterType.Enemy };
            // Radius and angle are fixed at 5 and 180 here, independent of
            // assignedSkill.skillRange.
            List<CharacterStatsBaseClass> nearbyEnemies = BaseGameMechanics.GetCharactersInAOE(GetComponentInChildren<PlayerMovement>().transform.position, GetComponentInChildren<PlayerMovement>().transform.forward, 5f, 180, validTargets);

            foreach (CharacterStatsBaseClass enemy in nearbyEnemies)
            {
                if (!attackedEnemies.ContainsKey(enemy))
                {
                    assignedSkill.Execute(player, enemy);
                    attackedEnemies.Add(enemy, true);
                    var dmg = playerStatsClass.GetSkillDamage(assignedSkill);
                    enemy.TakeDamage(dmg, playerStats);
                    assignedSkill.Execute(dmg, player, enemy);
                }
            }
            // No target is passed on, so Execute2 and skillExecuted receive null.
            StartCoroutine(ResetAttackStatus(assignedSkill, null, animationTrigger));

        }
    }

    /// <summary>
    /// Single-target attack on the selected enemy. If the target has no Collider or is out of
    /// range, nothing is changed and no cooldown starts.
    /// </summary>
    public void BaseST(Skill assignedSkill, string animationTrigger)
    {
        // Check if targetSelectionManager is selecting enemy
        if (generalCombat.GetRemainingCooldown(assignedSkill) <= 0
            && targetSelection.GetSelectedObject() != null
            && targetSelection.GetSelectedObject().CharacterType == CharacterType.Enemy && !isAnimating.Value && generalCombat.GetSkillInstanceToSkill(assignedSkill).GetCanUse())
        {
            CharacterStatsBaseClass target = targetSelection.GetSelectedObject();
            if (target == null) return;

            Collider targetCollider = target.GetComponent<Collider>();
            if (targetCollider == null) return;

            // Range is measured from the player's PlayerMovement transform to the target's
            // collider (see IsInRange).
            if (IsInRange(target.transform.position, assignedSkill.skillRange, targetCollider))
            {
                playerStats.attackState.Value = AttackStates.Attacking;
                isAnimating.Value = true;
                PlayAnimationClientRpc(animationTrigger);
                generalCombat.SetIsExecuting(assignedSkill, true);

                assignedSkill.Execute(player, target);


                if (target != null && !attackedEnemies.ContainsKey(target))
                {
                    attackedEnemies.Add(target, true);
                    int dmg = (int)playerStatsClass.GetSkillDamage(assignedSkill);
                    target.TakeDamage(dmg, playerStats);
                    assignedSkill.Execute(dmg, player, target);
                }


                // Passes the target through, so Execute2 and the skillExecuted event receive it.
                StartCoroutine(ResetAttackStatus(assignedSkill, target, animationTrigger));
            }
        }
    }

    /// <summary>
    /// Runs the skill with the caster's own stats as target. No damage is dealt, so any effect
    /// comes from the skill's Execute.
    /// </summary>
    public void BaseSelfBuff(Skill assignedSkill, string animationTrigger)
    {
        if (generalCombat.GetRemainingCooldown(assignedSkill) <= 0 && isAnimating.Value == false && generalCombat.GetSkillInstanceToSkill(assignedSkill).GetCanUse())
        {
            playerStats.attackState.Value = AttackStates.Attacking;
            isAnimating.Value = true;
            PlayAnimationClientRpc(animationTrigger);
            generalCombat.SetIsExecuting(assignedSkill, true);

            assignedSkill.Execute(player, playerStats);

            StartCoroutine(ResetAttackStatus(assignedSkill, null, animationTrigger));

        }
    }

    /// <summary>
    /// Switches between on and off without animating or touching isAnimating. The cooldown starts
    /// only when the skill is switched off, so a skill can stay on indefinitely.
    /// </summary>
    public void BaseToggleSkill(Skill assignedSkill, int effectID)
    {
        if (!isAnimating.Value && generalCombat.GetRemainingCooldown(assignedSkill) <= 0 && generalCombat.GetSkillInstanceToSkill(assignedSkill).GetCanUse())
        {
            if (!generalCombat.GetSkillInstanceToSkill(assignedSkill).GetToggleOn())
            {
                generalCombat.SetIsToggled(assignedSkill, true);
                AddEffectOnSelf(effectID);
            }
            else
            {
                generalCombat.SetIsToggled(assignedSkill, false);
                // Switching off starts the cooldown here, because no ResetAttackStatus coroutine
                // runs for toggles.
                generalCombat.SetRemainingCooldown(assignedSkill);
                RemoveEffectOnSelf(effectID);
            }
        }
    }

    public void BaseSelfHeal(Skill assignedSkill, string animationTrigger)
    {
        if (generalCombat.GetRemainingCooldown(assignedSkill) <= 0 && isAnimating.Value == false && generalCombat.GetSkillInstanceToSkill(assignedSkill).GetCanUse())
        {
            playerStats.attackState.Value = AttackStates.Attacking;
            isAnimating.Value = true;
            PlayAnimationClientRpc(animationTrigger);
            generalCombat.SetIsExecuting(assignedSkill, true);

            assignedSkill.Execute(player, playerStats);
            // The heal amount is the class's skill damage truncated to an int, for example 12.8
            // becomes 12.
            int dmg = (int)playerStatsClass.GetSkillDamage(assignedSkill);
            playerStats.RestoreHealth(dmg, playerStats);

            StartCoroutine(ResetAttackStatus(assignedSkill, null, animationTrigger));

        }
    }

    /// <summary>
    /// Heals the selected character when a PlayerStats exists on it or a parent. Any failed
    /// condition falls back to BaseSelfHeal, including selecting an enemy or the skill being on
    /// cooldown; in the cooldown case BaseSelfHeal's own check then rejects the cast.
    /// </summary>
    public void BaseTargetedHeal(Skill assignedSkill, string animationTrigger)
    {
        if (generalCombat.GetRemainingCooldown(assignedSkill) <= 0 && isAnimating.Value == false && generalCombat.GetSkillInstanceToSkill(assignedSkill).GetCanUse()
            && targetSelection.GetSelectedObject() != null && targetSelection.GetSelectedObject().GetComponentInParent<PlayerStats>())
        {
            playerStats.attackState.Value = AttackStates.Attacking;
            isAnimating.Value = true;
            PlayAnimationClientRpc(animationTrigger);
            generalCombat.SetIsExecuting(assignedSkill, true);

            assignedSkill.Execute(player, targetSelection.GetSelectedObject());
            int dmg = (int)playerStatsClass.GetSkillDamage(assignedSkill);
            targetSelection.GetSelectedObject().RestoreHealth(dmg, playerStats);

            StartCoroutine(ResetAttackStatus(assignedSkill, null, animationTrigger));
        }
        else
        {
            BaseSelfHeal(assignedSkill, animationTrigger);
        }
    }

    /// <summary>
    /// Damages the selected enemy, then up to TargetCount more enemies around it. The enemy check
    /// uses the "Enemy" layer name rather than CharacterType, and this gate does not call
    /// GetCanUse.
    /// </summary>
    public void BaseAOEWithMaxTargetsAroundTarget(Skill assignedSkill, string animationTrigger, int TargetCount)
    {
        if (generalCombat.GetRemainingCooldown(assignedSkill) <= 0 && isAnimating.Value == false && targetSelection.GetSelectedObject() != null && targetSelection.GetSelectedObject().gameObject.layer == LayerMask.NameToLayer("Enemy"))
        {
            CharacterStatsBaseClass target = targetSelection.GetSelectedObject();
            Collider targetCollider = target.GetComponent<Collider>();

            if (targetCollider == null) return;

            if (IsInRange(target.transform.position, assignedSkill.skillRange, targetCollider))
            {
                playerStats.attackState.Value = AttackStates.Attacking;
                generalCombat.SetIsExecuting(assignedSkill, true);
                List<CharacterType> validTargets = new List<CharacterType> { CharacterType.Enemy };
                // The area is a full circle around the target with radius skillRange / 1.5, so a
                // range of 9 gives 6.
                List<CharacterStatsBaseClass> nearbyEnemies = BaseGameMechanics.GetCharactersInAOEFromTarget(GetComponentInChildren<PlayerMovement>().transform.position, target.transform.position, assignedSkill.skillRange / 1.5f, 360, validTargets);

                isAnimating.Value = true;
                PlayAnimationClientRpc(animationTrigger);

                if (target != null && !attackedEnemies.ContainsKey(target))
                {
                    attackedEnemies.Add(target, true);
                    int dmg = (int)playerStatsClass.GetSkillDamage(assignedSkill);
                    target.TakeDamage(dmg, playerStats);
                    // The primary target gets the non-damage Execute overload, called after
                    // TakeDamage. The extra targets below get the damage overload.
                    assignedSkill.Execute(player, target);
                }
                // The cap counts list entries, not hits. With TargetCount 3 and the list [primary,
                // A, B, C], the primary is skipped as already hit, so only A and B are damaged.
                int enemyCount = Mathf.Min(nearbyEnemies.Count, TargetCount);

                for (int i = 0; i < enemyCount; i++)
                {
                    var nextTarget = nearbyEnemies[i];

                    if (!attackedEnemies.ContainsKey(nextTarget))
                    {
                        attackedEnemies.Add(nextTarget, true);
                        int additionalDmg = (int)playerStatsClass.GetSkillDamage(assignedSkill);
                        nextTarget.TakeDamage(additionalDmg, playerStats);
                        assignedSkill.Execute(additionalDmg, player, nextTarget);
                    }
                }
                StartCoroutine(ResetAttackStatus(assignedSkill, null, animationTrigger));
            }
        }
    }

    /// <summary>
    /// Revive: the selected player's DeadManager receives the caster, the caster's class and the
    /// skill through SetRevive.
    /// </summary>
    public void BaseRezzSkill(Skill assignedSkill, string animationTrigger)
    {
        if (generalCombat.GetRemainingCooldown(assignedSkill) <= 0 && isAnimating.Value == false && targetSelection.GetSelectedObject() != null && targetSelection.GetSelectedObject().GetComponentInParent<PlayerStats>())
        {
            playerStats.attackState.Value = AttackStates.Attacking;
            generalCombat.SetIsExecuting(assignedSkill, true);
            isAnimating.Value = true;
            PlayAnimationClientRpc(animationTrigger);

            assignedSkill.Execute(player, targetSelection.GetSelectedObject());
            targetSelection.GetSelectedObject().GetComponentInParent<DeadManager>().SetRevive(player, player.GetPlayerClass(), assignedSkill);

            StartCoroutine(ResetAttackStatus(assignedSkill, targetSelection.GetSelectedObject(), animationTrigger));
        }
    }

    /// <summary>
    /// Begins a channelled skill. It checks attackState rather than isAnimating and sets it to
    /// Inducting. It does not start ResetAttackStatus, so this method never resets the state or
    /// starts the cooldown itself.
    /// </summary>
    public void StartInduction(Skill assignedSkill, float InductionDuration)
    {
        if (generalCombat.GetRemainingCooldown(assignedSkill) <= 0 && playerStats.attackState.Value == AttackStates.None)
        {
            playerStats.attackState.Value = AttackStates.Inducting;
            playerStats.StartInduction(assignedSkill.SkillName, InductionDuration);

            if (targetSelection.GetSelectedObject() != null)
            {
                // Passes the current selection when there is one, otherwise null.
                assignedSkill.Execute(player, targetSelection.GetSelectedObject());
            }
            else
            {
                assignedSkill.Execute(player, null);
            }
            generalCombat.SetIsExecuting(assignedSkill, true);
        }
    }


    /// <summary>
    /// Ends a cast after skillDuration divided by the attack-duration stat. For example, 2 seconds
    /// with a stat of 1.25 waits 1.6 seconds. Crowd control ends the wait early, but Execute2, the
    /// cooldown and the state reset still follow.
    /// </summary>
    protected virtual IEnumerator ResetAttackStatus(Skill assignedSkill, CharacterStatsBaseClass target, string animationTrigger)
    {
        float adjustedDuration = assignedSkill.skillDuration / playerStats.GetAttackDuration();

        float elapsedTime = 0f;
        while (elapsedTime < adjustedDuration)
        {
            if (generalCombat.isCCed.Value)
            {
                // Clears any still-pending trigger on this instance's animator before leaving the
                // wait.
                animator.ResetTrigger(animationTrigger);
                break;
            }
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        assignedSkill.Execute2(player, target);

        // Clearing the executing flag, starting the cooldown and resetting the flags all happen
        // before the event, so event listeners see the skill already finished.
        generalCombat.SetIsExecuting(assignedSkill, false);
        generalCombat.SetRemainingCooldown(assignedSkill);
        attackedEnemies.Clear();
        isAnimating.Value = false;
        playerStats.attackState.Value = AttackStates.None;
        SkillExecutedEvent(assignedSkill, target);
    }

    /// <summary>
    /// Applies the effect with the player as both target and source.
    /// </summary>
    public void AddEffectOnSelf(int EffectID)
    {
        effectEventManager.AddEffectOnCharacterStatsBaseClass(playerStats, playerStats, EffectID);
    }

    /// <summary>
    /// Removes the effect, with the player as both target and source.
    /// </summary>
    public void RemoveEffectOnSelf(int EffectID)
    {
        effectEventManager.RemoveEffectOnCharacterStatsBaseClass(playerStats, playerStats, EffectID);
    }

    /// <summary>
    /// Same pairing as RemoveEffectOnSelf, but calls the manager's full-stack removal.
    /// </summary>
    public void RemoveFullStackEffectOnSelf(int EffectID)
    {
        effectEventManager.RemoveEffectFullStackOnCharacterStatsBaseClass(playerStats, playerStats, EffectID);
    }

    /// <summary>
    /// Requires some selection to exist but applies the effect to the target argument, which need
    /// not be the selected character.
    /// </summary>
    public void AddEffectOnTargetEnemy(int EffectID, CharacterStatsBaseClass target)
    {
        if (targetSelection.GetSelectedObject() == null)
        {
            return;
        }
        else
        {
            effectEventManager.AddEffectOnCharacterStatsBaseClass(target, playerStats, EffectID);
        }
    }

    /// <summary>
    /// Removes the effect from whatever is currently selected, with the player as source.
    /// </summary>
    public void RemoveEffectOnTargetEnemy(int EffectID)
    {
        if (targetSelection.GetSelectedObject() == null)
        {
            return;
        }
        else
        {
            effectEventManager.RemoveEffectOnCharacterStatsBaseClass(targetSelection.GetSelectedObject(), playerStats, EffectID);
        }
    }

    /// <summary>
    /// Removes up to effectCount curable effects, including those on inactive children. Effects
    /// rank by remainingDuration raised to stackCount / 3: 8 seconds at 3 stacks scores 8, and 4
    /// seconds at 6 stacks scores 16, so the second is removed first. A count of zero or less
    /// removes nothing.
    /// </summary>
    public void CureEffects(int effectCount)
    {
        // Get all effects in the same GameObject and its children
        var cureEffects = GetComponentsInChildren<EffectScript>(true)
            .Where(effect => effect.defaultEffectData.isCurable)                     // Filter curable effects
            .OrderByDescending(effect => Mathf.Pow(effect.remainingDuration.Value, effect.stackCount.Value / 3f)) // Sort by the priority score
            .ToList();

        // Determine the number of effects to remove
        var removeCount = Mathf.Min(effectCount, cureEffects.Count);

        // Loop and remove the specified number of effects
        for (int i = 0; i < removeCount; i++)
        {
            // Removal goes through the manager by effectID, not by destroying this component
            // directly.
            var effectToRemove = cureEffects[i];

            // Use the effectEventManager to remove the effect
            effectEventManager.RemoveEffectOnCharacterStatsBaseClass(playerStats, playerStats, effectToRemove.defaultEffectData.effectID);
        }
    }

    #endregion

    #region Helper Methods

    [ClientRpc]
    public void PlayAnimationClientRpc(string name)
    {
        // Runs on every client, so each client's animator plays the trigger.
        animator.SetTrigger(name);
    }

    // Helper method to check if the target is in range
    public bool IsInRange(Vector3 position, float range, Collider targetCollider)
    {
        // Get the closest point on the collider to the player's position
        Vector3 closestPoint = targetCollider.ClosestPoint(movement.transform.position);

        // If the collider is a trigger (used for bosses, among others), we need to calculate the range differently
        if (targetCollider.isTrigger)
        {
            // Calculate the distance from the player to the edge of the collider
            Bounds bounds = targetCollider.bounds;
            // A trigger collider is treated as a sphere around its bounds centre, with radius
            // equal to the extents' length. Extents of (1,1,1) give about 1.73, so the player
            // counts as in range within range + 1.73 of the centre.
            Vector3 center = bounds.center;
            Vector3 extents = bounds.extents;

            Vector3 playerPosition = movement.transform.position;
            // If the player stands exactly at the centre, direction normalizes to zero, edgePoint
            // equals center and the check passes.
            Vector3 direction = (center - playerPosition).normalized;

            // Find the point on the collider's edge along the line to the player
            Vector3 edgePoint = center - direction * extents.magnitude;

            // Calculate distance from player to this edge point
            return Vector3.Distance(playerPosition, edgePoint) <= range;
        }
        else
        {
            // For non-trigger colliders, the closestPoint calculation will suffice
            return Vector3.Distance(movement.transform.position, closestPoint) <= range;
        }
    }

    /// <summary>
    /// Returns the first active EffectScript child of type T. The default GetComponentsInChildren
    /// call skips inactive objects, unlike CureEffects.
    /// </summary>
    public bool IsEffectActive<T>(out T effect) where T : EffectScript
    {
        effect = null;

        // Get all components of type EffectScript on this GameObject and its children
        var allEffects = GetComponentsInChildren<EffectScript>();

        // Check if any of the effects match the type T
        foreach (var activeEffect in allEffects)
        {
            if (activeEffect is T)
            {
                effect = activeEffect as T;
                return true;  // Found the effect
            }
        }

        return false;  // Effect not found
    }

    /// <summary>
    /// Same search as the out overload, reporting only whether a match exists.
    /// </summary>
    public bool IsEffectActive<T>() where T : EffectScript
    {
        // Get all components of type EffectScript on this GameObject and its children
        var allEffects = GetComponentsInChildren<EffectScript>();

        // Check if any of the effects match the type T
        foreach (var activeEffect in allEffects)
        {
            if (activeEffect is T)
            {
                return true;  // Found the effect
            }
        }

        return false;  // Effect not found
    }

    #endregion
    #region UselessMethods

    /// <summary>
    /// Empty handler taking (Skill, Player, target); it has no behaviour.
    /// </summary>
    public void NoMethodHook(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {

    }

    /// <summary>
    /// Empty handler taking (Skill, float, Player, target).
    /// </summary>
    public void NoMethodHook(Skill assignedSkill, float damage, Player player, CharacterStatsBaseClass target)
    {

    }

    /// <summary>
    /// Matches the skillExecuted signature and is the overload StartMethod subscribes on the
    /// server.
    /// </summary>
    public void NoMethodHook(Skill assignedSkill, int playerID, CharacterStatsBaseClass target)
    {

    }
    #endregion
}
