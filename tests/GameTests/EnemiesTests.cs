using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Unity.Netcode;
using UnityEngine;
using Xunit;
using static GameTests.Start;
using Object = UnityEngine.Object;

namespace GameTests
{
    // Through the start: the bear north of the start fights Aria, she kills it or dies and retreats;
    // spawners fill the Bear Den when a group launches it.
    public class EnemiesTests
    {
        // A server and Aria in the game on a client of it, the commands sent; returns the client's output (each of her entry,
        // halfway and the end within 30 s of the one before).
        static string Play(int port, string commands, string halfway)
        {
            // A fresh data folder and a port of its own for each test keep saved players and
            // servers from leaking between tests.
            string data = NewDataFolder();
            using var server = Server(port, data);
            using var client = new Peer($"client --port {port} --account enemies --data {data}");
            client.Send(CreateAria + "\nclick PlayButton\n" + commands);
            // Output is the failure message, so a timeout shows what the client printed up to
            // then.
            Assert.True(client.WaitFor("Connected to the server") && client.WaitFor(halfway), client.Output);
            // Quit hands back everything the client printed, which the caller searches with After.
            return client.Quit();
        }

        /// <summary>
        /// Every copy ends in a newline, so the result can be followed by more commands:
        /// Repeat("a", 2) is "a\na\n", and zero times gives an empty string.
        /// </summary>
        static string Repeat(string commands, int times) => string.Concat(Enumerable.Repeat(commands + "\n", times));

        [Fact]
        public void D6_TheBearPullsChasesStrikesByPriorityAndRunsHome()
        {
            // Each reading is 0.25 s after the last, so the eight cover the 2 s in which the bear
            // reaches her and strikes. The client's output is returned once the client has echoed
            // "> hold S 2".
            string output = Play(7931, "wait 8\nhold W 1.2\nshow Bear\nhold W 0.3\n" + Repeat("wait 0.25\nshow HealthBar/Value", 8)
                + "show Bear\nhold S 2\nwait 8\nshow Bear\nkey Tab\nshow EnemyFrame", "> hold S 2");

            Assert.Contains("Bear at (0.00, 0.00, 20.00)", After(output, "show Bear"));    // Aria 11.6 m away: beyond its pull distance 10
            Assert.Contains("Bear at (0.00, 0.00, 12.50)", After(output, "show Bear", 1)); // 9.5 m: it came to 2 m from her
            // Maul (8, the higher priority) first, then Swipe (4) while Maul cools down
            int[] health = Regex.Matches(output.Substring(output.IndexOf("> hold W 0.3")), "Value \"(\\d+)/30\"").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
            // Only drops between readings are kept, so unchanged readings fall out: 30, 22, 22, 18
            // gives 8, 4.
            int[] hits = health.Zip(health.Skip(1), (a, b) => a - b).Where(d => d > 0).ToArray();
            // Only the first two hits are checked, since the bear may strike again before she
            // leads it away.
            Assert.Equal(new[] { 8, 4 }, hits.Take(2));
            // Led away, Aria dead: the bear ran home and is whole
            Assert.Contains("Bear at (0.00, 0.00, 18.00)", After(output, "show Bear", 2));
            // Tab targets the bear, whose frame shows its full 71 health.
            Assert.Contains("Value \"71/71\"", After(output, "show EnemyFrame"));
        }

