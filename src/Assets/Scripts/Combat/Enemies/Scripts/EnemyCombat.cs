/*
 * Drives an enemy's skill use on the server. Update initializes lazily, follows the aggro
 * component's current target, ticks every skill cooldown and, while the movement state is not
 * Attacking, asks GetNextSkill for the ready skill with the highest priority. StartSkillAction
 * either runs an induction coroutine or calls UseSkill, which routes to the CC-break, AOE, heal or
 * single-target path. The movement component's enemyState works as the shared lock: Attacking
 * blocks new selection until StartCooldown sets it back to Idle.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Unity.Netcode;
using UnityEngine;

public class EnemyCombat : NetworkBehaviour
{

    protected Animator animator;
    protected Enemy enemy;
    public EnemySkillSet skillSet;


    protected CharacterStatsBaseClass target;
    protected EnemyMovement move;
    protected EffectEventManager effectEventManager;
    /// <summary>
    /// Holds the skill now inducting or executing. Interrupted reads it to set the cooldown, and
    /// StartCooldown clears it.
    /// </summary>
    private EnemySkill currentExecutedSkill;

    public List<EffectData> EffectsOnSpawn;

    private Vector3 ownPosition
    {
        get
        {
            return move.transform.position;
        }
    }


    /// <summary>
    /// Falls back to Vector3.zero when there is no target or it has no movement component, so the
    /// targeted AOE path checks target first.
    /// </summary>
    private Vector3 targetPosition

    {
        get
        {
            if (target != null && target.movement != null)
            {
                return target.movement.transform.position;
            }

            return Vector3.zero; // Returning a zero vector if no target is set.
        }
    }

    /// <summary>
    /// Holds per-enemy copies of the skill set's skills, so cooldown and priority state is not
    /// shared between enemies built from the same assets.
    /// </summary>
    private List<EnemySkill> enemySkills = new List<EnemySkill>();

    /// <summary>
    /// Set only after a full server-side Initialize; Update retries initialization until then.
    /// </summary>
    private bool initialzied;



    /// <summary>
    /// Component lookups run on every peer, but skill setup, the interrupt subscription and spawn
    /// effects happen only on the server. Each EnemySkillSO's skill is copied and InitialMethod
    /// loads its starting cooldown and priority. Every EffectsOnSpawn entry is then applied with
    /// the enemy as both target and source.
    /// </summary>
    public virtual void Initialize()
    {
        move = GetComponentInParent<EnemyMovement>();
        animator = GetComponentInParent<EnemyAnimatorBoolSetter>().GetComponentInChildren<Animator>();       
        enemy = GetComponent<Enemy>();

        if(!IsServer)
        {
            return;
        }

        effectEventManager = FindObjectOfType<EffectEventManager>();

        InductionInterruptManager.characterClassInterrupted += Interrupted;


        
        if (skillSet != null)
        {
            foreach (EnemySkillSO skill in skillSet.skills)
            {
                EnemySkill ownSkill = skill.skill.Copy();
                enemySkills.Add(ownSkill);
                ownSkill.InitialMethod();
            }
        }

        

        foreach (EffectData effect in EffectsOnSpawn)
        {
            effectEventManager.AddEffectOnCharacterStatsBaseClass(enemy, enemy, effect.effectID);
        }

        initialzied = true;

    }

    public CharacterStatsBaseClass GetTarget()
    {
        return target;
    }

    void OnDisable()
    {
        InductionInterruptManager.characterClassInterrupted -= Interrupted;
    }


    void Update()
    {
        if (!IsServer)
        {
            return;
        }

        if (!initialzied)
        {
            Initialize();
        }

        // The target is only replaced here, never cleared: when the aggro component has no current
        // target, the previous one is kept.
        if (enemy.AggroComponent.GetCurrentAggroTarget() != null)
        {
            target = enemy.AggroComponent.GetCurrentAggroTarget();
        }

        if(enemySkills.Count == 0)
        {
            return;
        }

                
        foreach (EnemySkill enemySkill in enemySkills)
        {
            enemySkill.UpdateCooldown();
        }

        // Only one skill runs at a time. GetNextSkill may return null, which StartSkillAction
        // ignores.
        if (move.enemyState.Value != EnemyState.Attacking && target != null)
        {
            StartSkillAction(GetNextSkill());
        }
    }
    /// <summary>
    /// Filters skills through CanUseSkill and picks the highest CurrentPriority; OrderByDescending
    /// is stable, so ties go to the earliest skill in the list. Every other usable non-CC-break
    /// skill gains priority, while the winner keeps its own. With priorities 5 and 3 and a growth
    /// rate of 2, the first wins and the second rises to 5; if it loses that tie, it reaches 7 and
    /// wins next.
    /// </summary>
    public EnemySkill GetNextSkill()
    {
        List<EnemySkill> availableSkills = enemySkills.Where(skill => skill.CanUseSkill(target, enemy)).ToList();
        if (availableSkills.Count == 0) return null;

        var selectedSkill = availableSkills.OrderByDescending(skill => skill.CurrentPriority).FirstOrDefault();

        foreach (var skill in availableSkills)
        {


            if (skill != selectedSkill && ! skill.isCCBreak)
            {
                skill.IncreasePriority();
            }
        }

        return selectedSkill;
    }

    /// <summary>
    /// Runs only for a CC-break skill that is off cooldown while the enemy is in combat. It sets
    /// combatState to None instead of dealing damage or healing, then holds Attacking for
    /// skillDuration.
    /// </summary>
    public void UseCCBreakSkill(EnemySkill skill)
    {
        if (skill == null)
        {
            return;
        }

        if (!skill.isCCBreak || skill.remainingCooldown > 0 || enemy.inCombat.Value == false)
            return;


        move.enemyState.Value = EnemyState.Attacking;

        currentExecutedSkill = skill;
        enemy.combatState.Value = CombatStates.None;

        StartCoroutine(AttackDuration(skill));



    }


    public void StartSkillAction(EnemySkill skill)
    {
        if (skill == null)
        {
            return;
        }

        if (skill.isInduction == true)
        {
            currentExecutedSkill = skill;
            StartCoroutine(StartInduction(skill));
        }

        else
        {
            UseSkill(skill);
        }

    }

    /// <summary>
    /// The first matching flag wins: CC-break, then AOE, then group heal. Everything else,
    /// including self-only heals, is treated as a single-target skill on the current target.
    /// </summary>
    public void UseSkill(EnemySkill skill)
    {

        move.enemyState.Value = EnemyState.Attacking;

        if (skill.isCCBreak == true)
        {
            UseCCBreakSkill(skill);
        }


        else if (skill.isAOE == true)
        {
            UseAOESkill(skill, skill.isTargetedAOE);
        }

        else if (skill.skillType == EnemySkill.SkillTypes.Heal && skill.selfOnly == false)
        {
            UseHealOnEnemyWithLowestHP(skill);
        }

        else
        {
            UseSTSkill(skill);
        }



    }


    /// <summary>
    /// Heals the lowest-HP valid character within AOERadius of the enemy whose HP is below
    /// TargetHPThreshold.
    /// </summary>
    private void UseHealOnEnemyWithLowestHP(EnemySkill skill)
    {
        var enemyToHeal = BaseGameMechanics.GetTargetWithLowestHPBelowThreshold(ownPosition, skill.AOERadius, skill.TargetHPThreshold, skill.validTargets);


        ExecuteSkillEffect(skill, enemyToHeal);
        StartCoroutine(AttackDuration(skill));
    }

    public void UseSTSkill(EnemySkill skill)
    {

        if (target == null)
        {
            return;
        }

        currentExecutedSkill = skill;

        ExecuteSkillEffect(skill, target);
        StartCoroutine(AttackDuration(skill));

    }


    /// <summary>
    /// Effect removal and application happen before the damage or heal. onSelf gates the enemy-side
    /// effects, so an AOE applies them only once.
    /// </summary>
    private void ExecuteSkillEffect(EnemySkill skill, CharacterStatsBaseClass target, bool onSelf = true)
    {
        HandleEffect(skill, target, onSelf);


        switch (skill.skillType)
        {
            case EnemySkill.SkillTypes.Damage:
                // outgoingDamage acts as a percentage: at 100, a baseStat of 40 deals 40.
                target.TakeDamage(skill.baseStat * (enemy.outgoingDamage.Value / 100), enemy);
                break;
            case EnemySkill.SkillTypes.Heal:
                // The heal scales by both heal and healMultiplier: baseStat 10, heal 2 and
                // multiplier 1 restore 20.
                target.RestoreHealth(skill.baseStat * enemy.heal.Value * enemy.healMultiplier.Value, enemy);
                break;
        }

    }


    /// <summary>
    /// Targeted AOEs are shaped from the enemy toward the target's position, and untargeted ones
    /// along the enemy's forward direction.
    /// </summary>
    private void UseAOESkill(EnemySkill skill, bool targeted)
    {
        if (targeted && target == null)
        {
            return;
        }

        float range = skill.AOERadius;
        float angle = skill.AOEAngle;

        List<CharacterStatsBaseClass> targets = new List<CharacterStatsBaseClass>();



        if (targeted)
        {
            targets = BaseGameMechanics.GetCharactersInAOEFromTarget(ownPosition, targetPosition, range, angle, skill.validTargets);

        }

        else
        {
            targets = BaseGameMechanics.GetCharactersInAOE(ownPosition, move.transform.forward, range, angle, skill.validTargets);

        }


        // Only the first target in the list gets onSelf, so enemy-side effects are handled once
        // per cast. With no targets nothing is applied, but the attack duration still runs.
        foreach (var target in targets)
        {
            ExecuteSkillEffect(skill, target, target == targets[0]);
        }
        StartCoroutine(AttackDuration(skill));

    }



    #region Effect


    /// <summary>
    /// Removals run before applications, so one cast can clear an effect and then reapply it.
    /// Effects are matched by their defaultEffectData reference. The enemy's effects are searched
    /// among its own children, the target's from its NetworkObject down.
    /// </summary>
    public void HandleEffect(EnemySkill skill, CharacterStatsBaseClass target, bool onSelf)
    {

        if (onSelf && skill.effectsToRemoveFromEnemy.Length > 0)
        {

            EffectScript[] enemyEffectScripts = GetComponentsInChildren<EffectScript>();

            foreach (var effectScript in enemyEffectScripts)
            {
                foreach (var effectData in skill.effectsToRemoveFromEnemy)
                {
                    if (effectScript.defaultEffectData == effectData)
                    {
                        effectScript.RemoveEffect();
                    }
                }
            }

        }


        if (skill.effectsToRemoveFromTarget.Length > 0)
        {
            var playerEffectScripts = target.GetComponentInParent<NetworkObject>().GetComponentsInChildren<EffectScript>();

            foreach (var effectScript in playerEffectScripts)
            {
                foreach (var effectData in skill.effectsToRemoveFromTarget)
                {
                    if (effectScript.defaultEffectData == effectData)
                    {
                        effectScript.RemoveEffect();
                    }
                }
            }

        }


        if (onSelf && skill.effectsToApplyOnEnemy.Length > 0)
        {
            foreach (var effectData in skill.effectsToApplyOnEnemy)
            {
                effectEventManager.AddEffectOnCharacterStatsBaseClass(enemy, enemy, effectData.effectID);
            }

        }

        if (skill.effectsToApplyOnTarget.Length > 0)
        {
            foreach (var effectData in skill.effectsToApplyOnTarget)
            {
                effectEventManager.AddEffectOnCharacterStatsBaseClass(target.GetComponentInParent<CharacterStatsBaseClass>(), enemy, effectData.effectID);
            }

        }


    }
    #endregion






    /// <summary>
    /// Ends a skill: loads its cooldown, clears the executing skill and releases the Attacking lock
    /// so Update can pick the next skill.
    /// </summary>
    public void StartCooldown(EnemySkill skill, float Cooldown)
    {
        skill.SetCooldown(Cooldown);

        currentExecutedSkill = null;

        move.enemyState.Value = EnemyState.Idle;

    }


    private IEnumerator AttackDuration(EnemySkill skill)
    {

        // Wait for the skill duration to finish
        yield return new WaitForSeconds(skill.skillDuration);

        // Transition back to the idle state
        move.enemyState.Value = EnemyState.Idle;
        StartCooldown(skill, skill.Cooldown);



    }


    /// <summary>
    /// Publishes the cast name, duration and elapsed time on the enemy, then adds Time.deltaTime to
    /// the elapsed time each frame; an inductionDuration of 2 seconds lasts about 120 frames at 60
    /// fps.
    /// </summary>
    private IEnumerator StartInduction(EnemySkill skill)
    {

        move.enemyState.Value = EnemyState.Attacking;

        enemy.InductionElapsedTime.Value = 0f;

        enemy.InductionSkillName.Value = skill.SkillName;

        enemy.InductionTime.Value = skill.inductionDuration;


        enemy.attackState.Value = AttackStates.Inducting;


        enemy.inductionInterruptable.Value = skill.isInterruptable;
        while (enemy.InductionElapsedTime.Value < enemy.InductionTime.Value)
        {

            // Check if the induction has been stopped
            if (enemy.attackState.Value != AttackStates.Inducting)
            {
                // Any change away from Inducting ends the loop and zeroes this skill's priority,
                // and InductionCompleted then skips the skill.
                skill.ResetPriority();
                break;
            }

            // Update the time
            enemy.InductionElapsedTime.Value += Time.deltaTime;

            yield return null;  // Wait for the next frame



        }


        InductionCompleted(skill);
    }

    public void InductionCompleted(EnemySkill skill)
    {

        if (enemy.attackState.Value != AttackStates.Inducting)
        {
            return;
        }

        enemy.attackState.Value = AttackStates.None;
        enemy.InductionElapsedTime.Value = 0f;


        // Apply the skill after the induction
        UseSkill(skill);
    }



    /// <summary>
    /// The static event fires for every character, so this handler first checks that the
    /// interrupted character is this enemy and that it is inducting and interruptible. The
    /// interrupted skill then gets 70% of its normal cooldown: a Cooldown of 10 becomes 7.
    /// </summary>
    public void Interrupted(CharacterStatsBaseClass characterStatsBaseClass)
    {
        if (characterStatsBaseClass != GetComponent<CharacterStatsBaseClass>() || characterStatsBaseClass.attackState.Value != AttackStates.Inducting || !characterStatsBaseClass.inductionInterruptable.Value)
        {
            return;
        }

        characterStatsBaseClass.BreakInduction(characterStatsBaseClass);

        StartCooldown(currentExecutedSkill, currentExecutedSkill.Cooldown * 0.7f);//Penalty for Interrupting

        move.enemyState.Value = EnemyState.Idle;
    }
}
