/*
 * Server-side state and rules for one enemy: aggro, damage tracking, leashing back home,
 * difficulty scaling, death and loot. Setup happens in two places. OnNetworkSpawn creates the
 * aggro and loot components once, and the first server Update calls Initialize to scale stats,
 * fill health and subscribe to player login and disconnect events. Each later Update sets the
 * combat flag from the movement target, resets the enemy when its aggro table is empty or it
 * strays too far, and steers it home while resetting. TakeDamage fills the contributor list and
 * aggro points that Died later uses for the death event and loot.
 */
using UnityEngine;
using UnityEngine.AI;
using Unity.Netcode;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

[System.Serializable]
public class Enemy : CharacterStatsBaseClass
{
    [Header("Enemy Info SO")]
    public EnemyStatsSO statsSO;

    [Header("Aggro and Combat States")]
    public Dictionary<CharacterStatsBaseClass, int> doneDamage = new Dictionary<CharacterStatsBaseClass, int>();
    /// <summary>
    /// Each damaging character is added once, in order of first hit. The list is cleared on reset
    /// and passed to the enemy-died event.
    /// </summary>
    private List<CharacterStatsBaseClass> damageContributors = new List<CharacterStatsBaseClass>();

    private CharacterStatsBaseClass lastDamageDealer;

    #region Getters

    public CharacterStatsBaseClass GetLastDamageDealer()
    {
        return lastDamageDealer;
    }

    #endregion

    #region Loot

    [Header("Loottable")]
    public LootTable lootTable;

    #endregion

    #region Movement

    [Header("Movement and Inductions")]

    public EnemyMovement enemyMovement;

    #endregion

    #region Status Flags
    [Header("Status Flags")]

    public bool initialized = false;
    /// <summary>
    /// Home point captured in Initialize; the leash distance and the return trip are both measured
    /// from it.
    /// </summary>
    public Vector3 originalPosition;
    /// <summary>
    /// True from ResetEnemy until the enemy is back within 10 units of home.
    /// </summary>
    public bool isResetting = false;

    #endregion

    public override void OnDestroy()
    {
        // Undoes the subscriptions made in SubscribeToEvents.
        Player.OnLogIn -= OnPlayerLogIn;
        Player.playerDisconnect -= CheckListsForPlayer;
    }

    // An enemy's cast runs in its EnemyCombat, which breaks it on an interrupt and sets the skill's penalty cooldown
    public override void Start()
    {
        base.Start();
        InductionInterruptManager.characterClassInterrupted -= BreakInduction;
    }

    public override void OnNetworkSpawn()
    {
        base.OnNetworkSpawn();

        // A baseClassID of 0 means no ID has been assigned yet, so the aggro component, the loot
        // component and the ID are created only on that first server spawn.
        if (IsServer && baseClassID.Value == 0)
        {
            aggroExtension = new AggroComponent();
            // When the aggro target changes, the movement target follows it.
            aggroExtension.OnAggroTargetChanged += ChangeAggroToOtherBaseClass;
            aggroExtension.ownerClass = this;

            if (lootTable != null)
            {
                // Loot exists only if a table was set before spawn; Died checks for this
                // component.
                lootComponent = new LootComponent(lootTable);
            }

            characterType.Value = CharacterType.Enemy;
            baseClassID.Value = GetNextUniqueID();
        }
    }

    public void Initialize()
    {
        // Set first so later Updates do not run Initialize again.
        initialized = true;
        characterType.Value = CharacterType.Enemy;
        originalPosition = transform.position;

        // Applies the difficulty buffs before the stat recompute below, so maxHealth includes them
        // when health is filled.
        CalculateDifficultyMultiplier();

        enemyMovement = GetComponentInParent<EnemyMovement>();

        animator = GetComponentInParent<EnemyMovement>().GetComponentInChildren<Animator>();

        UpdateLevel();
        UpdateStatValues();

        SubscribeToEvents();

        currentHealth.Value = maxHealth.Value;
    }

    private void SubscribeToEvents()
    {
        Player.OnLogIn += OnPlayerLogIn;
        Player.playerDisconnect += CheckListsForPlayer;
    }

    /// <summary>
    /// If the lookup finds no character, null is passed on and RemoveCharacterStatsBaseClass
    /// returns without changes.
    /// </summary>
    private void CheckListsForPlayer(int playerID)
    {
        // Erhalte das Ziel CharacterStatsBaseClass anhand der BaseClassID
        CharacterStatsBaseClass targetCharacter = Utility.FindCharacterStatsBaseClassByID(playerID);

        // Entferne das Ziel aus allen Listen und Dictionaries
        RemoveCharacterStatsBaseClass(targetCharacter);
    }