        [Fact]
        public void D7_AriaKillsABearThatCountsForHerHuntAndDropsItsPelt()
        {
            string data = NewDataFolder();
            using var server = Server(7932, data);
            using var client = new Peer($"client --port 7932 --account enemies --data {data}");
            client.Send(CreateAria);
            // The character must be saved before Arm edits her file, so this waits for her row in
            // the list.
            Assert.True(client.WaitFor("Aria, Fighter"), client.Output);
            // a Greatsword of item level 1000 in her hand: a strike of hers takes the bear's 71 health
            Arm(data, "Aria", 1000);
            client.Send("click PlayButton\nwait 4\npoint Elder\nkey Mouse0\nkey M\nwait 1\nclick QuestRow(Clone)\nclick AcceptButton\nshow Bear[1]\n"
                + "hold W 1.5\nwait 1\nkey Tab\nkey Alpha1\nwait 1\nshow Bear[1]\nkey I\nshow InventoryWindow");
            // The second wait makes sure the inventory was shown, so the output holds every reply
            // before the client quits.
            Assert.True(client.WaitFor("> hold W") && client.WaitFor("> show InventoryWindow"), client.Output);
            // This asks the server only after the kill has shown on the client.
            server.Send("show Bear[1]");
            Assert.True(server.WaitFor("? no object Bear[1]"), server.Output); // despawned on the server
            string output = client.Quit();

            Assert.Contains("Bear at (10.00, 0.00, 40.00)", After(output, "show Bear[1]")); // two bears before
            Assert.Contains("? no object Bear[1]", After(output, "show Bear[1]", 1));         // one after
            Assert.Contains("Icon sprite BearPelt", After(output, "show InventoryWindow"));
            // [^]]* stops the match at the end of the BearHunt entry's brackets, and \b keeps a 10
            // from passing for 1.
            Assert.Matches("\"BearHunt\"[^]]*\"currentProgress\": 1\\b", File.ReadAllText(Path.Combine(data, "players", "Aria.json"))); // a bear of the two
        }

        [Fact]
        public void K1_TheDensSpawnersFillItWhenAGroupLaunchesItAndTheWorldSpawnPointOnTheServer()
        {
            string data = NewDataFolder();
            using var server = Server(7935, data);
            using var aria = new Peer($"client --port 7935 --account k1-aria --data {data}");
            using var bobo = new Peer($"client --port 7935 --account k1-bobo --data {data}");
            aria.Send(CreateAria + "\nclick PlayButton\nwait 4\nshow PlayerName");
            // Bobo is Aria's character under another name and account.
            bobo.Send(CreateAria.Replace("Aria", "Bobo") + "\nclick PlayButton\nwait 4\nshow PlayerName");
            foreach (Peer peer in new[] { aria, bobo })
            {
                // The trailing newline waits for the whole echoed line, not a prefix of it.
                Assert.True(peer.WaitFor("> wait 4") && peer.WaitFor("> show PlayerName\n"), peer.Output);
            }
            // This is the den before any launch, which is checked below to hold no bear.
            server.Send("show BearDen\nshow SpawnPoint");
            aria.Send("show SpawnPoint\nkey G\nclick PlayerRow(Clone)\nclick InviteButton\nwait 1\nshow Invited");
            // Invited is not an object, so its "no object" reply marks that the invite commands
            // before it have all run.
            Assert.True(aria.WaitFor("? no object Invited"), aria.Output);
            bobo.Send("click GroupInvite(Clone)/AcceptButton\nwait 1\nshow Accepted");
            Assert.True(bobo.WaitFor("? no object Accepted"), bobo.Output);
            aria.Send("key J\nclick InstanceRow(Clone)\nclick LaunchButton\nwait 1\nclick InstanceInvite(Clone)/TravelButton\nwait 1\nshow BearDen");
            Assert.True(aria.WaitFor("MobSpawn at (304.00"), aria.Output);
            server.Send("show BearDen");
            // The den fills only after the launch, so this wait gets 30 s.
            Assert.True(server.WaitFor("> show BearDen\n", 30) && server.WaitFor("MobSpawn at (304.00, 0.00, 324.00)\n  CaveBear"), server.Output);

            // The first BearDen reply was given before the launch.
            Assert.DoesNotContain("CaveBear", After(server.Output, "show BearDen"));
            // The second reply on the server and the one on Aria's client, both after the launch,
            // must hold the same two bears.
            foreach (string den in new[] { After(server.Output, "show BearDen", 1), After(aria.Output, "show BearDen") })
            {
                Assert.Contains("CaveBear(Clone) at (296.00, 0.00, 320.00)", den);
                Assert.Contains("CaveBear(Clone) at (304.00, 0.00, 324.00)", den);
            }
            // The world's spawn point spawns its bear on the server, and every peer sees that one
            Assert.Contains("Bear(Clone) at (80.00, 0.00, 80.00)", After(server.Output, "show SpawnPoint"));
            Assert.Contains("Bear(Clone) at (80.00, 0.00, 80.00)", After(aria.Output, "show SpawnPoint"));
        }

