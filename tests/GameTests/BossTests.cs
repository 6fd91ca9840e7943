using System;
using System.Collections.Generic;
using System.IO;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using GameTests;
using Xunit;
using Object = UnityEngine.Object;

// The GrizzleClaw fight's rules on a server, through the game's own classes: its phases by health, and its shields.
public class BossRuleTests : OnServer
{
    // The boss as its prefab holds it (its fight controller left off), spawned and run for one frame.
    Enemy SpawnBoss()
    {
        GameObject g = Make("GrizzleClaw");
        g.AddComponent<NetworkObject>();
        g.AddComponent<NavMeshAgent>();
        g.AddComponent<Animator>();
        g.AddComponent<EnemyMovement>();
        g.AddComponent<EnemyAnimatorBoolSetter>();
        g.AddComponent<EnemyCombat>().EffectsOnSpawn = new List<EffectData>();
        Enemy enemy = g.AddComponent<Enemy>();
        enemy.statsSO = ScriptableObject.CreateInstance<EnemyStatsSO>();
        g.AddComponent<GrizzleClawBossFightController>().enabled = false;
        g.GetComponent<NetworkObject>().Spawn();
        EngineLoop.Step();
        return enemy;
    }

    // As EffectManagerServer puts an effect on a character.
    T AddEffect<T>(CharacterStatsBaseClass target) where T : EffectScript
    {
        GameObject g = Make(typeof(T).Name);
        g.AddComponent<NetworkObject>();
        T effect = g.AddComponent<T>();
        effect.defaultEffectData = ScriptableObject.CreateInstance<EffectData>();
        effect.source = target;
        g.GetComponent<NetworkObject>().Spawn();
        Utility.MoveGameobject(g, target.gameObject);
        effect.Initialize();
        return effect;
    }

    // The health lost to a hit of 10 after a frame.
    static float Hit(Enemy boss)
    {
        EngineLoop.Step();
        float before = boss.currentHealth.Value;
        boss.TakeDamage(10, boss);
        return before - boss.currentHealth.Value;
    }

    [Theory]
    [InlineData(400, GrizzleClawBossFightController.HealthZone.HealthZone100_70)]
    [InlineData(284, GrizzleClawBossFightController.HealthZone.HealthZone100_70)]
    [InlineData(280, GrizzleClawBossFightController.HealthZone.HealthZone69_30)]
    [InlineData(120, GrizzleClawBossFightController.HealthZone.HealthZone69_30)]
    [InlineData(119, GrizzleClawBossFightController.HealthZone.HealthZone29_0)]
    public void ThePhaseFollowsTheBossHealth(float health, GrizzleClawBossFightController.HealthZone phase)
    {
        Enemy boss = SpawnBoss();
        var controller = boss.GetComponent<GrizzleClawBossFightController>();
        controller.enemy = boss;
        boss.maxHealth.Value = 400;
        boss.currentHealth.Value = health;

        Assert.Equal(phase, controller.GetHealthZone());
    }

    [Fact]
    public void TheShieldNegatesAllDamageUntilItIsRemovedAndTheWeakerOneEightyPercent()
    {
        Enemy boss = SpawnBoss();
        Assert.Equal(10, Hit(boss));

        GrizzleShield shield = AddEffect<GrizzleShield>(boss);
        Assert.Equal(0, Hit(boss));
        shield.DoBeforeDestroy();
        Assert.Equal(10, Hit(boss));

        WeakerGrizzleShield weaker = AddEffect<WeakerGrizzleShield>(boss);
        Assert.Equal(2, Hit(boss));
        weaker.DoBeforeDestroy();
        Assert.Equal(10, Hit(boss));
    }

    [Theory]
    [InlineData(GroupSize.Solo, GroupContentDifficultyLevel.Tier1, 1, "HealthPotion")]
    [InlineData(GroupSize.Duo, GroupContentDifficultyLevel.Tier2, 2, "GreaterHealthPotion")]
    [InlineData(GroupSize.LargeGroup, GroupContentDifficultyLevel.Tier3, 5, "Greatsword")]
    public void TheBossDropsFromTheTableOfItsGroupSizeAndTier(GroupSize size, GroupContentDifficultyLevel tier, int pelts, string item)
    {
        Enemy boss = SpawnBoss();
        Boss stats = boss.gameObject.AddComponent<Boss>();
        stats.lootTable = Resources.Load<BossLootTable>("Enemies/GrizzleClawBossLoot");
        stats.CurrentGroupSize = size;
        stats.BossDifficulty = tier;
        stats.SetEnemyScript(boss);
        stats.SetLootTable();

        List<LootTable.LootSlotItem> loot = boss.lootTable.GetLoot();
        Assert.Equal(pelts, loot.Find(l => l.itemData.name == "BearPelt").minQuantity);
        Assert.Contains(loot, l => l.itemData.name == item && l.itemLevel == (int)tier + 1);
    }
}