    /// <summary>
    /// Removes a character from every record that can point at it, so aggro, loot and the
    /// contributor event no longer include a departed player.
    /// </summary>
    private void RemoveCharacterStatsBaseClass(CharacterStatsBaseClass character)
    {

        if (character == null)
        {
            return; 
        }

        // Überprüfe und entferne das Ziel aus `damageContributors`
        if (damageContributors.Contains(character))
        {
            damageContributors.Remove(character);
        }

        // Überprüfe und entferne das Ziel aus `doneDamage`
        if (doneDamage.ContainsKey(character))
        {
            doneDamage.Remove(character);
        }

        // Überprüfe und entferne das Ziel aus `aggroExtension.aggroPoints`
        aggroExtension?.aggroPoints.Remove(character);

        // Überprüfe und setze `lastDamageDealer` auf null, wenn nötig
        if (lastDamageDealer == character)
        {
            lastDamageDealer = null;
        }

        Debug.Log($"Character {character.BaseClassID} wurde aus allen relevanten Listen und Dictionaries entfernt.");
    }

    public override void Update()
    {
        // All enemy logic below runs on the server only.
        if (!IsServer) return;
        if (!initialized)
        {
            // Initialization waits for the first server Update, which also sets originalPosition
            // for the leash and the return trip.
            Initialize();
        };
        base.Update();

        UpdateCombatState();

        UpdateMovement();
    }

    private void UpdateCombatState()
    {
        UpdateFightState();
    }

    private void UpdateFightState()
    {
        // Having a movement target puts the enemy in combat. Once in combat, an empty aggro table
        // means no one is left to fight, and the enemy resets.
        if (enemyMovement.GetTarget() != null)
        {
            inCombat.Value = true;
        }
        if (inCombat.Value == true && aggroExtension.aggroPoints.Count == 0)
        {
            ResetEnemy();
        }
    }

    private void UpdateMovement()
    {
        UpdateResetting();

        // Leash: being more than 150 units from home starts a reset, unless one is already under
        // way.
        if (Vector3.Distance(transform.position, originalPosition) > 150f && !isResetting)
        {
            ResetEnemy();
        }
    }

    private void UpdateResetting()
    {
        if (isResetting)
        {
            // The destination is reissued every frame while resetting.
            enemyMovement.meshAgent.SetDestination(originalPosition);
            if (Vector3.Distance(originalPosition, transform.position) <= 10f)
            {
                // Removes the 10 extra speed that ReturnToOriginalPosition added, at the moment
                // the reset ends.
                enemyMovement.addSpeed.Value -= 10f;
                isResetting = false;
            }
        }
    }

    public override void TakeDamage(float damage, CharacterStatsBaseClass source)
    {
        base.TakeDamage(damage, source);

        // Kept for GetLastDamageDealer; cleared if that character disconnects.
        lastDamageDealer = source;

        float damageValue;
        // Aggro grows by the value CalcDamage returns, not by the raw damage argument.
        damageValue = CalcDamage(damage, out damageValue);

        HandleDamageContributors(source);

        aggroExtension.UpdateAggro(source, damageValue);

        UpdateFightStatus();
    }

    private void HandleDamageContributors(CharacterStatsBaseClass source)
    {
        if (!damageContributors.Contains(source))
        {
            damageContributors.Add(source);
        }
    }

    public void ResetEnemy()
    {
        // Set first so the leash check does not start another reset during the trip home.
        isResetting = true;

        ResetHealth();
        TurnOffFightMode();
        ClearAggroPoints();
        ClearDamageContributors();
        // Effects are removed several times over about half a second rather than once.
        StartClearingEffects();
        ClearTarget();
        ReturnToOriginalPosition();
    }

    private void ResetHealth()
    {
        currentHealth.Value = maxHealth.Value;
    }

    private void TurnOffFightMode()
    {
        inCombat.Value = false;
    }

    private void ClearAggroPoints()
    {
        aggroExtension.ClearAggroPoints();
    }

    private void ClearDamageContributors()
    {
        damageContributors.Clear();
    }

    private void ClearEffects()
    {
        foreach (EffectScript activeEffect in GetComponentInParent<NetworkObject>().GetComponentsInChildren<EffectScript>())
        {
            activeEffect.RemoveEffect();
        }
    }

    public void StartClearingEffects()
    {
        StartCoroutine(ClearEffectsRepeatedly());
    }