        [Fact]
        public void D8_DeadAriaRetreatsToTheNearestRespawnPointAtHalfHealth()
        {
            // The client's output is returned once it has echoed the first "show HealthBar/Value",
            // after the 10 s in which the bear kills her.
            string output = Play(7933, "wait 3\nhold W 1.5\nwait 10\nshow HealthBar/Value\nshow DeadScreen(Clone)\nclick RetreatButton\nwait 1\n"
                + "show Body\nshow HealthBar/Value\nshow DeadScreen(Clone)", "> show HealthBar/Value");

            Assert.Contains("Value \"0/30\"", After(output, "show HealthBar/Value"));
            string dead = After(output, "show DeadScreen(Clone)");
            Assert.Contains("\"You are dead\"", dead);
            // The retreat button's line ends with no "not interactable", so it can be clicked.
            Assert.Matches("RetreatButton\n", dead);
            Assert.Contains("ReviveButton not interactable", dead); // no skill offers a revive
            Assert.Contains("Body at (0.00, 0.00, -10.00)", After(output, "show Body")); // the village's point, not the meadow's
            // Half of her 30 health.
            Assert.Contains("Value \"15/30\"", After(output, "show HealthBar/Value", 1));
            Assert.Contains("? no object DeadScreen(Clone)", After(output, "show DeadScreen(Clone)", 1));
        }
    }

    // The rules the enemy tests rest on, on a server in this process: skill choice, leash and reset, death.
    public class EnemiesRulesTests : OnServer
    {
        // The bear of the game scene (its prefab and data, or the skills given), spawned at position and run for a frame.
        Enemy Bear(Vector3 position, EnemySkillSet skills = null)
        {
            // made collects what the test creates.
            GameObject bear = Object.Instantiate(EngineLoop.Prefab(() => Enemies.Prefab("Bear", Vector3.one)), position, Quaternion.identity);
            made.Add(bear);
            // The skill set is swapped before Spawn, so the bear spawns with it.
            if (skills != null) bear.GetComponentInChildren<EnemyCombat>().skillSet = skills;
            bear.GetComponent<NetworkObject>().Spawn();
            EngineLoop.Step();
            return bear.GetComponentInChildren<Enemy>();
        }

        // A player standing at position whose own scripts do not run.
        PlayerStats Player(Vector3 position)
        {
            GameObject root = Make("Player");
            root.AddComponent<NetworkObject>();
            PlayerStats stats = root.AddComponent<PlayerStats>();
            GameObject body = new GameObject("Body");
            body.transform.SetParent(root.transform);
            body.transform.position = position;
            body.AddComponent<PlayerMovement>();
            // With its scripts off, nothing moves the player or changes its stats during the run.
            foreach (MonoBehaviour script in root.GetComponentsInChildren<MonoBehaviour>()) script.enabled = false;
            stats.UpdateStatValues();
            return stats;
        }

