using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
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
        // An empty list, so no effects are put on at spawn and the hits below meet only the
        // effects the test adds.
        g.AddComponent<EnemyCombat>().EffectsOnSpawn = new List<EffectData>();
        Enemy enemy = g.AddComponent<Enemy>();
        enemy.statsSO = ScriptableObject.CreateInstance<EnemyStatsSO>();
        // Disabled, so no phase or shield starts on its own. Tests call its methods directly.
        g.AddComponent<GrizzleClawBossFightController>().enabled = false;
        g.GetComponent<NetworkObject>().Spawn();
        // One frame so the spawned boss runs its start before any test reads or changes it.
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
        // The effect is moved under its target before Initialize, in the order the header gives.
        Utility.MoveGameobject(g, target.gameObject);
        effect.Initialize();
        return effect;
    }

    // The health lost to a hit of 10 after a frame.
    static float Hit(Enemy boss)
    {
        // A frame first, so whatever the last change set up applies before the hit.
        EngineLoop.Step();
        float before = boss.currentHealth.Value;
        boss.TakeDamage(10, boss);
        return before - boss.currentHealth.Value;
    }

    /// <summary>
    /// With a maximum of 400: 284 is 71 % and 280 is exactly 70 %, so 70 % already counts as the
    /// middle phase. 120 is 30 %, still the middle phase, and 119 is the last.
    /// </summary>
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
        // The weaker shield lets 2 of the 10 through, so it stops 80 %.
        Assert.Equal(2, Hit(boss));
        weaker.DoBeforeDestroy();
        Assert.Equal(10, Hit(boss));
    }

    [Fact]
    public void ABearMayWalkIntoTheHoneyPuddle()
    {
        GameObject bear = Object.Instantiate(EngineLoop.Prefab(() => Enemies.Prefab("Bear", Vector3.one)));
        made.Add(bear);
        bear.GetComponent<NetworkObject>().Spawn();
        GameObject g = Make("HoneyPuddle");
        g.AddComponent<NetworkObject>();
        HoneyPuddle puddle = g.AddComponent<HoneyPuddle>();
        g.GetComponent<NetworkObject>().Spawn();

        // as the physics sends it when the bear's collider enters
        typeof(HoneyPuddle).GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(puddle, new object[] { bear.GetComponentInChildren<Collider>() });
        Run(0.1f);

        // The bear is still there after the puddle's trigger and a tenth of a second.
        Assert.NotNull(bear.GetComponentInChildren<Enemy>());
    }

    [Fact]
    public void TheBossKeepsTheHealthOfItsGroupSizeTierAndMultiplierFrameAfterFrame()
    {
        Enemy boss = SpawnBoss();
        Boss stats = boss.gameObject.AddComponent<Boss>();
        stats.lootTable = Resources.Load<BossLootTable>("Enemies/GrizzleClawBossLoot");
        stats.CurrentGroupSize = GroupSize.Trio;
        stats.BossDifficulty = GroupContentDifficultyLevel.Tier2;
        stats.statMultiplier = Boss.Multiplier.Half;
        stats.OnBossSpawn();
        // Three frames so what OnBossSpawn sets up has taken effect.
        for (int i = 0; i < 3; i++) EngineLoop.Step();

        // 360 in all.
        Assert.Equal(30 * 12 * 2 * 0.5f, boss.maxHealth.Value); // a level 1 character's 30, for a trio, at tier 2, halved
        Assert.Equal(boss.maxHealth.Value, boss.currentHealth.Value);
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
        // The item's level is the tier's enum value plus one.
        Assert.Contains(loot, l => l.itemData.name == item && l.itemLevel == (int)tier + 1);
    }
}

namespace GameTests
{
    using static Start;

    // Through the start: Aria and Bobo, Fighters with a Greatsword of item level 1800, go into the Grizzly Cave as a
    // group and fight GrizzleClaw.
    public class BossTests
    {
        static int marks;

        // Runs the commands on the peer and returns what they printed, once it has run them all.
        static string Run(Peer peer, string commands)
        {
            // A new mark each call. Showing an object of that name prints "? no object MarkN" once
            // every command before it has run.
            string mark = "Mark" + ++marks, from = "> " + commands.Split('\n')[0] + "\n";
            peer.Send(commands + "\nshow " + mark);
            Assert.True(peer.WaitFor("? no object " + mark), peer.Output);
            string output = peer.Output;
            // Starts at the last echo of the first command before this call's mark, so earlier
            // runs of the same commands are left out.
            return output.Substring(output.LastIndexOf(from, output.IndexOf("? no object " + mark)));
        }