    private IEnumerator ClearEffectsRepeatedly()
    {
        // Five calls 0.1 s apart, so effects that appear during that time are also removed.
        int maxAttempts = 5;
        for (int attempts = 0; attempts < maxAttempts; attempts++)
        {
            ClearEffects();
            yield return new WaitForSeconds(0.1f);
        }
    }

    private void ClearTarget()
    {
        enemyMovement.SetTarget(null);
    }

    private void ReturnToOriginalPosition()
    {
        // Adds 10 to the speed bonus for the trip home; UpdateResetting takes it back on arrival.
        enemyMovement.addSpeed.Value += 10f;
        enemyMovement.meshAgent.SetDestination(originalPosition);
    }

    private void ChangeAggroToOtherBaseClass(CharacterStatsBaseClass source)
    {

        // Finds the CharacterMovement that belongs with the source: under the source's parent when
        // it has one, otherwise under its NetworkObject. Inactive objects are included.
        if (source.transform.parent != null)
        {
            enemyMovement.SetTarget(source.transform.parent.GetComponentInChildren<CharacterMovement>(true).gameObject);
        }
        else
        {
            enemyMovement.SetTarget(source.GetComponentInParent<NetworkObject>().GetComponentInChildren<CharacterMovement>(true).gameObject);
        }
    }

    public override void Died()
    {
        base.Died();

        // Despawns and destroys each effect's NetworkObject before the enemy itself is removed.
        foreach (EffectScript activeEffect in GetComponentInParent<NetworkObject>().GetComponentsInChildren<EffectScript>())
        {
            var effectNetworkObject = activeEffect.GetComponent<NetworkObject>();
            effectNetworkObject.Despawn(true);
            Destroy(effectNetworkObject.gameObject);
        }

        GameEventsManager.Instance.EnemyDied(damageContributors, statsSO);

        if (lootTable != null && lootComponent != null)
        {
            // Loot goes to every character still in the aggro table, which can differ from the
            // contributor list.
            lootComponent.GenerateLoot(aggroExtension.aggroPoints.Keys.ToList());
        }

        GetComponentInParent<NetworkObject>().Despawn(true);
        Destroy(GetComponentInParent<NetworkObject>().gameObject);
    }

    // Adjust Stats with Difficulty

    #region Variables

    private readonly string buffIDDamage = "OutgoingDamageIncreaseBaseEnemy";
    private readonly string buffIDIncDamage = "IncomingDamageIncreaseBaseEnemy";
    private readonly string buffIDHealth = "HealthIncreaseBaseEnemy";

    #endregion

    private void CalculateDifficultyMultiplier()
    {
        // Old difficulty buffs are removed first, so calling this again replaces them instead of
        // stacking. Normal adds no buffs. Example: Legendary gives 5 × health, 2 × outgoing damage
        // and 0.5 × incoming damage.
        RemoveBuff(buffIDDamage);
        RemoveBuff(buffIDHealth);
        RemoveBuff(buffIDIncDamage);

        switch (statsSO.Difficulty)
        {
            case EnemyDifficultyLevel.Easy:
                ApplyBuff(Stat.StatType.Health, 0.8f, buffIDHealth);
                ApplyBuff(Stat.StatType.OutgoingDamage, 0.8f, buffIDDamage);
                ApplyBuff(Stat.StatType.IncomingDamage, 1.1f, buffIDIncDamage);
                break;
            case EnemyDifficultyLevel.Normal:
                break;

            case EnemyDifficultyLevel.Hard:
                ApplyBuff(Stat.StatType.Health, 2f, buffIDHealth);
                ApplyBuff(Stat.StatType.OutgoingDamage, 1.8f, buffIDDamage);
                ApplyBuff(Stat.StatType.IncomingDamage, 0.7f, buffIDIncDamage);
                break;

            case EnemyDifficultyLevel.Legendary:
                ApplyBuff(Stat.StatType.Health, 5f, buffIDHealth);
                ApplyBuff(Stat.StatType.OutgoingDamage, 2f, buffIDDamage);
                ApplyBuff(Stat.StatType.IncomingDamage, 0.5f, buffIDIncDamage);
                break;
        }
    }

    public void OnPlayerLogIn(Player player)
    {

        // Hides the child named exactly SelectionIndicator whenever any player logs in.
        Transform selectionIndicator = transform.Find("SelectionIndicator");
        if (selectionIndicator != null)
        {
            selectionIndicator.gameObject.SetActive(false);
        }
    }
}