        [Fact]
        public void TheBearUsesItsReadySkillOfHighestPriority()
        {
            Enemy bear = Bear(new Vector3(0, 0, 2.5f));
            // Two bears sharing skills would show in the hits if their cooldowns mixed.
            Bear(new Vector3(0, 0, 60)); // another of the same skills, far off
            PlayerStats player = Player(Vector3.zero);
            List<float> hits = new List<float>();
            player.tookDamage += (target, source, damage) => hits.Add(damage);

            // One point of damage from the player puts the bear in combat with it.
            bear.TakeDamage(1, player);
            // In 8.5 s these five hits land.
            Run(8.5f);

            // Maul (priority 5) while ready, else Swipe (priority 1): Maul 8, Swipe 4 every 2.5 s, Maul again after its 6 s
            Assert.Equal(new List<float> { 8, 4, 4, 4, 8 }, hits);
        }

        // A player the bear's area skill may take: spawned, standing at position, two colliders on the body.
        PlayerStats Target(Vector3 position)
        {
            PlayerStats stats = Player(position);
            // Two colliders on one body would show as a double hit if colliders were counted
            // instead of players.
            stats.GetComponentInChildren<PlayerMovement>(true).gameObject.AddComponent<BoxCollider>();
            stats.GetComponentInChildren<PlayerMovement>(true).gameObject.AddComponent<SphereCollider>();
            stats.GetComponent<NetworkObject>().Spawn();
            stats.tookDamage += stats.NullRef; // as its Start does
            return stats;
        }

        [Fact]
        public void AnAreaSkillTakesEachPlayerInItsConeOnceAndGivesItsOwnEffectOnceACast()
        {
            Combat.Effects();
            GameObject managers = Make("EffectManagers");
            managers.AddComponent<NetworkObject>();
            managers.AddComponent<EffectEventManager>().effectDatabase = Resources.Load<EffectDatabase>("EffectDatabase");
            managers.AddComponent<EffectManagerServer>();
            managers.GetComponent<NetworkObject>().Spawn();
            EnemySkill roar = new EnemySkill { SkillName = "Roar", skillType = EnemySkill.SkillTypes.Damage, skillRange = 3, skillDuration = 1, Cooldown = 4,
                baseStat = 4, OwnHpThreshold = 101, isAOE = true, AOEAngle = 90, AOERadius = 4, validTargets = new List<CharacterType> { CharacterType.Player } };
            typeof(Resources).GetMethod("FillNulls", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { roar, 0 }); // as an asset loads
            roar.effectsToApplyOnEnemy = new[] { Resources.Load<EffectData>("Effects/AgilityEffectFighter") };
            roar.effectsToApplyOnTarget = new[] { Resources.Load<EffectData>("Effects/HarmonysBalanceEffect") };
            EnemySkillSet skills = ScriptableObject.CreateInstance<EnemySkillSet>();
            skills.skills = new List<EnemySkillSO> { ScriptableObject.CreateInstance<EnemySkillSO>() };
            skills.skills[0].skill = roar;
            Enemy bear = Bear(new Vector3(50, 0, 0), skills); // facing north
            // Aside is about 21.8° off the bear's facing (atan(1 / 2.5)) and 2.69 m away, inside
            // the 45° half-angle and 4 m radius. Behind is at 180°.
            PlayerStats ahead = Target(new Vector3(50, 0, 2.5f)), aside = Target(new Vector3(51, 0, 2.5f)), behind = Target(new Vector3(50, 0, -2.5f));

            bear.TakeDamage(1, ahead);
            Run(0.5f);
            // Two players are hit, yet the bear's own effect stacks only once.
            Assert.Equal(1, bear.GetComponentInParent<NetworkObject>().GetComponentInChildren<AgilityEffectFighter>().stackCount.Value); // once a cast
            Assert.NotNull(aside.GetComponentInChildren<HarmonysBalanceEffect>()); // on each it takes

            Run(5); // again after its 1 s and its cooldown of 4 s
            // Two casts of 4 each take 30 to 22. Behind never leaves the cone's back and stays
            // whole.
            Assert.Equal(new[] { 22f, 22f, 30f }, new[] { ahead, aside, behind }.Select(p => p.GetCurrentHp()));
        }

