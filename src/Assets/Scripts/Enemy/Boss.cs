/*
 * Scales an enemy into a boss fight sized by difficulty tier and group size, and can respawn the
 * encounter. On the server, OnBossSpawn runs its steps in a fixed order. The tier switch assigns
 * base multipliers and the group-size switch multiplies them. A coroutine then waits for the enemy
 * to spawn before writing the multipliers into its health buff and damage values, and the loot
 * table matching both settings is handed to the enemy. The private multiplier fields carry the
 * values between these steps. Reset respawns the mob spawns in the same Instance that produce this
 * boss.
 */
using System.Collections;
using Unity.Netcode;
using UnityEngine;

public class Boss : NetworkBehaviour
{
    private Enemy enemy; // This is the enemy script for Enemy the boss is connected to

    public GroupContentDifficultyLevel BossDifficulty;

    public GroupSize CurrentGroupSize;

    #region Boss Fight Stuff

    public void Start()
    {
        // OnBossSpawn sets this reference again through SetEnemyScript, so the spawn steps do not
        // depend on Start having run first.
        enemy = GetComponent<Enemy>();
    }

    #endregion

    public void Reset()
    {
        // Only the server respawns mobs.
        if (!IsServer) return;

        // Scans every MobSpawn below the enclosing Instance and respawns the ones whose prefab's
        // Enemy has the same TargetName as this boss, so spawns are matched by name rather than by
        // object.
        foreach (MobSpawn mobSpawn in GetComponentInParent<Instance>().GetComponentsInChildren<MobSpawn>())
        {
            if (mobSpawn.mobToSpawn.GetComponentInChildren<Enemy>().statsSO.TargetName == enemy.statsSO.TargetName)
            {
                mobSpawn.Respawn();
            }
            else
            {
                continue;
            }
        }
    }

    // Boss Stat Adjust

    #region Variables

    private float hpMultiplier = 1f;
    /// <summary>
    /// These start at 1, so if BossDifficulty and CurrentGroupSize match no case, the boss keeps
    /// its base values.
    /// </summary>
    private float outgoingDamageMultiplier = 1f;
    private float incomingDamageMultiplier = 1f;
    private float damageMultiplier = 1f;
    /// <summary>
    /// StatAdjust uses this one buff ID for every health change it makes, so ApplyBuff decides how
    /// those calls combine.
    /// </summary>
    private readonly string buffIDHealth = "HealthMultiplierBoss";

    /// <summary>
    /// Extra health scaling applied before the tier and group multiplier; Normal adds nothing.
    /// </summary>
    public enum Multiplier
    {
        Half,
        ThreeQuarter,
        Normal,
    }

    public Multiplier statMultiplier = Multiplier.Normal;

    #endregion

    public void OnBossSpawn()
    {
        // The whole setup runs on the server only.
        if (!IsServer) return;

        SetEnemyScript(GetComponent<Enemy>());
        // Must run before CalculateGroupSizeMultipliers. The tier switch assigns the multipliers
        // while the group switch multiplies them, so the reverse order would discard the group
        // scaling.
        CalculateDifficultyMultiplier();
        CalculateGroupSizeMultipliers();
        // Runs as a coroutine because the values are written only once the enemy has spawned, so
        // SetLootTable below runs before the stats are applied.
        StartCoroutine(StatAdjust());
        SetLootTable();
    }

    public void SetEnemyScript(Enemy enemyInstance)
    {
        enemy = enemyInstance;
    }

    public void CalculateDifficultyMultiplier()
    {
        // Assigns rather than multiplies, so calling it again restarts from the tier values. Tier1
        // is neutral; higher tiers raise health and damage and lower incoming damage.
        switch (BossDifficulty)
        {
            case GroupContentDifficultyLevel.Tier1:
                hpMultiplier = 1f;
                outgoingDamageMultiplier = 1f;
                incomingDamageMultiplier = 1f;
                damageMultiplier = 1f;
                break;
            case GroupContentDifficultyLevel.Tier2:
                hpMultiplier = 2f;
                outgoingDamageMultiplier = 1.3f;
                incomingDamageMultiplier = 0.9f;
                damageMultiplier = 1.3f;
                break;
            case GroupContentDifficultyLevel.Tier3:
                hpMultiplier = 3f;
                outgoingDamageMultiplier = 1.5f;
                incomingDamageMultiplier = 0.8f;
                damageMultiplier = 1.6f;
                break;
        }
    }

    // This method calculates the group size multipliers based on the current group size
    public void CalculateGroupSizeMultipliers()
    {
        // Multiplies the tier values. Example: Tier2 with Duo gives health 2 × 6 = 12, outgoing
        // 1.3 × 1.2 = 1.56, incoming 0.9 × 0.95 = 0.855 and general damage 1.3 × 1.3 = 1.69.
        switch (CurrentGroupSize)
        {
            case GroupSize.Solo:
                hpMultiplier *= 3f;
                outgoingDamageMultiplier *= 1f; // Keine signifikante Änderung im Ausgangsschaden
                incomingDamageMultiplier *= 1f; // Keine signifikante Änderung im eingehenden Schaden
                damageMultiplier *= 1f; // Keine signifikante Änderung im allgemeinen Schaden
                break;
            case GroupSize.Duo:
                hpMultiplier *= 6f;
                outgoingDamageMultiplier *= 1.2f;
                incomingDamageMultiplier *= 0.95f;
                damageMultiplier *= 1.3f;
                break;
            case GroupSize.Trio:
                hpMultiplier *= 12f;
                outgoingDamageMultiplier *= 1.5f;
                incomingDamageMultiplier *= 0.9f;
                damageMultiplier *= 1.6f;
                break;
            case GroupSize.SmallGroup:
                hpMultiplier *= 24f;
                outgoingDamageMultiplier *= 1.8f;
                incomingDamageMultiplier *= 0.8f;
                damageMultiplier *= 1.9f;
                break;
            case GroupSize.LargeGroup:
                hpMultiplier *= 40f;
                outgoingDamageMultiplier *= 2.0f;
                incomingDamageMultiplier *= 0.7f;
                damageMultiplier *= 2.1f;
                break;
        }
    }

