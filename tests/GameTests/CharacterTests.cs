/*
 * Tests aggro, combat state, loot, interrupts, effects, speed, mob respawning and the bee hive
 * fight manager. They run on a server by calling the game's own entry points directly. Objects
 * come from Make, and frames advance only through EngineLoop.Step, so each test chooses exactly
 * when Update runs. Players are built without spawning or stepping, except in the loot test, which
 * spawns and equips its killer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using GameTests;
using Xunit;
using Object = UnityEngine.Object;

// Threat table, effect list, speed, mob spawner and fight manager, driven through the game's own callers on a server.
public class CharacterTests : OnServer
{
    // An enemy as its prefab holds it, spawned and run for one frame.
    Enemy SpawnEnemy(LootTable lootTable = null)
    {
        GameObject g = Make("Enemy");
        g.AddComponent<NetworkObject>();
        g.AddComponent<NavMeshAgent>();
        g.AddComponent<Animator>();
        g.AddComponent<EnemyMovement>();
        g.AddComponent<EnemyAnimatorBoolSetter>();
        // An empty spawn-effect list gives EnemyCombat nothing to apply when the enemy spawns.
        g.AddComponent<EnemyCombat>().EffectsOnSpawn = new List<EffectData>();
        Enemy enemy = g.AddComponent<Enemy>();
        enemy.statsSO = ScriptableObject.CreateInstance<EnemyStatsSO>();
        enemy.lootTable = lootTable;
        // Spawning happens before the single frame, so the network spawn setup and the first
        // Update both run before the test uses the enemy.
        g.GetComponent<NetworkObject>().Spawn();
        EngineLoop.Step();
        return enemy;
    }

    // A player that only stands there: no frame runs after it is made.
    PlayerStats MakePlayer(int id)
    {
        GameObject g = Make("Player" + id);
        g.AddComponent<NetworkObject>();
        PlayerStats stats = g.AddComponent<PlayerStats>();
        // The id also serves as the character's identity elsewhere: AddEffect copies it into an
        // effect's sourceID.
        stats.BaseClassID = id;
        // The movement lives on a child object. The aggro test expects the enemy to walk toward
        // this child, not toward the stats object.
        Make("Movement", g).AddComponent<PlayerMovement>();
        return stats;
    }

    // As EffectManagerServer.AddEffectOnCharacterStatsBaseClass puts an effect on a character.
    T AddEffect<T>(CharacterStatsBaseClass target, CharacterStatsBaseClass source) where T : EffectScript
    {
        GameObject g = Make(typeof(T).Name);
        g.AddComponent<NetworkObject>();
        T effect = g.AddComponent<T>();
        effect.defaultEffectData = ScriptableObject.CreateInstance<EffectData>();
        g.GetComponent<NetworkObject>().Spawn();
        // The effect is parented under the target's network root before sourceID is set and
        // Initialize runs. GetComponentInParent finds that root whether the target is the root or
        // a child of it.
        Utility.MoveGameobject(g, target.GetComponentInParent<NetworkObject>().gameObject);
        effect.sourceID.Value = source.BaseClassID;
        effect.Initialize();
        return effect;
    }

    /// <summary>
    /// Each prefab built here carries a NetworkObject, because MobSpawn and the fight manager spawn
    /// them over the network. The optional build step adds further components.
    /// </summary>
    static GameObject NetworkPrefab(string name, Action<GameObject> build = null) => EngineLoop.Prefab(() =>
    {
        GameObject g = new GameObject(name);
        g.AddComponent<NetworkObject>();
        build?.Invoke(g);
        return g;
    });

    [Fact]
    public void DamageFromASecondPlayerAboveTheFirstSwitchesTheTarget()
    {
        Enemy enemy = SpawnEnemy();
        PlayerStats first = MakePlayer(1001), second = MakePlayer(1002);
        List<CharacterStatsBaseClass> targets = new List<CharacterStatsBaseClass>();
        enemy.AggroComponent.OnAggroTargetChanged += targets.Add;

        // Trace: first deals 5 and becomes the target. second reaches 3, which is below 5, so
        // nothing changes. second then reaches 8, which is above 5, so the target switches. The
        // recorded list is therefore {first, second}.
        enemy.TakeDamage(5, first);
        enemy.TakeDamage(3, second);
        enemy.TakeDamage(5, second);

        Assert.Equal(new List<CharacterStatsBaseClass> { first, second }, targets);
        Assert.Same(second, enemy.AggroComponent.GetCurrentAggroTarget());
        Assert.Same(second.GetComponentInChildren<PlayerMovement>().gameObject, enemy.enemyMovement.GetTarget());
    }

    [Fact]
    public void ATauntHoldsTheTargetAgainstMoreDamage()
    {
        Enemy enemy = SpawnEnemy();
        PlayerStats taunter = MakePlayer(1001), other = MakePlayer(1002);
        enemy.TakeDamage(2, taunter);
        enemy.TakeDamage(4, other);

        // other leads with 4 against 2 when the taunt goes on. The taunt keeps taunter as target
        // even at 14 against 2, and removing it returns the target to the top damage dealer.
        ForceTaunt taunt = AddEffect<ForceTaunt>(enemy, taunter);
        enemy.TakeDamage(10, other);
        Assert.Same(taunter, enemy.AggroComponent.GetCurrentAggroTarget());

        taunt.DoBeforeDestroy();
        Assert.Same(other, enemy.AggroComponent.GetCurrentAggroTarget());
    }

    [Fact]
    public void APlayerIsInCombatWhileAnEnemyHasAggroOnHim()
    {
        Enemy enemy = SpawnEnemy();
        PlayerStats player = MakePlayer(1001);

        enemy.TakeDamage(5, player);
        // CheckAggroList recomputes the combat flag, so it is called again after the aggro is
        // cleared.
        player.CheckAggroList();
        Assert.True(player.GetInCombat());

        enemy.AggroComponent.ClearAggro(player);
        player.CheckAggroList();
        Assert.False(player.GetInCombat());
    }

    [Fact]
    public void LootLandsInTheKillersInventory()
    {
        InventoryItemData honey = ScriptableObject.CreateInstance<InventoryItemData>();
        honey.ID = 990001;
        honey.MaxStackSize = 10;
        ((ItemDatabaseSO)Resources.Load("ItemDatabase")).invItemData.Add(honey);
        LootTable lootTable = ScriptableObject.CreateInstance<LootTable>();
        lootTable.lootEntries.Add(new LootTable.LootSlot { slotChance = 100, lootItems = { new LootTable.LootSlotItem { itemData = honey, itemLevel = 1, dropChance = 100, minQuantity = 2, maxQuantity = 2 } } });
        // An enemy's death raises onEnemyDead, and a handler that does nothing is attached to it
        // here.
        Make("GameEventsManager").AddComponent<GameEventsManager>().onEnemyDead += delegate { };
        DatabaseManager.dataFolder = Path.Combine(Path.GetTempPath(), "i3-character-tests");
        Make("DatabaseManager").AddComponent<DatabaseManager>();
        Enemy enemy = SpawnEnemy(lootTable);

        PlayerStats killer = MakePlayer(1001);
        killer.GetComponent<NetworkObject>().Spawn();
        // The object is inactive while Player and InventoryHolder are added. Unity delays their
        // Awake until reactivation, so the fields set in between are in place when they wake.
        killer.gameObject.SetActive(false);
        Player player = killer.gameObject.AddComponent<Player>();
        player.characterStatsBaseClass = killer;
        player.playerData = new PlayerData { playerName = "Killer" };
        InventoryHolder inventory = killer.gameObject.AddComponent<InventoryHolder>();
        // inventorySize is private, so it is set by reflection to 20 slots before activation.
        typeof(InventoryHolder).GetField("inventorySize", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(inventory, 20);
        killer.gameObject.SetActive(true);
        // All scripts on the killer are turned off after activation, so none of their Update
        // methods run during the following frames.
        foreach (MonoBehaviour script in killer.GetComponentsInChildren<MonoBehaviour>()) script.enabled = false;

        // Damage equal to max HP kills the enemy. The six frames cover death, the loot drop and
        // the destroy.
        enemy.TakeDamage(enemy.GetMaxHP(), killer);
        for (int frame = 0; frame < 6; frame++) EngineLoop.Step();

        // This uses Unity's overloaded equality, which reports a destroyed object as equal to
        // null.
        Assert.True(enemy == null);
        Item loot = inventory.InventorySystem.InventorySlots[0].itemScript;
        // slotChance and dropChance of 100 make the drop certain, and minQuantity equal to
        // maxQuantity fixes the stack at 2.
        Assert.Equal((990001, 2), (loot.itemID, loot.stackSize));
    }

    [Fact]
    public void DamageBreaksTheSwordmastersInterruptibleCast()
    {
        GameObject effectEvents = Make("EffectEventManager");
        effectEvents.AddComponent<EffectEventManager>();
        effectEvents.AddComponent<InductionInterruptManager>();
        PlayerStats player = MakePlayer(1001);
        PlayerCombatSwordmaster swordmaster = player.gameObject.AddComponent<PlayerCombatSwordmaster>();
        // Every public Skill field gets a new Skill, so StartMethod finds none of them unset.
        foreach (FieldInfo skill in typeof(PlayerCombatSwordmaster).GetFields().Where(f => f.FieldType == typeof(Skill)))
        {
            skill.SetValue(swordmaster, new Skill());
        }
        swordmaster.StartMethod();
        player.attackState.Value = AttackStates.Inducting;
        // The player is put into an interruptible induction of 3 s. A single point of damage must
        // return attackState to None.
        player.inductionInterruptable.Value = true;
        player.StartInduction("Guard of Wrath", 3f);

        player.TakeDamage(1, player);

        Assert.Equal(AttackStates.None, player.attackState.Value);
    }

    [Fact]
    public void AnEffectAddedAndRemovedRaisesEffectsChanged()
    {
        Enemy enemy = SpawnEnemy();
        List<int> effectCounts = new List<int>();
        // EffectsChanged passes the current effect list, so the recorded counts are 1 after the
        // add and 0 after the removal.
        enemy.GetComponent<CharacterEffectManager>().EffectsChanged += effects => effectCounts.Add(effects.Count);

        BeesLockout lockout = AddEffect<BeesLockout>(enemy, enemy);
        lockout.RemoveEffect();

        Assert.Equal(new[] { 1, 0 }, effectCounts);
    }

    [Fact]
    public void ASlowLowersTheSpeedTheEnemyWalksWith()
    {
        Enemy enemy = SpawnEnemy();

        // After one frame the NavMeshAgent's speed must equal baseSpeed minus 3.
        enemy.enemyMovement.AddSpeedServerRpc(-3);
        EngineLoop.Step();

        Assert.Equal(enemy.enemyMovement.baseSpeed.Value - 3, enemy.enemyMovement.meshAgent.speed);
    }

    [Fact]
    public void RespawnReplacesTheMobSpawnedBefore()
    {
        GameObject instance = Make("Instance");
        instance.AddComponent<NetworkObject>();
        instance.AddComponent<Instance>();
        MobSpawn mobSpawn = Make("MobSpawn", instance).AddComponent<MobSpawn>();
        mobSpawn.mobToSpawn = NetworkPrefab("Mob");

        mobSpawn.Respawn();
        // The second Respawn replaces the first mob, so exactly one spawned NetworkObject remains
        // under the instance besides the instance itself.
        mobSpawn.Respawn();
        EngineLoop.Step();

        NetworkObject mob = Assert.Single(instance.GetComponentsInChildren<NetworkObject>(), n => n.gameObject != instance);
        Assert.True(mob.IsSpawned);
    }

    [Fact]
    public void TheFightManagerCountsDownTheHiveCooldowns()
    {
        GameObject g = Make("FightManager");
        g.AddComponent<NetworkObject>();
        GrizzleClawFightManager fightManager = g.AddComponent<GrizzleClawFightManager>();
        g.GetComponent<NetworkObject>().Spawn();
        fightManager.remainingSpawnBeeHiveCooldown = 1;
        // Both cooldowns start at 1. Ten frames each subtract deltaTime, leaving 1 − 10·deltaTime,
        // compared to three decimal places.
        fightManager.remainingBeeHiveSpawnCD = 1;

        for (int frame = 0; frame < 10; frame++) EngineLoop.Step();

        Assert.Equal(1 - 10 * Time.deltaTime, fightManager.remainingSpawnBeeHiveCooldown, 3);
        Assert.Equal(1 - 10 * Time.deltaTime, fightManager.remainingBeeHiveSpawnCD, 3);
    }

    [Fact]
    public void ResettingTheBossFightRemovesTheHivesAndRespawnsTheBoss()
    {
        EnemyStatsSO grizzleClaw = ScriptableObject.CreateInstance<EnemyStatsSO>();
        GameObject instance = Make("Instance");
        instance.AddComponent<NetworkObject>();
        instance.AddComponent<Instance>();
        Make("InstanceManager", instance).AddComponent<InstanceManager>();
        MobSpawn mobSpawn = Make("MobSpawn", instance).AddComponent<MobSpawn>();
        // The boss prefab has its Enemy and fight controller disabled and an empty boss loot
        // table, so their per-frame code stays off.
        mobSpawn.mobToSpawn = NetworkPrefab("GrizzleClaw", boss =>
        {
            boss.AddComponent<Enemy>().statsSO = grizzleClaw;
            boss.GetComponent<Enemy>().enabled = false;
            boss.AddComponent<Boss>().lootTable = ScriptableObject.CreateInstance<BossLootTable>();
            boss.AddComponent<GrizzleClawBossFightController>().enabled = false;
        });
        GameObject g = Make("FightManager");
        g.AddComponent<NetworkObject>();
        GrizzleClawFightManager fightManager = g.AddComponent<GrizzleClawFightManager>();
        g.GetComponent<NetworkObject>().Spawn();
        fightManager.beeHivePrefab = NetworkPrefab("BeeHive");
        // The fight manager's own transform is the only hive spawn point.
        fightManager.beeHiveSpawnPoints = new[] { g.transform };

        mobSpawn.Respawn();
        GrizzleClawBossFightController oldBoss = instance.GetComponentInChildren<GrizzleClawBossFightController>();
        // The fight manager is given the respawned boss's controller before the hive spawns and
        // the fight resets.
        fightManager.fightController = oldBoss;
        fightManager.SpawnBeeHive();
        fightManager.ResetBossFight();
        // After one frame the hive must be gone, the old boss destroyed, and a new boss spawned
        // under the instance.
        EngineLoop.Step();

        Assert.Empty(Object.FindObjectsOfType<NetworkObject>().Where(n => n.name.StartsWith("BeeHive")));
        Assert.True(oldBoss == null);
        Assert.NotNull(instance.GetComponentInChildren<GrizzleClawBossFightController>());
    }
}