        [Fact]
        public void TheBruteBelowHalfItsHealthHealsItselfAndFightsOn()
        {
            Combat.Scene(); // the game scene's brute, at (-30, 0, 0)
            GameObject root = Object.FindObjectsOfType<EnemyMovement>().First(m => m.name == "Brute").gameObject;
            made.Add(root);
            root.GetComponent<NetworkObject>().Spawn();
            EngineLoop.Step();
            Enemy brute = root.GetComponentInChildren<Enemy>();
            PlayerStats player = Player(new Vector3(-30, 0, 2.5f));

            // The damage leaves the brute below half its health, which sets off its heal.
            brute.TakeDamage(40, player);
            Run(1.5f);

            Assert.Equal(brute.GetMaxHP() - 40 + 20, brute.GetCurrentHp()); // Lick Wounds: 20
            Assert.Equal("Crushing Blow", brute.InductionSkillName.Value.ToString()); // then its next skill
        }

        [Fact]
        public void ABearLedTooFarFromItsSpawnRunsHomeAtFullHealth()
        {
            Enemy bear = Bear(new Vector3(0, 0, 20));
            PlayerStats player = Player(Vector3.zero);
            bear.TakeDamage(30, player);
            Run(0.1f);
            Assert.True(bear.GetInCombat());
            Transform root = bear.enemyMovement.transform;

            // This puts the bear 151 m from its spawn at z 20.
            root.position = new Vector3(0, 0, 171);
            Run(0.1f);

            Assert.Equal(bear.GetMaxHP(), bear.GetCurrentHp());
            Assert.Empty(bear.AggroComponent.aggroPoints);
            Assert.Null(bear.enemyMovement.GetTarget());
            // 17 is its speed of 7 plus 10.
            Assert.Equal(17, bear.enemyMovement.meshAgent.speed); // home at its speed + 10
            Run(9);
            // Within 9 s it is back within 10 m of its spawn and no longer resetting.
            Assert.True(root.position.z < 30 && !bear.isResetting, root.position + " resetting " + bear.isResetting);
            Assert.Equal(7, bear.enemyMovement.meshAgent.speed);
        }

        [Fact]
        public void ABearWhoseLastFoeDiedResets()
        {
            Enemy bear = Bear(new Vector3(0, 0, 20));
            PlayerStats player = Player(Vector3.zero);
            bear.TakeDamage(30, player);
            Run(0.1f);
            // Moved 30 m from its spawn, the bear has to run home when it resets.
            bear.enemyMovement.transform.position = new Vector3(0, 0, 50);

            player.SetHealth(0);
            bear.AggroComponent.ClearAggro(player); // as the player's death does
            Run(0.1f);

            Assert.Equal(bear.GetMaxHP(), bear.GetCurrentHp());
            Assert.False(bear.GetInCombat());
            Assert.True(bear.isResetting);
            Assert.Empty(player.characterStatsBaseClassesInAggroList);
        }

        [Fact]
        public void AHealLongBeforeDoesNotSaveTheDyingWhoDiesOnce()
        {
            Make("GameEventsManager").AddComponent<GameEventsManager>();
            Enemy bear = Bear(new Vector3(0, 0, 20));
            // Without a loot table, the bear's death drops nothing.
            bear.lootTable = null;
            PlayerStats player = Player(Vector3.zero);
            int nearDead = 0;
            bear.nearDead += b => nearDead++;
            bear.RestoreHealth(1, bear);
            // A full second passes between the heal and the killing blow.
            Run(1);

            bear.TakeDamage(bear.GetMaxHP(), player);
            Run(0.2f);

            // A destroyed UnityEngine.Object compares equal to null, so this shows the bear was
            // destroyed.
            Assert.True(bear == null, "the bear lives on");
            Assert.Equal(1, nearDead);
            Assert.DoesNotContain(global::Player.playerDisconnect?.GetInvocationList() ?? new Delegate[0], d => ReferenceEquals(d.Target, bear)); // left at its end
        }
    }
}