    // Diese Methode passt die Werte des Bosses basierend auf den berechneten Multiplikatoren an
    public IEnumerator StatAdjust()
    {
        // Waits until the enemy is network-spawned, because its networked values are written next.
        yield return new WaitUntil(() => enemy.IsSpawned);

        // The Half or ThreeQuarter buff is applied first, and then the combined health multiplier
        // under the same buff ID.
        switch (statMultiplier)
        {
            case Multiplier.Half:
                enemy.ApplyBuff(Stat.StatType.Health, 0.5f, buffIDHealth);
                break;
            case Multiplier.ThreeQuarter:
                enemy.ApplyBuff(Stat.StatType.Health, 0.75f, buffIDHealth);
                break;
            case Multiplier.Normal:
                break;
            default:
                break;
        }

        enemy.ApplyBuff(Stat.StatType.Health, hpMultiplier, buffIDHealth); // maxHealth is recomputed each frame from the level and the health buffs
        // damage is scaled by both the outgoing and the general multiplier; with Tier2 and Duo
        // that is 1.56 × 1.69 ≈ 2.64 times the base.
        enemy.damage.Value *= outgoingDamageMultiplier;
        enemy.incomingDamageBase.Value *= incomingDamageMultiplier;
        enemy.outgoingDamageBase.Value *= outgoingDamageMultiplier;
        enemy.damage.Value *= damageMultiplier;
        // Recomputes stats from the new buffs before refilling health, so currentHealth is set to
        // the scaled maximum and the boss starts at full health.
        enemy.UpdateStatValues();
        enemy.currentHealth.Value = enemy.maxHealth.Value;
    }

    #region Loot Table Stuff

    public BossLootTable lootTable;
    public void SetLootTable()
    {
        // Stays null when either setting matches no case, and that null is then written to the
        // enemy.
        LootTable selectedLootTable = null;

        switch (CurrentGroupSize)
        {
            case GroupSize.Solo:

                switch(BossDifficulty)
                {
                    case GroupContentDifficultyLevel.Tier1:
                        selectedLootTable = lootTable.SoloTier1;
                        break;
                    case GroupContentDifficultyLevel.Tier2:
                        selectedLootTable = lootTable.SoloTier2;
                        break;
                    case GroupContentDifficultyLevel.Tier3:
                        selectedLootTable = lootTable.SoloTier3;
                        break;
                }

                break;
            case GroupSize.Duo:
                switch (BossDifficulty)
                {
                    case GroupContentDifficultyLevel.Tier1:
                        selectedLootTable = lootTable.DuoTier1;
                        break;
                    case GroupContentDifficultyLevel.Tier2:
                        selectedLootTable = lootTable.DuoTier2;
                        break;
                    case GroupContentDifficultyLevel.Tier3:
                        selectedLootTable = lootTable.DuoTier3;
                        break;
                }
                break;
            case GroupSize.Trio:
                switch (BossDifficulty)
                {
                    case GroupContentDifficultyLevel.Tier1:
                        selectedLootTable = lootTable.TrioTier1;
                        break;
                    case GroupContentDifficultyLevel.Tier2:
                        selectedLootTable = lootTable.TrioTier2;
                        break;
                    case GroupContentDifficultyLevel.Tier3:
                        selectedLootTable = lootTable.TrioTier3;
                        break;
                }
                break;
            case GroupSize.SmallGroup:
                switch (BossDifficulty)
                {
                    case GroupContentDifficultyLevel.Tier1:
                        selectedLootTable = lootTable.SmallGroupTier1;
                        break;
                    case GroupContentDifficultyLevel.Tier2:
                        selectedLootTable = lootTable.SmallGroupTier2;
                        break;
                    case GroupContentDifficultyLevel.Tier3:
                        selectedLootTable = lootTable.SmallGroupTier3;
                        break;
                }
                break;
            case GroupSize.LargeGroup:
                switch (BossDifficulty)
                {
                    case GroupContentDifficultyLevel.Tier1:
                        selectedLootTable = lootTable.LargeGroupTier1;
                        break;
                    case GroupContentDifficultyLevel.Tier2:
                        selectedLootTable = lootTable.LargeGroupTier2;
                        break;
                    case GroupContentDifficultyLevel.Tier3:
                        selectedLootTable = lootTable.LargeGroupTier3;
                        break;
                }
                break;
        }

        // Enemy.Died drops loot only when it also has a lootComponent, which OnNetworkSpawn builds
        // from whatever lootTable was set at that time; this assignment does not create one.
        enemy.lootTable = selectedLootTable;
    }

    #endregion
}
