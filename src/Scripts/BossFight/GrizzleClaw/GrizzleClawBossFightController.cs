/*
 * Runs the server-side boss AI for a three-phase fight, choosing the phase from the boss's health
 * percentage. Each frame, Update runs the handler for the current zone and then counts the shared
 * cooldowns down toward zero. Within a phase most attacks sit in an if/else-if chain, so at most
 * one of them starts per frame, and the isAnimating and isJumping flags hold back further attacks
 * while an animation or jump plays. The nested GrizzleClawSkills class triggers animations, adds
 * effects by numeric id and deals damage, while GrizzleClawFightManager owns beehive spawning and
 * its timers. HoneyPuddle and timed coroutines flip flags here that re-enable the shield or unlock
 * jumps and bee spawns.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class GrizzleClawBossFightController : NetworkBehaviour
{
    public Enemy enemy;
    GrizzleClawSkills grizzleClawSkills;

    [Header("References")]
    private EnemyCombat enemyCombat;
    private EnemyMovement enemyMovement;
    private InstanceManager grizzlyCave;
    private GrizzleClawFightManager grizzleClawFightManager;
    /// <summary>
    /// True while WaitForAnimation is running; every attack and most shield branches require it to
    /// be false.
    /// </summary>
    private bool isAnimating = false;
    /// <summary>
    /// Public so that GrizzleClawSkills.Jump and its coroutine can set and clear it; it stays true
    /// from the jump start until the landing damage is applied.
    /// </summary>
    public bool isJumping = false;
    /// <summary>
    /// Layers searched by the frontal hit's box overlap.
    /// </summary>
    public LayerMask enemyLayers;

    [Header("Strong Melee Attack")]
    private float strongMeleeCooldown = 8f;
    /// <summary>
    /// The remaining* fields start at zero, so each attack is available as soon as its other
    /// conditions hold.
    /// </summary>
    private float remainingStrongMeleeCooldown;
    /// <summary>
    /// Each duration serves both as the action-lock time and as a term added to its cooldown.
    /// </summary>
    private float strongMeleeDuration = 1.633f;

    [Header("Weak Melee Attack")]
    private float weakMeleeCooldown = 2f;
    private float remainingWeakMeleeCooldown;
    private float weakMeleeDuration = 1.633f;

    [Header("Shield")]
    private float shieldDuration = 2.1f;

    [Header("Bees Lockout/Carry")]
    private float BeesLockoutCarryCooldown = 5f;
    private float remainingBeesLockoutCarryCooldown;
    private float BeesLockoutCarryDuration = 1.333f;

    [Header("Jump")]
    private float JumpCooldown = 25f;
    private float remainingJumpCooldown;
    private float JumpDuration = 4.5f;

    [Header("Enrage")]
    private bool enrageBuffApplied = false;

    [Header("Grizzle Shield")]
    private bool isGrizzleShieldActive;

    [Header("Puddle")]
    private bool isInPuddle;

    [Header("Frontal Hit")]
    public GameObject attackRange;
    private float frontalHitCD = 10f;
    private float remainingFrontalHitCD;
    private float frontalDuration = 1.133f;

    [Header("GrizzleShield2")]
    private bool isGrizzleShieldPhase2Active = false;

    [Header("Phase_3")]
    private bool beesCleared = false;
    /// <summary>
    /// These three flags are set by timed coroutines (30 s, 15 s, 15 s) and gate phase-three bee
    /// spawns and the jumps.
    /// </summary>
    private bool firstBeesUsablePhase3 = false;
    private bool firstJumpUsablePhase1 = false;
    private bool firstJumpUsablePhase3 = false;

    public ShowIntroTextGrizzly introTextGrizzly;

    // references
    EffectEventManager effectEventManager;

    void Start()
    {
        effectEventManager = FindObjectOfType<EffectEventManager>();
        enemy = GetComponent<Enemy>();
        enemyCombat = GetComponent<EnemyCombat>();
        enemyMovement = GetComponentInParent<EnemyMovement>();
        grizzleClawFightManager = FindObjectOfType<GrizzleClawFightManager>();
        // Reaches the instance's InstanceManager through the parent Instance; its groupSize and
        // difficultyLevel decide whether the lockout and jump are allowed.
        grizzlyCave = GetComponentInParent<Instance>().GetComponentInChildren<InstanceManager>();

        // Registers with the fight manager; Update repeats this every frame.
        grizzleClawFightManager.fightController = this;
        // Created after the lookups above, because its constructor reads components and
        // attackRange from this controller.
        grizzleClawSkills = new GrizzleClawSkills(this);
        enrageBuffApplied = false;
    }

    /// <summary>
    /// Maps the health percent to a phase: above 70 is the first zone, above 30 the second, and
    /// everything else the third. For example, exactly 70 percent falls into the middle zone and
    /// exactly 30 percent into the last.
    /// </summary>
    public HealthZone GetHealthZone()
    {
        float healthPercentage = (enemy.currentHealth.Value / enemy.maxHealth.Value) * 100f;

        if (healthPercentage > 70)
        {
            return HealthZone.HealthZone100_70;
        }
        else if (healthPercentage > 30)
        {
            return HealthZone.HealthZone69_30;
        }
        else
        {
            return HealthZone.HealthZone29_0;
        }
    }

    private void Update()
    {
        // Boss logic runs only on the server.
        if (!IsServer)
        {
            return;
        }

        // Re-registered every frame so the fight manager keeps pointing at this controller.
        grizzleClawFightManager.fightController = this;

        if (enemyMovement.GetTarget() != null)
        {
            HandleBossFight();
        }

        // Resets the whole fight when nobody holds aggro while the boss is still flagged as in
        // combat.
        if (enemy.AggroComponent.aggroPoints.Count == 0 && enemy.inCombat.Value == true)
        {
            grizzleClawFightManager.ResetBossFight();
        }

        // Cooldowns tick after the phase logic, so a cooldown set this frame is already reduced by
        // this frame's delta.
        UpdateCooldowns();
    }

    /// <summary>
    /// Decrements all five attack cooldowns by the frame time and clamps them at zero, so the
    /// "&lt;= 0" checks stay true once an attack is ready.
    /// </summary>
    private void UpdateCooldowns()
    {
        remainingStrongMeleeCooldown -= Time.deltaTime;
        remainingWeakMeleeCooldown -= Time.deltaTime;
        remainingFrontalHitCD -= Time.deltaTime;
        remainingBeesLockoutCarryCooldown -= Time.deltaTime;
        remainingJumpCooldown -= Time.deltaTime;

        remainingStrongMeleeCooldown = Mathf.Max(remainingStrongMeleeCooldown, 0);
        remainingWeakMeleeCooldown = Mathf.Max(remainingWeakMeleeCooldown, 0);
        remainingFrontalHitCD = Mathf.Max(remainingFrontalHitCD, 0);
        remainingBeesLockoutCarryCooldown = Mathf.Max(remainingBeesLockoutCarryCooldown, 0);
        remainingJumpCooldown = Mathf.Max(remainingJumpCooldown, 0);
    }

    /// <summary>
    /// Holds isAnimating true for WaitingTime seconds, blocking the actions that are gated on it.
    /// </summary>
    private IEnumerator WaitForAnimation(float WaitingTime)
    {
        isAnimating = true;
        yield return new WaitForSeconds(WaitingTime);
        isAnimating = false;
    }
    
    /// <summary>
    /// Started each time phase three spawns tree beehives; 30 seconds later it allows phase-three
    /// beehive spawns.
    /// </summary>
    private IEnumerator ActivateBees()
    {
        yield return new WaitForSeconds(30);
        firstBeesUsablePhase3 = true;
    }

    /// <summary>
    /// Started each time phase one spawns a beehive; it unlocks the phase-one jump after 15
    /// seconds.
    /// </summary>
    private IEnumerator ActivateJump1()
    {
        yield return new WaitForSeconds(15);
        firstJumpUsablePhase1 = true;
    }

    /// <summary>
    /// Started with each phase-three tree spawn; it unlocks the phase-three jump after 15 seconds.
    /// </summary>
    private IEnumerator ActivateJump3()
    {
        yield return new WaitForSeconds(15);
        firstJumpUsablePhase3 = true;
    }

    /// <summary>
    /// Runs exactly one phase handler per call, chosen from the current health zone.
    /// </summary>
    private void HandleBossFight()
    {
        if (!IsServer)
        { 
            return; 
        }

        HealthZone healthZone = GetHealthZone();

        switch (healthZone)
        {
            case HealthZone.HealthZone100_70:
                HandlePhase100_70();
                break;

            case HealthZone.HealthZone69_30:
                HandlePhase69_30();
                break;

            case HealthZone.HealthZone29_0:
                HandlePhase29_0();
                break;
        }
        
    }

    /// <summary>
    /// Called by HoneyPuddle on enter, on exit and when the puddle expires.
    /// </summary>
    public void SetInPuddleBool(bool trueOrFalse)
    {
        isInPuddle = trueOrFalse;
    }
    /// <summary>
    /// HoneyPuddle passes false after removing the shield effect, so phase one can cast the shield
    /// again.
    /// </summary>
    public void SetGrizzleShieldBool(bool trueOrFalse)
    {
        isGrizzleShieldActive = trueOrFalse;
    }

    #region Phase Handle
    /// <summary>
    /// Phase one's priority order, with one chained action per frame: enrage once, then shield, bee
    /// lockout, jump, strong melee and weak melee. Beehive spawning is checked separately after the
    /// chain.
    /// </summary>
    private void HandlePhase100_70()
    {
        // Enrage 
        if (!enrageBuffApplied && !enemy.isDead.Value) 
        {
            // Effect id 201023 with the boss as both target and source; the frame that adds it
            // starts no other chained action.
            effectEventManager.AddEffectOnCharacterStatsBaseClass(enemy, enemy, 201023);
            enrageBuffApplied = true;
        }

        // Shield
        else if (!isGrizzleShieldActive && !isInPuddle && !isAnimating && !isJumping && !enemy.isDead.Value)
        {
            // The shield is skipped while the boss stands in a honey puddle, since isInPuddle is
            // checked above.
            grizzleClawSkills.AddGrizzleShield();
            StartCoroutine(WaitForAnimation(shieldDuration));
            isGrizzleShieldActive = true;
        }
      
        // Bees Lockout/Carry
        else if (remainingBeesLockoutCarryCooldown <= 0 && !isAnimating && InPlayerRange() && grizzlyCave.groupSize >= GroupSize.Duo && !isJumping && !enemy.isDead.Value)
        {
            grizzleClawSkills.UseBeeHiveLockout();
            // Example: 5 + 1.333 gives 6.333 seconds until the next lockout, while the action lock
            // below lasts 1.633 seconds.
            remainingBeesLockoutCarryCooldown = BeesLockoutCarryCooldown + BeesLockoutCarryDuration;
            StartCoroutine(WaitForAnimation(1.633f));
        }

        // Jump
        else if ((remainingJumpCooldown <= 0 && !isAnimating && InPlayerRange() && grizzlyCave.groupSize >= 0 && grizzlyCave.difficultyLevel >= GroupContentDifficultyLevel.Tier2 && firstJumpUsablePhase1 == true && !enemy.isDead.Value) || (remainingJumpCooldown <= 0 && !isAnimating && InPlayerRange() && grizzlyCave.groupSize >= GroupSize.Duo && firstJumpUsablePhase1 == true && !enemy.isDead.Value))
        {
            // The jump opens when either a group size of at least zero meets Tier2 or higher
            // difficulty, or the group is Duo or larger. Both cases need the 15-second unlock from
            // a beehive spawn. No WaitForAnimation is started; isJumping blocks the shield and the
            // other attacks instead.
            grizzleClawSkills.Jump();
            // 25 + 4.5 gives 29.5 seconds until the next jump.
            remainingJumpCooldown = JumpCooldown + JumpDuration;
        }

        // StrongMelee
        else if (remainingStrongMeleeCooldown <= 0 && !isAnimating && InPlayerRange() && !isJumping && !enemy.isDead.Value)
        {
            grizzleClawSkills.UseStrongMeleeAttack();
            // Example: 8 + 1.633 gives 9.633 seconds until the next strong melee, and the first
            // 1.633 of those also lock out other actions.
            remainingStrongMeleeCooldown = strongMeleeCooldown + strongMeleeDuration;
            StartCoroutine(WaitForAnimation(strongMeleeDuration));
        }

        // WeakMelee
        else if (remainingWeakMeleeCooldown <= 0 && !isAnimating && InPlayerRange() && !isJumping && !enemy.isDead.Value)
        {
            grizzleClawSkills.UseWeakMeleeAttack();
            // Example: 2 + 1.633 gives 3.633 seconds until the next weak melee.
            remainingWeakMeleeCooldown = weakMeleeCooldown + weakMeleeDuration;
            StartCoroutine(WaitForAnimation(weakMeleeDuration));
        }


        // Checked outside the chain, so a beehive can spawn in the same frame as an attack; each
        // spawn also starts another jump-unlock timer.
        if (grizzleClawFightManager.remainingSpawnBeeHiveCooldown <= 0 && !enemy.isDead.Value)
        {
            grizzleClawFightManager.SpawnBeeHive();
            grizzleClawFightManager.remainingSpawnBeeHiveCooldown = grizzleClawFightManager.spawnBeeHiveCooldown;
            grizzleClawFightManager.BeehivesActivePhase1 = true;
            StartCoroutine(ActivateJump1());
        }
    }
    /// <summary>
    /// Phase two first removes phase-one state (the shield effect and the phase-one beehives). It
    /// then keeps tree beehives on their cooldown, casts the weaker shield once, and picks one of
    /// frontal, strong melee or weak melee.
    /// </summary>
    private void HandlePhase69_30()
    {
        if (isGrizzleShieldActive)
        {
            enemyMovement.GetComponentInChildren<GrizzleShield>().RemoveEffect();
            isGrizzleShieldActive = false;
        }

        if (grizzleClawFightManager.BeehivesActivePhase1)
        {
            grizzleClawFightManager.DestroySpawnedBeeHives();
            grizzleClawFightManager.BeehivesActivePhase1 = false;
        }
        if (grizzleClawFightManager.remainingBeeHiveSpawnCD <= 0)
        {
            grizzleClawFightManager.SpawnBeeHivesOnTrees();
            grizzleClawFightManager.remainingBeeHiveSpawnCD = grizzleClawFightManager.BeeHiveSpawnCD;
            grizzleClawFightManager.BeehivesTreesActivePhase2 = true;
        }

        // Sits outside the attack chain and starts no animation lock, so an attack can still begin
        // in the same frame.
        if (!isGrizzleShieldPhase2Active && !isAnimating)
        {
            grizzleClawSkills.AddWeakerShield();
            isGrizzleShieldPhase2Active = true;
        }

        // Frontal Hit
        if (remainingFrontalHitCD <= 0 && !isAnimating && InPlayerRange() && !isJumping && !enemy.isDead.Value)
        {
            grizzleClawSkills.UseFrontal();
            // Example: 10 + 1.133 gives 11.133 seconds until the next frontal.
            remainingFrontalHitCD = frontalHitCD + frontalDuration;
            StartCoroutine(WaitForAnimation(frontalDuration));
        }

        // StrongMelee
        else if (remainingStrongMeleeCooldown <= 0 && !isAnimating && InPlayerRange() && !isJumping && !enemy.isDead.Value)
        {
            grizzleClawSkills.UseStrongMeleeAttack();
            remainingStrongMeleeCooldown = strongMeleeCooldown + strongMeleeDuration;
            StartCoroutine(WaitForAnimation(strongMeleeDuration));
        }

        // WeakMelee
        else if (remainingWeakMeleeCooldown <= 0 && !isAnimating && InPlayerRange() && !isJumping && !enemy.isDead.Value)
        {
            grizzleClawSkills.UseWeakMeleeAttack();
            remainingWeakMeleeCooldown = weakMeleeCooldown + weakMeleeDuration;
            StartCoroutine(WaitForAnimation(weakMeleeDuration));
        }
    }
    /// <summary>
    /// Phase three removes the weaker shield and one bee effect, then replaces the tree beehives
    /// once. After that it reuses the shield, lockout, frontal, jump and melee, with bee and jump
    /// timers that restart here.
    /// </summary>
    private void HandlePhase29_0()
    {
        if (isGrizzleShieldPhase2Active) 
        {
            enemyMovement.GetComponentInChildren<WeakerGrizzleShield>().RemoveEffect();
            isGrizzleShieldPhase2Active = false;
        }
        // The checks run in order, and beesCleared stops them after the first bee effect found, so
        // at most one is removed in this phase.
        if (enemyMovement.GetComponentInChildren<BeesGrizzleClawStacks>() && beesCleared == false)
        {
            enemyMovement.GetComponentInChildren<BeesGrizzleClawStacks>().RemoveEffect();
            beesCleared = true;
        }
        if (enemyMovement.GetComponentInChildren<BeesTier2>() && beesCleared == false)
        {
            enemyMovement.GetComponentInChildren<BeesTier2>().RemoveEffect();
            beesCleared = true;
        }
        if (enemyMovement.GetComponentInChildren<BeesTier3>() && beesCleared == false)
        {
            enemyMovement.GetComponentInChildren<BeesTier3>().RemoveEffect();
            beesCleared = true;
        }
        if (enemyMovement.GetComponentInChildren<BeesTier4>() && beesCleared == false)
        {
            enemyMovement.GetComponentInChildren<BeesTier4>().RemoveEffect();
            beesCleared = true;
        }
        if (enemyMovement.GetComponentInChildren<BeesTier5>() && beesCleared == false)
        {
            enemyMovement.GetComponentInChildren<BeesTier5>().RemoveEffect();
            beesCleared = true;
        }
        if (grizzleClawFightManager.BeehivesTreesActivePhase2)
        {
            grizzleClawFightManager.DestroySpawnedBeeHives();
            // Zeroing the cooldown makes the block below respawn tree hives in this same frame and
            // start the phase-three timers.
            grizzleClawFightManager.remainingBeeHiveSpawnCD = 0f;
            grizzleClawFightManager.BeehivesTreesActivePhase2 = false;
        }
        if (grizzleClawFightManager.remainingBeeHiveSpawnCD <= 0 && !enemy.isDead.Value)
        {
            grizzleClawFightManager.SpawnBeeHivesOnTrees();
            grizzleClawFightManager.remainingBeeHiveSpawnCD = grizzleClawFightManager.BeeHiveSpawnCD;
            // Bee spawns open 30 seconds, and the jump 15 seconds, after each tree spawn.
            StartCoroutine(ActivateBees());
            StartCoroutine(ActivateJump3());
        }
        // Uses the same spawn cooldown as phase one, but only once firstBeesUsablePhase3 is set.
        if (grizzleClawFightManager.remainingSpawnBeeHiveCooldown <= 0 && firstBeesUsablePhase3 == true && !enemy.isDead.Value)
        {
            grizzleClawFightManager.SpawnBeeHive();
            grizzleClawFightManager.remainingSpawnBeeHiveCooldown = grizzleClawFightManager.spawnBeeHiveCooldown;
        }
        // Phase two cleared isGrizzleShieldActive, so the full shield is added again on entering
        // this phase; unlike phase one, this ignores the puddle and animation state.
        if (!isGrizzleShieldActive && !enemy.isDead.Value)
        {
            grizzleClawSkills.AddGrizzleShield();
            StartCoroutine(WaitForAnimation(shieldDuration));
            isGrizzleShieldActive = true;
        }

        // Bees Lockout/Carry
        else if (remainingBeesLockoutCarryCooldown <= 0 && !isAnimating && InPlayerRange() && grizzlyCave.groupSize >= GroupSize.Duo && !isJumping && !enemy.isDead.Value)
        {
            grizzleClawSkills.UseBeeHiveLockout();
            remainingBeesLockoutCarryCooldown = BeesLockoutCarryCooldown + BeesLockoutCarryDuration;
            StartCoroutine(WaitForAnimation(1.633f));
        }

        // Frontal Hit
        else if (remainingFrontalHitCD <= 0 && !isAnimating && InPlayerRange() && !isJumping && !enemy.isDead.Value)
        {
            grizzleClawSkills.UseFrontal();
            remainingFrontalHitCD = frontalHitCD + frontalDuration;
            StartCoroutine(WaitForAnimation(frontalDuration));
        }

        // Bees Lockout/Carry
        else if (remainingBeesLockoutCarryCooldown <= 0 && !isAnimating && InPlayerRange() && grizzlyCave.groupSize >= GroupSize.Duo && !isJumping && !enemy.isDead.Value)
        {
            grizzleClawSkills.UseBeeHiveLockout();
            remainingBeesLockoutCarryCooldown = BeesLockoutCarryCooldown + BeesLockoutCarryDuration;
            StartCoroutine(WaitForAnimation(1.633f));
        }

        // Jump
        else if ((remainingJumpCooldown <= 0 && !isAnimating && InPlayerRange() && grizzlyCave.groupSize >= 0 && grizzlyCave.difficultyLevel >= GroupContentDifficultyLevel.Tier2 && firstJumpUsablePhase3 == true && !enemy.isDead.Value) || (remainingJumpCooldown <= 0 && !isAnimating && InPlayerRange() && grizzlyCave.groupSize >= GroupSize.Duo && firstJumpUsablePhase3 == true && !enemy.isDead.Value))
        {
            // Same two-way group and difficulty gate as phase one, but unlocked by
            // firstJumpUsablePhase3.
            grizzleClawSkills.Jump();
            remainingJumpCooldown = JumpCooldown + JumpDuration;
        }

        // StrongMelee
        else if (remainingStrongMeleeCooldown <= 0 && !isAnimating && InPlayerRange() && !isJumping && !enemy.isDead.Value)
        {
            grizzleClawSkills.UseStrongMeleeAttack();
            remainingStrongMeleeCooldown = strongMeleeCooldown + strongMeleeDuration;
            StartCoroutine(WaitForAnimation(strongMeleeDuration));
        }

        // WeakMelee
        else if (remainingWeakMeleeCooldown <= 0 && !isAnimating && InPlayerRange() && !isJumping && !enemy.isDead.Value)
        {
            grizzleClawSkills.UseWeakMeleeAttack();
            remainingWeakMeleeCooldown = weakMeleeCooldown + weakMeleeDuration;
            StartCoroutine(WaitForAnimation(weakMeleeDuration));
        }
    }
    /// <summary>
    /// Measures from this object to the CharacterMovement under the combat target. More than 8
    /// units is out of range, while exactly 8 counts as in range. It expects enemyCombat to have a
    /// target.
    /// </summary>
    public bool InPlayerRange()
    {
        if (Vector3.Distance(GetComponent<Transform>().position, enemyCombat.GetTarget().GetComponentInChildren<CharacterMovement>().transform.position) > 8)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The order matches the thresholds in GetHealthZone.
    /// </summary>
    public enum HealthZone
    {
        HealthZone100_70,
        HealthZone69_30,
        HealthZone29_0
    }

    /// <summary>
    /// Carries out the boss's abilities for the controller. It is not a component, so its timed
    /// steps run as coroutines on the controller.
    /// </summary>
    private class GrizzleClawSkills
    {
        private Animator animator;
        private Enemy enemy;
        private EnemyCombat enemyCombat;
        private GameObject attackRange;
        private GetJumpBoxGrizzly jumpBox;
        private GrizzleClawBossFightController controller;
        EffectEventManager effectEventManager;
        EnemyMovement enemyMovement;
        /// <summary>
        /// Per-call lists that let UseFrontal damage each character once even when several of its
        /// colliders fall in the box; they are emptied after each frontal.
        /// </summary>
        private List<PlayerStats> hitPlayers = new List<PlayerStats>();
        private List<NPC> hitNPCs = new List<NPC>();

        public GrizzleClawSkills(GrizzleClawBossFightController controller)
        {
            this.controller = controller;
            effectEventManager = FindObjectOfType<EffectEventManager>();
            // The Animator is found under the EnemyAnimatorBoolSetter higher up the hierarchy, not
            // on this object.
            animator = controller.GetComponentInParent<EnemyAnimatorBoolSetter>().GetComponentInChildren<Animator>();
            enemy = controller.GetComponent<Enemy>();
            enemyCombat = controller.GetComponent<EnemyCombat>();
            attackRange = controller.attackRange;
            jumpBox = controller.GetComponentInChildren<GetJumpBoxGrizzly>();
            enemyMovement = controller.GetComponentInParent<EnemyMovement>();
        }

        public void AddGrizzleShield()
        {
            animator.SetTrigger("Buff");
            // Effect id 201022 with the boss as both target and source.
            effectEventManager.AddEffectOnCharacterStatsBaseClass(enemy, enemy, 201022);
        }

        public void AddWeakerShield()
        {
            animator.SetTrigger("Buff");
            effectEventManager.AddEffectOnCharacterStatsBaseClass(enemy, enemy, 201024);
        }

        public void UseStrongMeleeAttack()
        {
            var target = enemyCombat.GetTarget();

            if (target != null)
            {
                PlayerStats playerStats = target.GetComponentInParent<PlayerStats>();

                if (playerStats != null)
                {
                    animator.SetTrigger("Strong Melee");
                    // Damage scales with the target's max HP and the boss's outgoingDamage
                    // percent, truncated to int. Example: 1000 max HP at 100 outgoing damage gives
                    // 1000 × 0.045 × 1 × 1.05 = 47.25, so 47.
                    playerStats.TakeDamage((int)(playerStats.GetMaxHP() * 0.045f * (enemy.outgoingDamage.Value / 100f) * 1.05f), playerStats);
                }
            }
        }

        public void UseWeakMeleeAttack()
        {
            var target = enemyCombat.GetTarget();

            if (target != null)
            {
                PlayerStats playerStats = target.GetComponentInParent<PlayerStats>();

                if (playerStats != null)
                {
                    animator.SetTrigger("Weak Melee");
                    // Same formula with 0.05 and 0.6: 1000 max HP at 100 outgoing damage gives 30.
                    playerStats.TakeDamage((int)(playerStats.GetMaxHP() * 0.05f * (enemy.outgoingDamage.Value / 100f) * 0.6f), playerStats);
                }
            }
        }

        public void UseFrontal()
        {
            // Unity's OverlapBox takes half extents, so the box spans 20 times the attackRange's
            // local scale on each axis, and trigger colliders are included.
            Collider[] hitEntities = Physics.OverlapBox(
            attackRange.transform.position, // Position of the collider
            attackRange.transform.localScale*10, // Size of the collider
            attackRange.transform.rotation, // Rotation of the collider
            controller.enemyLayers, QueryTriggerInteraction.Collide);

            foreach (var entity in hitEntities)
            {
                if (entity.GetComponentInParent<PlayerStats>())
                {
                    PlayerStats player = entity.GetComponentInParent<PlayerStats>();
                    
                    if (!hitPlayers.Contains(player))
                    {
                        hitPlayers.Add(player);
                        // The trigger fires for each newly hit player, so nothing animates when
                        // the box catches no player.
                        animator.SetTrigger("Strong Melee");
                        // 0.08 × 1.15: 1000 max HP at 100 outgoing damage gives 92.
                        player.TakeDamage((int)(player.GetMaxHP() * 0.08f * (enemy.outgoingDamage.Value / 100f) * 1.15f), player);
                    }
                }
                else if (entity.GetComponentInParent<NPC>())
                {
                        NPC npc = entity.GetComponentInParent<NPC>();

                    if (!hitNPCs.Contains(npc))
                    {
                        hitNPCs.Add(npc);
                        // NPCs of type PickUpItem count as hit but take no damage; all other NPCs
                        // take a flat 1.
                        if (npc.npcType != NPCType.PickUpItem)
                        {
                            npc.TakeDamage(1f);
                        }
                    }
                }
            }
            // Cleared so the next frontal can hit the same targets again.
            hitPlayers.Clear();
            hitNPCs.Clear();
        }

        public void UseBeeHiveLockout()
        {
            var target = enemyCombat.GetTarget();

            if (target != null)
            {
                PlayerStats playerStats = target.GetComponentInParent<PlayerStats>();

                if (playerStats != null)
                {
                    // An existing lockout is refreshed through RefreshRemainingDuration(0) instead
                    // of adding a second effect 201011.
                    if (playerStats.GetComponentInChildren<BeesLockout>())
                    {
                        playerStats.GetComponentInChildren<BeesLockout>().RefreshRemainingDuration(0);
                    }
                    else
                        effectEventManager.AddEffectOnCharacterStatsBaseClass(enemyCombat.GetTarget().GetComponentInParent<CharacterStatsBaseClass>(), enemy, 201011);

                    animator.SetTrigger("Weak Melee");
                    // 0.02 × 0.8: 1000 max HP at 100 outgoing damage gives 16.
                    playerStats.TakeDamage((int)(playerStats.GetMaxHP() * 0.02f * (enemy.outgoingDamage.Value / 100f) * 0.8f), playerStats);
                }
            }
        }

        public void Jump()
        {
            // Roots the boss and sets isJumping, so the phase logic holds back other attacks until
            // Jumping ends.
            enemyMovement.isRooted = true;
            controller.isJumping = true;
            animator.SetTrigger("Jump");
            // Runs on the controller, because this class cannot start coroutines by itself.
            controller.StartCoroutine(Jumping());
        }

        private IEnumerator Jumping()
        {
            // Clearing after 3.5 seconds discards entries collected earlier, so only entries
            // recorded in the final 0.4 seconds are processed.
            yield return new WaitForSeconds(3.5f);
            jumpBox.ClearList();
            yield return new WaitForSeconds(0.4f);

            foreach (var player in jumpBox.playersInJump)
            {
                if (player.GetComponentInChildren<BeesLockout>())
                {
                    player.GetComponentInChildren<BeesLockout>().RefreshRemainingDuration(0);
                }
                else
                    effectEventManager.AddEffectOnCharacterStatsBaseClass(player.GetComponentInParent<CharacterStatsBaseClass>(), enemy, 201011);

                PlayerStats playerStats = player.GetComponent<PlayerStats>();
                // 0.2 × 0.6: 1000 max HP at 100 outgoing damage gives 120.
                playerStats.TakeDamage((int)(playerStats.GetMaxHP() * 0.2f * (enemy.outgoingDamage.Value / 100f) * 0.6f), playerStats);
            }
            jumpBox.ClearList();
            // Reached about 3.9 seconds after the jump starts; the 4.5-second JumpDuration only
            // feeds the cooldown.
            controller.isJumping = false;
            enemyMovement.isRooted = false;
        }
    }
    #endregion
}