        // Runs the commands until what they print passes, at most times times, and returns that.
        static string RunUntil(Peer peer, string commands, Func<string, bool> passes, int times = 20)
        {
            string output = Run(peer, commands);
            // Runs at most times in all, counting the first run. The assert reports the last
            // output when none passed.
            for (int i = 1; i < times && !passes(output); i++) output = Run(peer, commands);
            Assert.True(passes(output), output);
            return output;
        }

        // Aria strikes until what she sees passes; while her strikes land nothing, Bobo strikes in her stead.
        static void StrikeUntil(Peer aria, Peer bobo, Func<string, bool> passes)
        {
            // Starts at "-", which no match equals, so Bobo is not called in on the first strike.
            string value = "-";
            for (int i = 0; i < 20 && !passes(value); i++)
            {
                // Empty when no enemy frame shows any value, as after the boss dies.
                string seen = Regex.Match(Run(aria, "key Alpha1\nwait 1\nshow EnemyFrame/Value"), "Value \"[0-9]+/[0-9]+\"").Value;
                // The same value twice means Aria's strike changed nothing, so Bobo takes a target
                // and strikes.
                if (seen == value) bobo.Send("key Tab\nkey Alpha1");
                value = seen;
            }
            Assert.True(passes(value), value);
        }

        static Peer Fighter(int port, string data, string name)
        {
            var peer = new Peer($"client --port {port} --account i1-{name} --data {data}");
            Run(peer, CreateAria.Replace("Aria", name));
            // Item level 1800, so the strikes do enough damage for the phases and the kill.
            Arm(data, name, 1800);
            Assert.Contains($"PlayerName \"{name}\"", Run(peer, "click PlayButton\nwait 4\nshow PlayerName"));
            return peer;
        }

        // Aria and Bobo group and travel into the cave launched for the group size; Aria pulls the boss, who takes his
        // enrage timer and shield, which takes her strike; a hive falls; Bobo carries it, the boss turns on him, and when
        // the carry ends he drops its honey, which the boss stands in. Returns what Aria printed at the pull and after the honey.
        static string PullAndHoney(Peer server, Peer aria, Peer bobo, string groupSize)
        {
            Run(aria, "key G\nwait 2\nclick PlayerRow(Clone)\nclick InviteButton\nwait 1");
            Run(bobo, "click GroupInvite(Clone)/AcceptButton\nwait 1");
            Run(aria, $"key J\nclick InstanceRow(Clone)[1]\nclick GroupSizeDropDown/{groupSize}\nclick LaunchButton\nwait 1\nclick InstanceInvite(Clone)/TravelButton\nwait 2");
            Run(bobo, "click InstanceInvite(Clone)/TravelButton\nwait 2");

            string pull = Run(aria, "key Tab\nhold W 1.4\nwait 1\nkey Alpha1\nwait 0.5\nshow EnemyFrame/Value\nshow EffectBars");
            // A duo cave gives the boss 2400, a solo one 1200: six and three times 400.
            Assert.Matches(groupSize == "Duo" ? "Value \"2400/2400\"" : "Value \"1200/1200\"", pull);
            string boss = Run(server, "show GrizzlyCave/GrizzleClaw(Clone)\nshow BeeHive(Clone)");
            Assert.Contains("GrizzleClawEnrageTimerEffect(Clone)", boss);
            Assert.Contains("GrizzleShield(Clone)", boss);
            // The hive falls two units to one side or the other of x 500.
            Assert.Matches("BeeHive\\(Clone\\) at \\((498|502).00, 0.00, 310.00\\)", boss);

            Assert.Contains("sprite BeeHiveCarry", Run(bobo, "hold W 1.4\npoint BeeHive(Clone)\nkey Mouse0\nkey M\nwait 1\nshow EffectBars"));
            Run(bobo, "wait 11");
            string honey = Run(aria, "show EffectBars\nkey Alpha1\nwait 0.5\nshow EnemyFrame/Value");
            // Any health below full means the strike after the honey landed, so the shield is
            // gone.
            Assert.DoesNotMatch("Value \"(1200/1200|2400/2400)\"", honey);
            Assert.DoesNotContain("GrizzleShield(Clone)", Run(server, "show HoneyPuddle(Clone)\nshow GrizzlyCave/GrizzleClaw(Clone)"));
            return pull + honey;
        }

