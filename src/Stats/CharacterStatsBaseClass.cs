/*
 * Holds a networked character's combat stats and runs its server-side combat loop: damage,
 * healing, buffs, casts ("inductions"), combat tracking and death. Each server frame, Update
 * refreshes the level and then recomputes every derived stat from its base, flat increase and
 * level-scaled rating, times the product of matching buff multipliers. TakeDamage and
 * RestoreHealth change current health. CheckIfDead then opens a three-frame window in which a heal
 * can still cancel the death. Other components write the Increase and Rating fields through the
 * Add methods. Those writes appear once UpdateStatValues next runs.
 */
using Unity.Netcode;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using System.Linq;
using Unity.Collections;

/// <summary>
/// Unity adds the two required components automatically when this one is attached in the editor, so
/// sibling code can count on them being present.
/// </summary>
[System.Serializable]
[RequireComponent(typeof(CharacterEffectManager))]
[RequireComponent(typeof(CharacterReferenceScript))]
public abstract class CharacterStatsBaseClass : NetworkBehaviour
{
    public int GetLevel() { return level.Value; }
    public void SetLevel(int level) { this.level.Value = level; }
    /// <summary>
    /// Every NetworkVariable here is readable by all peers but writable only by the server, so the
    /// setters below must run on the server.
    /// </summary>
    NetworkVariable<int> level = new NetworkVariable<int>(1, readPerm: NetworkVariableReadPermission.Everyone, writePerm: NetworkVariableWritePermission.Server);
    protected NetworkVariable<CharacterType> characterType= new NetworkVariable<CharacterType>(CharacterType.NPC, readPerm: NetworkVariableReadPermission.Everyone, writePerm: NetworkVariableWritePermission.Server);
    public CharacterType CharacterType => characterType.Value;