namespace GameTests
{
    using static Start;

    // Job I1 through the start: Aria and Bobo, Fighters with a Greatsword of item level 1000, go into the Grizzly Cave as a
    // duo and fight GrizzleClaw.
    public class BossTests
    {
        static int marks;

        // Runs the commands on the peer and returns what they printed, once it has run them all.
        static string Run(Peer peer, string commands)
        {
            string mark = "Mark" + ++marks, from = "> " + commands.Split('\n')[0] + "\n";
            peer.Send(commands + "\nshow " + mark);
            Assert.True(peer.WaitFor("? no object " + mark), peer.Output);
            string output = peer.Output;
            return output.Substring(output.LastIndexOf(from, output.IndexOf("? no object " + mark)));
        }

        static Peer Fighter(int port, string data, string name)
        {
            var peer = new Peer($"client --port {port} --account i1-{name} --data {data}");
            Run(peer, CreateAria.Replace("Aria", name));
            Arm(data, name, 1000);
            Assert.Contains($"PlayerName \"{name}\"", Run(peer, "click PlayButton\nwait 4\nshow PlayerName"));
            return peer;
        }

        [Fact]
        public void I1_TheShieldHoldsUntilTheBossStandsInHoneyFromACarriedHiveAndTheFightResetsAtTheEntrance()
        {
            string data = NewDataFolder();
            using var server = Server(7981, data);
            using var aria = Fighter(7981, data, "Aria");
            using var bobo = Fighter(7981, data, "Bobo");
            Run(aria, "key G\nwait 2\nclick PlayerRow(Clone)\nclick InviteButton\nwait 1");
            Run(bobo, "click GroupInvite(Clone)/AcceptButton\nwait 1");
            Run(aria, "key J\nclick InstanceRow(Clone)[1]\nclick GroupSizeDropDown/Duo\nclick LaunchButton\nwait 1\nclick InstanceInvite(Clone)/TravelButton\nwait 2");
            Run(bobo, "click InstanceInvite(Clone)/TravelButton\nwait 2");

            // Aria pulls: the boss takes its enrage timer and its shield, which takes her strike; a hive falls; she is locked out of it
            string pull = Run(aria, "key Tab\nhold W 1.4\nwait 1\nkey Alpha1\nwait 0.5\nshow EnemyFrame/Value\nshow EffectBars");
            Assert.Contains("Value \"400/400\"", pull);
            Assert.Contains("sprite BeesLockout", pull);
            string boss = Run(server, "show GrizzlyCave/GrizzleClaw(Clone)\nshow BeeHive(Clone)");
            Assert.Contains("GrizzleClawEnrageTimerEffect(Clone)", boss);
            Assert.Contains("GrizzleShield(Clone)", boss);
            Assert.Matches("BeeHive\\(Clone\\) at \\((498|502).00, 0.00, 310.00\\)", boss);

            // Bobo carries the hive, the boss turns on him; when the carry ends he drops its honey, which the boss stands in
            Assert.Contains("sprite BeeHiveCarry", Run(bobo, "hold W 1.4\npoint BeeHive(Clone)\nkey Mouse0\nkey M\nwait 1\nshow EffectBars"));
            Run(bobo, "wait 11");
            string honey = Run(aria, "show EffectBars\nkey Alpha1\nwait 0.5\nshow EnemyFrame/Value");
            Assert.Contains("sprite MarkedFromHoney", honey);
            Assert.DoesNotContain("Value \"400/400\"", honey);
            Assert.DoesNotContain("GrizzleShield(Clone)", Run(server, "show HoneyPuddle(Clone)\nshow GrizzlyCave/GrizzleClaw(Clone)"));

            // Both run back out of the cave: the boss follows into the reset zone and stands whole at its place, the hives gone
            Run(bobo, "hold A 3\nhold W 4");
            Run(aria, "hold A 3\nhold W 3\nwait 5");
            string reset = Run(server, "show GrizzlyCave/GrizzleClaw(Clone)\nshow BeeHive(Clone)");
            Assert.Contains("GrizzleClaw(Clone) at (500.00, 0.00, 320.00)", reset);
            Assert.Contains("? no object BeeHive(Clone)", reset);
            Assert.Contains("Value \"400/400\"", Run(aria, "key Tab\nshow EnemyFrame/Value"));
        }
    }
}