        [Fact]
        public void I1_TheShieldHoldsUntilTheBossStandsInHoneyFromACarriedHiveAndTheFightResetsAtTheEntranceAndWhenTheGroupLeaves()
        {
            string data = NewDataFolder();
            using var server = Server(7981, data);
            using var aria = Fighter(7981, data, "Aria");
            using var bobo = Fighter(7981, data, "Bobo");
            // As a duo the boss has six times his health, Aria is locked out of the hive she pulled by, and takes the honey's mark
            string pullAndHoney = PullAndHoney(server, aria, bobo, "Duo");
            Assert.Contains("sprite BeesLockout", pullAndHoney);
            Assert.Contains("sprite MarkedFromHoney", pullAndHoney);

            // Both run back out of the cave: the boss follows into the reset zone and stands whole at its place, the hives gone
            Run(bobo, "hold A 3\nhold W 4");
            Run(aria, "hold A 3\nhold W 3\nwait 5");
            string reset = Run(server, "show GrizzlyCave/GrizzleClaw(Clone)\nshow BeeHive(Clone)");
            Assert.Contains("GrizzleClaw(Clone) at (500.00, 0.00, 320.00)", reset);
            Assert.Contains("? no object BeeHive(Clone)", reset);
            Assert.Contains("Value \"2400/2400\"", Run(aria, "key Tab\nshow EnemyFrame/Value"));

            // Aria pulls again and leaves the game: the fight resets without her, the boss new at its place, the hive gone
            Run(aria, "hold A 3\nhold W 4\nkey Alpha1\nwait 1");
            Assert.Contains("GrizzleShield(Clone)", Run(server, "show GrizzlyCave/GrizzleClaw(Clone)\nshow BeeHive(Clone)"));
            aria.Quit();
            string left = Run(server, "wait 1\nshow GrizzlyCave/GrizzleClaw(Clone)\nshow BeeHive(Clone)");
            Assert.Contains("GrizzleClaw(Clone) at (500.00, 0.00, 320.00)", left);
            // No effect of any kind is left on the boss or elsewhere in the shown objects.
            Assert.DoesNotContain("Effect", left);
            Assert.Contains("? no object BeeHive(Clone)", left);
        }

        [Fact]
        public void I1_TheGroupBreaksBothShieldsThroughThePhasesAndKillsTheBossForTheLootOfItsSizeAndTier()
        {
            string data = NewDataFolder();
            using var server = Server(7982, data);
            using var aria = Fighter(7982, data, "Aria");
            using var bobo = Fighter(7982, data, "Bobo");
            PullAndHoney(server, aria, bobo, "Solo");

            // The boss has three times his health for a cave launched for one. Below 70 %: the weaker shield, hives on the
            // trees, whose honey the frontal cone drops
            const string strikes = "key Alpha1\nwait 1\nkey Alpha2\nwait 1\nkey Alpha3\nwait 1";
            // Matches 0 to 839 of 1200. 840 is 70 %, so this waits until the boss is below 70 %.
            StrikeUntil(aria, bobo, o => Regex.IsMatch(o, "Value \"([0-7]?[0-9]?[0-9]|8[0-3][0-9])/1200\""));
            RunUntil(server, "wait 0.5\nshow GrizzlyCave/GrizzleClaw(Clone)", o => o.Contains("WeakerGrizzleShield(Clone)"));
            RunUntil(server, "wait 0.5\nshow HoneyPuddle(Clone)", o => o.Contains("HoneyPuddle(Clone) at"));

            // Below 30 %: the full shield again; the boss follows the group back through a tree hive's honey, which breaks it
            bobo.Send("key Tab\n" + strikes + "\n" + strikes);
            // Matches 0 to 359 of 1200. 360 is 30 %, so this waits until the boss is below 30 %.
            StrikeUntil(aria, bobo, o => Regex.IsMatch(o, "Value \"([12]?[0-9]?[0-9]|3[0-5][0-9])/1200\""));
            // The leading spaces keep the full shield apart from "WeakerGrizzleShield(Clone)",
            // which also contains the name.
            RunUntil(server, "wait 0.5\nshow GrizzlyCave/GrizzleClaw(Clone)", o => o.Contains("  GrizzleShield(Clone)"));
            RunUntil(server, "wait 0.5\nshow HoneyPuddle(Clone)", o => o.Contains("HoneyPuddle(Clone) at"));
            bobo.Send("hold S 1.5");
            Run(aria, "hold S 1.5");
            // Passes only once neither shield is on the boss. At most six tries.
            RunUntil(server, "wait 0.5\nshow GrizzlyCave/GrizzleClaw(Clone)", o => !o.Contains("GrizzleShield"), 6);

            // The kill: each of the group gets the solo tier 1 loot
            bobo.Send(strikes);
            // Empty once the boss's frame is gone, which happens only after the kill.
            StrikeUntil(aria, bobo, o => o == ""); // the frame goes with the boss
            RunUntil(server, "wait 0.5\nshow GrizzlyCave/GrizzleClaw(Clone)", o => o.Contains("? no object GrizzlyCave/GrizzleClaw(Clone)"), 4);
            foreach (Peer peer in new[] { aria, bobo })
            {
                string bag = Run(peer, "key I\nshow InventoryWindow/Slot1\nshow InventoryWindow/Slot2");
                Assert.Contains("sprite BearPelt", bag);
                Assert.Contains("sprite HealthPotion", bag);
            }
        }
    }
}