    /// <summary>
    /// Most stats come in a group of Base, Increase, Rating and a derived value. UpdateStatValues
    /// overwrites the derived value each server frame, so calling a Set method on a derived stat
    /// lasts only until the next Update.
    /// </summary>
    [Header("Player Health")]
    public NetworkVariable<float> currentHealth = new NetworkVariable<float>(100f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> maxHealth = new NetworkVariable<float>(100f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> healthIncrease = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    [Header("Critical Hit Stats")]
    public NetworkVariable<float> critChance = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> critChanceIncrease = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> critChanceBase = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> critRating = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    /// <summary>
    /// Recomputed each frame as at least 1; with the base of 1.5 and no increase it stays at 1.5.
    /// </summary>
    public NetworkVariable<float> critMulti = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> critMultiIncrease = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> critMultiBase = new NetworkVariable<float>(1.5f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    [Header("Damage Stats")]
    public NetworkVariable<float> incomingDamage = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> incomingDamageBase = new NetworkVariable<float>(100f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> incomingDamageIncrease = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> incomingDamageRating = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    public NetworkVariable<float> outgoingDamage = new NetworkVariable<float>(100f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> outgoingDamageIncrease = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> outgoingDamageBase = new NetworkVariable<float>(100f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> outgoingDamageRating = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> damage = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    [Header("Healing Stats")]
    public NetworkVariable<float> heal = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> healIncrease = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    /// <summary>
    /// UpdateStatValues does not read this field.
    /// </summary>
    public NetworkVariable<float> healMultiplier = new NetworkVariable<float>(1, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    /// <summary>
    /// Same percentage scale as incomingDamageBase, applied to heals received in RestoreHealth.
    /// </summary>
    public NetworkVariable<float> incomingHealingBase = new NetworkVariable<float>(100f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> incomingHealingIncrease = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> incomingHealing = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> incomingHealingRating = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    [Header("Attack Duration")]
    public NetworkVariable<float> attackDuration = new NetworkVariable<float>(1f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> attackDurationBase = new NetworkVariable<float>(1f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> attackDurationIncrease = new NetworkVariable<float>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    /// <summary>
    /// When set, its playback speed follows the computed attack duration, within a clamp.
    /// </summary>
    protected Animator animator;

    [Header("Temporary Health")]
    public NetworkVariable<float> temporaryHealth = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    public NetworkVariable<float> temporaryHealthDuration = new NetworkVariable<float>(30, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    public NetworkVariable<float> timeSinceLastTemporaryHealth = new NetworkVariable<float>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    [Header("Combat State")]
    public NetworkVariable<CombatStates> combatState = new NetworkVariable<CombatStates>(CombatStates.None, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    [Header("Attack State")]
    public NetworkVariable<AttackStates> attackState = new NetworkVariable<AttackStates>(AttackStates.None, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    [Header("Induction Stats")]
    public NetworkVariable<FixedString128Bytes> InductionSkillName = new NetworkVariable<FixedString128Bytes>("", NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> InductionElapsedTime = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> InductionTime = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<bool> inductionInterruptable = new NetworkVariable<bool>(false, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<bool> inCombat = new NetworkVariable<bool>(false, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    [Header("Combat Variables")]
    public NetworkVariable<float> TotalDamageGotten = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> incomingDps = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> fightDuration = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    [Header("Timer")]
    public NetworkVariable<float> timeSinceLastDamage = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> timeBetweenHeals = new NetworkVariable<float>(1f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> timeSinceLastHeal = new NetworkVariable<float>(0f, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    [Header("Aggro and Loot Extensions")]
    protected LootComponent lootComponent;
    protected AggroComponent aggroExtension;

    [Header("AggroModifier")]
    public NetworkVariable<float> aggroModifier = new NetworkVariable<float>(1, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    /// <summary>
    /// Any entry here puts the character in combat; CheckAggroList rebuilds inCombat from this list
    /// every server frame.
    /// </summary>
    public List<CharacterStatsBaseClass> characterStatsBaseClassesInAggroList = new();
    public float GetCurrentHp() { return currentHealth.Value; }
    public float GetMaxHP() { return maxHealth.Value; }
    /// <summary>
    /// The cast to int truncates toward zero, so 12.9 is stored as 12, whereas SetHealth stores the
    /// value as given.
    /// </summary>
    public void SetCurrentHp(float amount) { currentHealth.Value = (int)amount; }
    public void SetHealth(float amount) { currentHealth.Value = amount; }
    public void AddHealthIncrease(float amount) { healthIncrease.Value += amount; }
    public void AddMaxHealth(float amount) { maxHealth.Value += amount; }

    //CritChance
    public float GetCritChance() { return critChance.Value; }
    public float GetCritMulti() { return critMulti.Value; }

    public void SetCritChance(float amount) { critChance.Value = amount; }
    public void SetCritMulti(float amount) { critMulti.Value = amount; }

    public void AddCritChanceIncrease(float amount) { critChanceIncrease.Value += amount; }
    public void AddCritMultiIncrease(float amount) { critMultiIncrease.Value += amount; }

    public void AddCritRating(float amount) { critRating.Value += amount; }

    //Damage
    public float GetIncomingDamage() { return incomingDamage.Value; }
    public float GetOutgoingDamage() { return outgoingDamage.Value; }
    public float GetDamage() { return damage.Value; }

    public void SetOutgoingDamage(float amount) { outgoingDamage.Value = amount; }
    public void SetIncDmg(float amount) { incomingDamage.Value = amount; }

    public void AddIncomingDamageIncrease(float amount) { incomingDamageIncrease.Value += amount; }
    public void AddOutgoingDamageIncrease(float amount) { outgoingDamageIncrease.Value += amount; }
    public void AddDamage(float amount) { damage.Value += amount; }

    public void AddIncomingDamageRating(float amount) { incomingDamageRating.Value += amount; }
    public void AddOutgoingDamageRating(float amount) { outgoingDamageRating.Value += amount; }

    //Healing
    public float GetHeal() { return heal.Value; }

    public float GetIncomingHealing() { return incomingHealing.Value; }

    public void SetIncomingHealing(float amount) { incomingHealing.Value = amount; }
    public void SetHeal(float amount) { heal.Value = amount; }

    public void AddHealIncrease(float amount) { healIncrease.Value += amount; }
    public void AddHealMultiplier(float amount) { healMultiplier.Value += amount; }

    public void AddIncomingHealingIncrease(float amount) { incomingHealingIncrease.Value += amount; }

    public void AddIncomingHealingRating(float amount) { incomingHealingRating.Value += amount; }

    //AttackDuration
    public float GetAttackDuration() { return attackDuration.Value; }

    public void SetAttackDuration(float amount) { attackDuration.Value = amount; }

    public void AddAttackDuration(float amount) { attackDurationIncrease.Value += amount; }

    public void AddTimeSinceLastTemporaryHealth(float amount) { timeSinceLastTemporaryHealth.Value += amount; }

    //CombatState

    public bool GetInCombat() { return inCombat.Value; }
    public void AddAggroModifier(float mod) { aggroModifier.Value += mod; }
    [HideInInspector]
    public AggroComponent AggroComponent { get { return aggroExtension; } }

    //Timer
    public void SetTimeSinceLastHeal (float amount) { timeSinceLastHeal.Value = amount; }
    public void AddTimeSinceLastHeal(float amount) { timeSinceLastHeal.Value += amount; }

    public void SetTimeSinceLastDamage(float amount) { timeSinceLastDamage.Value = amount; }
    public void AddTimeSinceLastDamage(float amount) { timeSinceLastDamage.Value += amount; }

    //Status
    public bool GetIsDeadBool() { return isDead.Value; }
    public void SetDeadBool(bool value) { isDead.Value = value; }
    public bool GetInvincableBool() { return invincable.Value; }

    public Coroutine inductionCoroutine;
    public event InductionCompleted inductionCompleted;
    public event TookDamage tookDamage;
    /// <summary>
    /// Keys are anchor levels, and values are the rating that equals one percentage point at that
    /// level. GetRatingForPercent interpolates linearly between neighbouring anchors.
    /// </summary>
    protected static readonly Dictionary<int, float> ratingPerLevel = new Dictionary<int, float>
    {
        { 0, 1.0f },
        { 1, 30.0f },
        { 10, 50.0f },
        { 50, 200.0f },
        { 100, 400.0f }
    };

    /// <summary>
    /// Base max health at anchor levels, interpolated linearly in UpdateStatValues. A level must
    /// lie in [0, 200), because both a lower and a higher key are required.
    /// </summary>
    protected static readonly Dictionary<int, int> healthPerLevelZone = new Dictionary<int, int>
    {
        { 0, 1  },
        { 1,  30 },
        { 10,  400 },
        { 20,  600 },
        { 30,  1200 },
        { 50,  2500 },
        { 100, 5000 },
        { 200,15000 }
    };
    
    public NetworkVariable<int> baseClassID = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public int BaseClassID
    {
        get { return baseClassID.Value; }
        set { baseClassID.Value = value; }
    }

    /// <summary>
    /// Scales a raw hit by the incoming-damage percentage and rounds to the nearest whole number.
    /// For example, 41 at 105 gives 43.05, which becomes 43. The result is both returned and
    /// written to the out parameter.
    /// </summary>
    public float CalcDamage(float damage, out float Damage)
    {
        return Damage = Mathf.RoundToInt(damage * (incomingDamage.Value / 100));
    }

    /// <summary>
    /// Multiplies together all active buffs of the given type, so buffs of 1.2 and 0.5 give 0.6.
    /// With no matching buff the result is 1, which leaves the stat unchanged.
    /// </summary>
    public float GetBuffMultiplier(Stat.StatType statType)
    {
        float multiplier = 1f;

        foreach (BuffMultiplier buffMultiplier in activeBuffMultipliers.Where(b => b.Type == statType))
        {
            multiplier *= buffMultiplier.Multiplier;
        }
        return multiplier;
    }

    public void UpdateStatValues()
    {
        // Each buff product is computed once here and reused for the stat it scales. Health reads
        // its own product separately near the end.
        Dictionary<Stat.StatType, float> multiplierDictionary = new()
        {
            { Stat.StatType.IncomingDamage, GetBuffMultiplier(Stat.StatType.IncomingDamage) },
            { Stat.StatType.OutgoingDamage, GetBuffMultiplier(Stat.StatType.OutgoingDamage) },
            { Stat.StatType.CritChance,    GetBuffMultiplier(Stat.StatType.CritChance)    },
            { Stat.StatType.AttackDuration,GetBuffMultiplier(Stat.StatType.AttackDuration)},
            { Stat.StatType.Heal,          GetBuffMultiplier(Stat.StatType.Heal)          },
            { Stat.StatType.IncomingHealing,GetBuffMultiplier(Stat.StatType.IncomingHealing)}
        };

        //Incoming Damage
        float calculatedIncomingDamage = Mathf.Round(incomingDamageBase.Value +
                                                      incomingDamageIncrease.Value +
                                                      ConvertRatingToPercent(incomingDamageRating.Value, GetLevel())) * multiplierDictionary[Stat.StatType.IncomingDamage];
        // The sum is rounded before the buff product is applied, so the stored value can still be
        // fractional. For example, 100 + 10 + rating 389 at level 5 (10%) gives 120, and a 0.8
        // buff turns that into 96.
        SetIncDmg(Mathf.Max(0f, calculatedIncomingDamage));


        //Outging Damage
        float calculatedOutgoingDamage = Mathf.Round(outgoingDamageBase.Value +
                                                      outgoingDamageIncrease.Value +
                                                      ConvertRatingToPercent(outgoingDamageRating.Value, GetLevel())) * multiplierDictionary[Stat.StatType.OutgoingDamage];

        SetOutgoingDamage(Mathf.Max(0f, calculatedOutgoingDamage));


        //Crit Chance
        float calculatedCritChance = (critChanceBase.Value +
                                      critChanceIncrease.Value +
                                      ConvertRatingToPercent(critRating.Value, GetLevel()) / 100) * multiplierDictionary[Stat.StatType.CritChance];

        // Only the rating term is divided by 100, so the base and the increase must already be
        // fractions. For example, 0.05 + 0.02 + 10%/100 gives 0.17 before buffs, and the clamp
        // keeps the result in [0, 1].
        SetCritChance(Mathf.Clamp(calculatedCritChance, 0f, 1f));


        //Crit Multiplier
        SetCritMulti(Mathf.Max(1, critMultiBase.Value + critMultiIncrease.Value));

        //Heal
        SetHeal(Mathf.Max(0f, healIncrease.Value * multiplierDictionary[Stat.StatType.Heal]));


        //Attack Duration
        float calculatedAttackDuration = (attackDurationBase.Value + attackDurationIncrease.Value) * multiplierDictionary[Stat.StatType.AttackDuration];

        // Unlike the other stats, attack duration has no lower bound here, so a negative increase
        // can push it to zero or below.
        SetAttackDuration(calculatedAttackDuration);

        if (animator != null)
        {
            // Only the animator speed is clamped. A duration of 2.5 plays at 1.8 and one of 0.3
            // plays at 0.6, while the stored attackDuration keeps the unclamped value.
            animator.speed = Mathf.Clamp(calculatedAttackDuration, 0.6f, 1.8f);
        }

        //Incoming Healing
        var calculatedIncomingHealing = Mathf.Round(incomingHealingBase.Value +
                                               incomingHealingIncrease.Value +
                                              ConvertRatingToPercent(incomingHealingRating.Value, GetLevel())) * multiplierDictionary[Stat.StatType.IncomingHealing];
        SetIncomingHealing(Mathf.Max(0f, calculatedIncomingHealing));

        temporaryHealth.Value = Mathf.Round(temporaryHealth.Value);

        //Max Health Reset Overflow
        int playerLevel = GetLevel();

        // Both Where calls must find a key. For example, level 5 gives a lower key of 1 and an
        // upper key of 10. A level of 200 or more leaves the upper query empty, and a negative
        // level leaves the lower one empty; Min or Max on an empty sequence throws
        // InvalidOperationException.
        int lowerBound = healthPerLevelZone.Keys.Where(lvl => lvl <= playerLevel).Max();

        int upperBound = healthPerLevelZone.Keys.Where(lvl => lvl > playerLevel).Min();

        int lowerHealth = healthPerLevelZone[lowerBound];
        int upperHealth = healthPerLevelZone[upperBound];

        float zoneProgress = (float)(playerLevel - lowerBound) / (float)(upperBound - lowerBound);
        // At level 5, progress is 4/9 ≈ 0.444, and Lerp(30, 400) ≈ 194.4, which rounds to 194.
        int zoneBaseHealth = Mathf.RoundToInt(Mathf.Lerp(lowerHealth, upperHealth, zoneProgress));

        // Flat health increases are added before the Health buff product is applied.
        maxHealth.Value = Mathf.RoundToInt((zoneBaseHealth + healthIncrease.Value) * GetBuffMultiplier(Stat.StatType.Health));
        currentHealth.Value = Mathf.Ceil(currentHealth.Value);

        // The clamp runs after max health is recomputed, so a smaller max, for example after a
        // buff is removed, pulls current health down in the same frame.
        currentHealth.Value = Mathf.Clamp(currentHealth.Value, 0f, maxHealth.Value);
    }

    /// <summary>
    /// Returns how much rating buys one percentage point at the given level. Levels outside [0,
    /// 100] are clamped first, and exact anchor levels return their table value directly.
    /// </summary>
    public static float GetRatingForPercent(float currentLevel)
    {
        currentLevel = Mathf.Clamp(currentLevel, ratingPerLevel.Keys.Min(), ratingPerLevel.Keys.Max());

        if (ratingPerLevel.ContainsKey((int)currentLevel))
        {
            return ratingPerLevel[(int)currentLevel];
        }

        int lowerBound = 0;
        int upperBound = 0;

        // Walks the keys in insertion order: each key below the level moves the lower anchor up,
        // and the first key above it becomes the upper anchor. At level 5 these are 1 and 10, so
        // the result is Lerp(30, 50, 4/9) ≈ 38.9.
        foreach (int level in ratingPerLevel.Keys)
        {
            if (level < currentLevel)
            {
                lowerBound = level;
            }
            else if (level > currentLevel)
            {
                upperBound = level;
                break;
            }
        }

        float progress = (currentLevel - lowerBound) / (upperBound - lowerBound);

        return Mathf.Lerp(ratingPerLevel[lowerBound], ratingPerLevel[upperBound], progress);
    }

    /// <summary>
    /// For example, rating 389 at level 5 divided by 38.9 gives 10, meaning ten percentage points.
    /// </summary>
    public static float ConvertRatingToPercent(float ratingAmount, float currentLevel)
    {
        float ratingForPercent = GetRatingForPercent(currentLevel);
        return ratingAmount / ratingForPercent;
    }

    public override void OnNetworkDespawn()
    {
        base.OnNetworkDespawn();
        // Disabling the component stops Update from running on this peer after despawn, and it
        // also triggers OnDisable's unsubscriptions.
        enabled = false;
    }

    /// <summary>
    /// Buffs stack rather than replace one another: several entries of the same type are multiplied
    /// together in GetBuffMultiplier.
    /// </summary>
    public void ApplyBuff(Stat.StatType statType , float multiplier, string id)
    {
        activeBuffMultipliers.Add(new BuffMultiplier(statType ,multiplier, id));
    }

    public List<BuffMultiplier> activeBuffMultipliers = new List<BuffMultiplier>();

    public void RemoveBuff(string id)
    {
        // When nothing matches, FirstOrDefault yields the type's default value, and the comparison
        // skips removal. With duplicate IDs, each call removes only the first match.
        var buffToRemove = activeBuffMultipliers.FirstOrDefault(b => b.ID == id);
        if (!buffToRemove.Equals(default(BuffMultiplier)))
        {
            activeBuffMultipliers.Remove(buffToRemove);
        }
    }

    public void UpdateDPS()
    {
        // Outside combat, all three fight counters reset, so the next fight starts its average
        // from zero.
        if (!inCombat.Value)
        {
            incomingDps.Value = 0;
            fightDuration.Value = 0;
            TotalDamageGotten.Value = 0;
            return;
        }

        fightDuration.Value += Time.deltaTime;
        // Average damage per second over the fight, rounded to one decimal: 300 damage over 12 s
        // gives 25.0. fightDuration has just grown by the frame time, so the divisor is positive.
        incomingDps.Value = (float)Math.Round(TotalDamageGotten.Value / fightDuration.Value, 1);
    } 
    public virtual void TakeDamage(float damage, CharacterStatsBaseClass source)
    {
        // Set by CheckForDeath, so a dead character ignores further hits until RestoreHealth
        // clears the flag.
        if (invincable.Value)
        {
            return;
        }

        if (temporaryHealth.Value > 0f)
        {
            HandleTemporaryHealthDamage(damage);
        }
        else
        {
            ApplyDirectDamage(damage);
        }

        // The fight total uses CalcDamage's nearest rounding, while the health loss above rounds
        // up. At 41 × 1.05, health drops by 44 but the total grows by 43.
        CalcDamage(damage, out float Damage);
        TotalDamageGotten.Value += Damage;

        // Invoke the TookDamage event
        tookDamage(this, source, Damage);
    }
    public void UpdateFightStatus()
    {
        // Resets the damage timer, so it measures the time since the most recent hit.
        timeSinceLastDamage.Value = 0;
    }

    private void HandleTemporaryHealthDamage(float damage)
    {
        // Strictly greater is required, so a hit that exactly empties the shield takes the
        // overflow branch with zero leftover.
        if (temporaryHealth.Value > damage * (incomingDamage.Value / 100))
        {
            temporaryHealth.Value -= Mathf.Ceil(damage * (incomingDamage.Value / 100));
        }
        else
        {
            // The shield is truncated to an int and the remainder rounded up. With a shield of 20
            // and a scaled hit of 50, health loses 30 and the shield becomes 0.
            int leftoverDamage = (int)Mathf.Ceil(damage * (incomingDamage.Value / 100) - (int)temporaryHealth.Value);
            temporaryHealth.Value = 0;
            currentHealth.Value -= leftoverDamage;
        }

        UpdateFightStatus();
    }

    private void ApplyDirectDamage(float damage)
    {
        // The hit is scaled by the incoming-damage percentage and rounded up, so even a tiny hit
        // removes at least 1 health.
        currentHealth.Value -= (int)Mathf.Ceil(damage * (incomingDamage.Value / 100));
        UpdateFightStatus();
    }

    [ServerRpc]
    public void GrantTemporaryHealthServerRpc(float amount)
    {
        temporaryHealth.Value += amount;
        timeSinceLastTemporaryHealth.Value = 0;
    }


    public void StartInduction(string InductionName, float duration)
    {
         // The coroutine handle is kept so that BreakInduction can stop this cast before it
         // completes.
         inductionCoroutine = StartCoroutine(Induction(InductionName, duration));
    }

    private IEnumerator Induction(string InductionName, float duration)
    {
        InductionSkillName.Value = InductionName;
        InductionTime.Value = duration;
        inductionInterruptable.Value = true; // a player's cast: the Swordmaster's breaks on damage

        // inductionCompleted fires only if the wait runs to the end. A stopped coroutine never
        // reaches it.
        yield return new WaitForSeconds(duration);
        
        inductionCompleted(InductionName, this);
    }

    /// <summary>
    /// The static interrupt event reaches every instance, so each one ignores calls that name
    /// another character. A break needs the character to be inducting and the cast to be
    /// interruptible.
    /// </summary>
    public void BreakInduction(CharacterStatsBaseClass characterBaseClass)
    {
        if (characterBaseClass != this)
        {
            return;
        }

        if (characterBaseClass.attackState.Value != AttackStates.Inducting)
        {
            return;
        }

        if (characterBaseClass.inductionInterruptable.Value != true)
        {
            return;
        }
        StopCoroutine(inductionCoroutine);

        // Leaving the Inducting state also stops UpdateInduction from advancing the elapsed time.
        attackState.Value = AttackStates.None;

        characterBaseClass.InductionElapsedTime.Value = 0;
    }

    public void UpdateInduction()
    {
        // Elapsed cast time grows only while inducting. In any other state it is reset to 0, so
        // each cast starts from zero.
        if (attackState.Value == AttackStates.Inducting)
        {
            InductionElapsedTime.Value += Time.deltaTime;
        }
        
        else if (attackState.Value != AttackStates.Inducting)
        {
            if (InductionElapsedTime.Value > 0)
            {
                InductionElapsedTime.Value = 0;
            }
        }
    }

    public virtual void Start()
    {
        // The empty NullRef handler keeps tookDamage from being null when TakeDamage raises it.
        tookDamage += NullRef;
        // OnDisable removes this subscription, which stops the static event from reaching a
        // disabled instance.
        InductionInterruptManager.characterClassInterrupted += BreakInduction;
    }

    private static int nextID = 0;
    /// <summary>
    /// Post-increment on a static counter shared by every subclass, so successive calls return 0,
    /// 1, 2 and so on.
    /// </summary>
    public static int GetNextUniqueID()
    {
        return nextID++;
    }
    public virtual void OnDisable()
    {
        tookDamage -= NullRef;
        InductionInterruptManager.characterClassInterrupted -= BreakInduction;
        // Clears the flag in case a running CheckForDeath was stopped by the disable. Otherwise
        // CheckIfDead would never start a new death check.
        checkingDeath = false;
    }

    public void NullRef(CharacterStatsBaseClass player, CharacterStatsBaseClass source,float damage)
    {
    }

    public virtual void Update()
    {
        // The lookup is repeated each frame until a CharacterMovement is found under the same
        // NetworkObject.
        if (movement == null)
        {
            movement = GetComponentInParent<NetworkObject>().GetComponentInChildren<CharacterMovement>();
        }

        if (IsServer)
        {
            // The order matters: the level must be current before UpdateStatValues interpolates
            // health, and stats must be fresh before DPS and death checks read them.
            UpdateLevel();
            UpdateStatValues();
            UpdateInduction();
            UpdateDPS();
            CheckIfDead();
            CheckAggroList();
        }

        // Runs on every peer, because characterName is a plain field and is not synced.
        SetCharacterName();
    }

    public void CheckAggroList()
    {
        if(characterStatsBaseClassesInAggroList.Count > 0)
        {
            inCombat.Value = true;

            return;
        }

        inCombat.Value = false;
      
    }

    /// <summary>
    /// nearDead fires when health first reaches zero, and died fires only if no heal arrives within
    /// the next three frames.
    /// </summary>
    public Action<CharacterStatsBaseClass> nearDead;
    public Action<CharacterStatsBaseClass> died;
    bool healthRestoredInLastFrames = false;
    bool checkingDeath = false;

    public void Dead()
    {
        healthRestoredInLastFrames = false;
        // checkingDeath prevents CheckIfDead from starting a second check while this one is
        // pending.
        checkingDeath = true;
       if(nearDead != null)
        {
            nearDead(this);
        }

        StartCoroutine(CheckForDeath());
    }
    IEnumerator CheckForDeath()
    {
        // RestoreHealth sets healthRestoredInLastFrames, and a heal within these frames cancels
        // the death entirely.
        int framesToWait = 3; 
        int currentFrame = 0;

        while (currentFrame < framesToWait)
        {
            if (healthRestoredInLastFrames)
            {
                checkingDeath = false;
                yield break;
            }

            currentFrame++;

            yield return null;
        }
              
        healthRestoredInLastFrames = false;
        checkingDeath = false;

        isDead.Value = true;
        // After death the character is also marked invincible, so TakeDamage ignores it until
        // RestoreHealth clears the flag.
        invincable.Value = true;
        Died();
    }
    public virtual void Died()
    {
        if(died != null)
        {
            died(this);
        }
    }

    public void CheckIfDead()
    {
        // All three conditions are needed: a character already dead or already in its grace window
        // must not trigger Dead again.
        if (currentHealth.Value <= 0 && !isDead.Value && !checkingDeath)
        {
            Dead();
        }

        // Any positive health clears the dead flag, including health set through SetHealth on a
        // dead character.
        if (currentHealth.Value > 0)
        {
            isDead.Value = false;
        }
    }

    public virtual void RestoreHealth(float healAmount, CharacterStatsBaseClass source)
    {
        if (isDead.Value == false)
        {
            // The heal is scaled by the incoming-healing percentage and rounded up. For example,
            // 50 at 110 gives 55. Overheal is removed by the clamp in UpdateStatValues on the next
            // frame.
            float Heal = Mathf.Ceil(healAmount * (incomingHealing.Value / 100));

            invincable.Value = false;
            currentHealth.Value += Heal;

            // Adds aggro against the healer on nearby characters that already track the healer.
            CreateHealingAggro(Heal, source);

            healthRestoredInLastFrames = true;
        }
    }
    
    public void CreateHealingAggro(float healAmount, CharacterStatsBaseClass source)
    {
        // Collects characters within 120 units of this character's movement transform. Colliders
        // under the same NetworkObject resolve to one stats component, and the Contains check
        // keeps each one once.
        Collider[] targetsInRange = Physics.OverlapSphere(GetComponentInParent<NetworkObject>().GetComponentInChildren<CharacterMovement>().transform.position, 120f);

        List<CharacterStatsBaseClass> characterScripts = new List<CharacterStatsBaseClass>();

        foreach (Collider targetInRange in targetsInRange)
        {
            if (targetInRange.GetComponentInParent<NetworkObject>(true) != null)
            {
                CharacterStatsBaseClass characterScript = targetInRange.GetComponentInParent<NetworkObject>().GetComponentInChildren<CharacterStatsBaseClass>();

                if (characterScript != null && !characterScripts.Contains(characterScript))
                {
                    characterScripts.Add(characterScript);
                }
            }
        }

        foreach (CharacterStatsBaseClass NewcharacterScript in characterScripts)
        {
            AggroComponent NewTargetAggroExtension = NewcharacterScript.aggroExtension;

            if (NewTargetAggroExtension != null)
            {
                // Only characters that already list the healer gain aggro, so healing alone never
                // adds the healer to a new aggro table.
                if (NewTargetAggroExtension.aggroPoints.ContainsKey(source))
                {
                    // Threat is the heal amount times the healer's aggroModifier, so a heal of 55
                    // with a modifier of 1.5 adds 82.5.
                    float Aggro = healAmount * source.aggroModifier.Value;
                    NewTargetAggroExtension.UpdateAggro(source, Aggro);
                    // The source's own CheckAggroList recomputes inCombat from its aggro list on
                    // its next server update.
                    source.inCombat.Value = true;
                }
            }
        }
    }

    public void SetCharacterName()
    {
        // Any type other than Player or Enemy falls through to the NPC component.
        switch (characterType.Value)
        {
            case CharacterType.Player:
                characterName = GetComponent<Player>().playerName.Value.ToString();
                break;
            case CharacterType.Enemy:
                characterName = GetComponent<Enemy>().statsSO.TargetName;
                break;
            default:
                characterName = GetComponent<NPC>().npcName;
                break;
        }
    }

    public void UpdateLevel()
    {
        // Players take their level from PlayerLevel and enemies from their stats asset. Every
        // other character is fixed at level 1.
        if(characterType.Value == CharacterType.Player)
        {
            level.Value = GetComponent<PlayerLevel>().currentLevel.Value;
            return;
        }    
        else if(characterType.Value == CharacterType.Enemy)
        {
            level.Value = GetComponent<Enemy>().statsSO.EnemyLevel;
            return;
        }
        level.Value = 1;
    }

    public string characterName;
    public CharacterMovement movement;

    [Header("Status Flags")]
    public NetworkVariable<bool> isDead = new NetworkVariable<bool>(false, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<bool> invincable = new NetworkVariable<bool>(false, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

}
