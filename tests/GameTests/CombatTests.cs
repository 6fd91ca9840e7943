/*
 * End-to-end combat checks drive a server and a scripted client through key presses, clicks and
 * shows of UI objects, then read health, colours, sprites and effect bars out of the client's text
 * output. Play creates a character through the menu, rewrites its saved JSON for weapon, level, XP
 * and inventory, and only then enters the world. Run appends a marker that no object answers to,
 * so its reply shows that all earlier commands have run. Rule checks build characters and effects
 * directly on a server in this process and compare numbers, each test instance spawning its own
 * effect manager.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static GameTests.Start;
using Object = UnityEngine.Object;

namespace GameTests
{
    // Through the start: a Fighter (Aria) or a Swordmaster (Bob) with a Greatsword fights the bear north of
    // the spawn or the brute to the west, whose crushing blow is a cast that stuns.
    public class CombatTests
    {
        // A server, and a client playing a new character of the class at the level (and XP) with a Greatsword (item level
        // 100: 2 damage) in the main hand and the inventory given (JSON of its item list).
        static (Peer, Peer) Play(int port, string name, string playerClass, int level, string items = null, int itemLevel = 100, int xp = 0)
        {
            string data = NewDataFolder();
            var server = Server(port, data);
            // The client gets the same data folder as the server; the saved character file edited
            // below lives there.
            var client = new Peer($"client --port {port} --account combat --data {data}");
            // Menu script: wait for the menu, pick the class button, type the name, create, then
            // print the character list so the next line can look for the new entry.
            client.Send($"wait 5.5\nclick {playerClass}Button\ntype NameField {name}\nclick CreateButton\nshow CharacterList");
            // The character must be listed before its saved file is read and rewritten; on a
            // timeout the assert fails with the client's output as its message.
            Assert.True(client.WaitFor($"{name}, {playerClass}"), client.Output);
            string path = Path.Combine(data, "players", name + ".json");
            Arm(data, name, itemLevel, level);
            // Plain text replacements on the saved JSON: a null inventory becomes a list of the
            // given items, and an items of null interpolates as nothing, giving an empty list
            // "[]". XP is set only where the file holds exactly "currentXP": 0, and other spacing
            // leaves that text unchanged.
            File.WriteAllText(path, File.ReadAllText(path).Replace("\"inventoryData\": null", $"\"inventoryData\": {{\"itemDataList\": [{items}]}}")
                .Replace("\"currentXP\": 0,", $"\"currentXP\": {xp},"));
            // The client enters the world only now, so it loads the edited file; the 4 s wait lets
            // the scene come up before the caller's first Run.
            client.Send("click PlayButton\nwait 4");
            return (server, client);
        }

        /// <summary>
        /// Shared by every Run call so each marker name is new, and a marker already in the output
        /// cannot end a later wait.
        /// </summary>
        static int runs;

        // Sends the commands and waits until the last one has run; returns the whole output.
        static string Run(Peer client, string commands)
        {
            // The prefix increment makes the first marker End1, the next End2, and so on.
            string end = "End" + ++runs;
            client.Send(commands + "\nshow " + end);
            // Commands run in order, so the "no object" reply for the marker means every command
            // before it has finished. The output is cumulative, so callers count shows across all
            // earlier runs of this client.
            Assert.True(client.WaitFor("? no object " + end), client.Output);
            return client.Output;
        }

        /// <summary>
        /// Takes the current value from text of the form Value "current/; Value "68/ gives 68. With
        /// no match the group is empty and int.Parse throws.
        /// </summary>
        static int Health(string shown) => int.Parse(Regex.Match(shown, "Value \"(\\d+)/").Groups[1].Value);

        // Turn left (a quarter at 60 degrees a second), walk to the brute and click it; it pulls and starts its cast.
        const string ToTheBrute = "hold A 1.5\nhold W 3.3\npoint Brute\nkey Mouse0\nhold W 0.3";

        [Fact]
        public void D1_ASkillHitsTheTargetInItsRangeOnceUntilItsCooldownEnds()
        {
            var (server, aria) = Play(7921, "Aria", "Fighter", 1);
            using (server)
            using (aria)
            {
                // Tab targets the bear while it is still out of reach, so the first Alpha1 must do
                // nothing. Walking 2.3 s north brings Aria into range for the second press, and
                // the third comes 1.5 s later, still inside the cooldown.
                string output = Run(aria, @"key Tab
key Alpha1
wait 0.3
show Quickslot1
show EnemyFrame
hold W 2.3
key Alpha1
wait 0.5
show EnemyFrame
wait 1
show Quickslot1
key Alpha1
wait 0.5
show EnemyFrame");
                Assert.DoesNotContain("colour RGBA(0.000, 1.000, 0.000", After(output, "show Quickslot1")); // out of range: not run
                // Nothing has hit yet, so 71 is the untouched health that the next two checks
                // subtract from.
                Assert.Equal(71, Health(After(output, "show EnemyFrame")));
                // 2.8 comes off as 3: 71 - 3 = 68.
                Assert.Equal(68, Health(After(output, "show EnemyFrame", 1))); // Aggressive Strike: 2 damage x 1.4, no crit at 0 %
                // A fill of 0.something on the icon shows the cooldown running after the hit.
                Assert.Matches("Icon sprite AggressiveStrike fill 0\\.", After(output, "show Quickslot1", 1));
                Assert.Equal(68, Health(After(output, "show EnemyFrame", 2))); // on its cooldown: refused
            }
            // A second server and client; the using blocks above have already disposed of the
            // first pair.
            var (server2, bob) = Play(7926, "Bob", "Swordmaster", 1);
            using (server2)
            using (bob)
            {
                string output = Run(bob, "hold W 2.3\nkey Tab\nkey Alpha4\nwait 1.5\nshow EnemyFrame\nkey Alpha4\nwait 0.5\nshow EnemyFrame");
                // 2 x 8.1 = 16.2 comes off as 17: 71 - 17 = 54. The second press 0.5 s later
                // leaves the health there.
                Assert.Equal(54, Health(After(output, "show EnemyFrame"))); // Quick Slash: 2 damage x 8.1
                Assert.Equal(54, Health(After(output, "show EnemyFrame", 1)));
            }
        }

        [Fact]
        public void D2_ThePanelListsTheSkillsOfClassAndLevelADraggedOneTakesASlotAPressWaitsItsTurn()
        {
            var (server, aria) = Play(7922, "Aria", "Fighter", 4);
            using (server)
            using (aria)
            {
                // K opens the skills panel and the second K closes it. The drag takes the single
                // skill of the second category, the Finisher line checked below, onto slot 9.
                string output = Run(aria, @"show QuickBar
key K
show SkillsWindow
drag SkillsWindow/SkillCategory(Clone)[1]/Skill(Clone) Quickslot9
show Quickslot9
key K");
                // Alpha7 and then Alpha1 with no wait between them: the second press is held
                // behind the first (cyan) and runs once the first has finished.
                output = Run(aria, @"hold W 2.3
key Tab
key Alpha7
key Alpha1
show Quickslot1
wait 2.5
show Quickslot1
show EnemyFrame");
                // Eight icons sit on the bar of a level-4 Fighter before any drag.
                Assert.Equal(8, Regex.Matches(After(output, "show QuickBar"), "Icon sprite").Count); // the level 1-4 skills
                string panel = After(output, "show SkillsWindow");
                Assert.Matches("Name \"Builder\"[^>]*Aggressive Strike[^>]*Deep Cut[^>]*Make Him Bleed[^>]*Swift Blade", panel);
                Assert.Matches("Name \"Finisher\"[^>]*Sword of Justice", panel);
                Assert.DoesNotContain("Thunderous", panel); // level 8
                Assert.Contains("Icon sprite SwordOfJustice", After(output, "show Quickslot9"));
                Assert.Contains("Quickslot1 colour RGBA(0.000, 1.000, 1.000", After(output, "show Quickslot1")); // queued
                Assert.Matches("Icon sprite AggressiveStrike fill 0\\.", After(output, "show Quickslot1", 1)); // then run
                // 71 - 3 - 3 = 65.
                Assert.Equal(65, Health(After(output, "show EnemyFrame"))); // Swift Blade 3, Aggressive Strike 3
            }
        }

        [Fact]
        public void D3_AGuardFillsTheCastBarDamageBreaksItAnInterruptBreaksTheBrutesCast()
        {
            var (server, bob) = Play(7923, "Bob", "Swordmaster", 3);
            using (server)
            using (bob)
            {
                // Guard of Wrath on slot 1: after 1 s it fills the cast bar, and after 7.5 s in
                // all it has finished and its slot shows the cooldown colour.
                string output = Run(bob, @"key Alpha1
wait 1
show HUD/CastBar
show Quickslot1
wait 6.5
show HUD/CastBar
show Quickslot1");
                // Walk to the brute and pull it so it starts Crushing Blow. Alpha9 interrupts the
                // cast, then Alpha2 starts Guard of the Ox, which the brute's damage breaks within
                // the 4 s.
                output = Run(bob, ToTheBrute + @"
wait 0.3
show Brute/Enemy/CastBar
key Alpha9
wait 0.3
show Brute/Enemy/CastBar
key Alpha2
wait 0.3
show HUD/CastBar
wait 4
show HUD/CastBar
show EffectBars");
                // Checks the yellow fill colour of the bar and the skill's name on the line that
                // follows.
                Assert.Matches("Bar fill 0\\.[0-9]+ colour RGBA\\(1\\.000, 0\\.922, 0\\.016[^\n]*\n *Name \"Guard of Wrath\"", After(output, "show HUD/CastBar"));
                Assert.Contains("Quickslot1 colour RGBA(0.000, 1.000, 0.000", After(output, "show Quickslot1")); // running
                // Removing the object's own name CastBar leaves any other "Cast" text to fail the
                // check.
                Assert.DoesNotContain("Cast", After(output, "show HUD/CastBar", 1).Replace("CastBar", "")); // done after 6 s
                Assert.Contains("Quickslot1 colour RGBA(255.000, 255.000, 255.000, 0.078)", After(output, "show Quickslot1", 1)); // its cooldown runs
                Assert.Contains("Name \"Crushing Blow\"", After(output, "show Brute/Enemy/CastBar"));
                Assert.DoesNotContain("Crushing Blow", After(output, "show Brute/Enemy/CastBar", 1)); // My Pommel Your Face
                Assert.Contains("Name \"Guard of the Ox\"", After(output, "show HUD/CastBar", 2));
                Assert.DoesNotContain("Guard of the Ox", After(output, "show HUD/CastBar", 3)); // the brute's punch broke it
                // With its cast broken, the brute's blow lands without stunning Bob.
                Assert.DoesNotContain("Stunned", After(output, "show EffectBars"));
            }
        }

        // A level-9 Swordmaster (Greatsword of item level 50: 1 damage) completes Guard of Wrath, drags skills from every
        // line of the panel onto the bar, reaches level 10 with the Scout's Report and uses them on the bear in turn.
        [Fact]
        public void D1_TheSwordmastersGuardGivesItsEffectAndCooldownItsSkillsHitInTurnALevelAddsItsSkills()
        {
            var (server, sam) = Play(8300, "Sam", "Swordmaster", 9, itemLevel: 50, xp: 2660);
            using (server)
            using (sam)
            {
                // The first Alpha1 starts Guard of Wrath and the 7 s wait lets it complete; the
                // second press 0.5 s later must not start it again. The drags take skills from the
                // second and fifth categories onto slots 10, 8 and 6, and the panel is shown
                // before and after the level-up.
                string output = Run(sam, @"key Alpha1
wait 7
show EffectBars
key Alpha1
wait 0.5
show HUD/CastBar
key K
show SkillsWindow
drag SkillsWindow/SkillCategory(Clone)[1]/Skill(Clone)[2] Quickslot10
drag SkillsWindow/SkillCategory(Clone)[1]/Skill(Clone)[0] Quickslot8
drag SkillsWindow/SkillCategory(Clone)[4]/Skill(Clone)[2] Quickslot6
key K
" + ProgressionTests.ScoutsReport + @"
key K
show SkillsWindow
key K
hold W 2.3
key Tab
show EnemyFrame");
                // Each key gets its own Run, so each press adds one EnemyFrame show to the
                // cumulative output: show 0 comes before the first press and shows 1 to 5 after
                // each key in turn.
                foreach (string key in new[] { "Alpha9", "Alpha0", "Alpha8", "Alpha6", "Alpha7" })
                {
                    output = Run(sam, $"key {key}\nwait 1.5\nshow EnemyFrame");
                }
                // The completed guard leaves an effect of its own on the bars.
                Assert.Contains("sprite CompletedGuardOfWrath", After(output, "show EffectBars"));
                Assert.DoesNotContain("Guard of Wrath", After(output, "show HUD/CastBar")); // on its cooldown
                string panel = After(output, "show SkillsWindow");
                Assert.Matches("Name \"Protection-of-Blades\"[^>]*Break Bonds[^>]*Name \"Regeneration-of-Blades\"[^>]*Lieutenant's Litany[^>]*Name \"Wrath-of-Blades\"[^>]*Death by a Thousand Cuts[^>]*Double Down", panel);
                Assert.DoesNotContain("Enrage", panel);
                Assert.Contains("Name \"Enrage\"", After(output, "show SkillsWindow", 1)); // level 10
                for (int i = 1; i <= 5; i++) // Death by a Thousand Cuts, Sword of the Dawn, For the Throat, Double Down, Quick Slash
                {
                    // Shows i - 1 and i come just before and just after the i-th key of the loop;
                    // with weapon damage 1, each skill must still take at least 8 off. The whole
                    // output is the failure message.
                    Assert.True(Health(After(output, "show EnemyFrame", i - 1)) - Health(After(output, "show EnemyFrame", i)) >= 8, output);
                }
                // Both the client's and the server's output are searched for exception text from
                // the whole run.
                Assert.DoesNotContain("Exception", output + server.Output);
            }
        }

        [Fact]
        public void D4_ABleedTicksAndEndsFocusStacksToFiveAStunEndsInImmunityACleanseTakesTheDebuff()
        {
            var (server, aria) = Play(7924, "Aria", "Fighter", 4);
            using (server)
            using (aria)
            {
                // Make Him Bleed as the brute starts its cast; then Aria watches her effects until its stun lands.
                string output = Run(aria, ToTheBrute + "\nkey Alpha5");
                // Polling: each Run shows the effect bars once and shown counts the shows so far.
                // The loop stops at the first show that contains Stunned, or after 50 shows.
                int shown = 0;
                do output = Run(aria, "show EffectBars");
                while (!After(output, "show EffectBars", shown++).Contains("Stunned") && shown < 50);
                // stun is the index of the show that found the stun; later EffectBars shows in
                // this test are stun + 1, stun + 2 and stun + 3.
                int stun = shown - 1;
                // While Aria is stunned: Body is shown before and after holding W to see whether
                // she moved, Alpha7 is pressed to see the slot locked, and the brute's debuffs and
                // health are read. After 3 s the effects and health are read again.
                output = Run(aria, @"show Body
hold W 0.5
show Body
key Alpha7
show Quickslot7
show Target/Debuffs
show EnemyFrame
wait 3
show EffectBars
show EnemyFrame");
                Assert.Contains("sprite Stunned", After(output, "show EffectBars", stun));
                // The second line of each Body show must be the same, so no step was taken.
                Assert.Equal(After(output, "show Body").Split('\n')[1], After(output, "show Body", 1).Split('\n')[1]); // no step
                Assert.Contains("Locked", After(output, "show Quickslot7")); // no skill
                Assert.Matches("sprite MakeHimBleedBleed\n *Duration \"\\d+\"\n *Curable", After(output, "show Target/Debuffs"));
                // The effect bars after the 3 s wait, the first show after the one that found the
                // stun.
                string immune = After(output, "show EffectBars", stun + 1);
                Assert.DoesNotContain("Stunned", immune);
                Assert.Matches("sprite CCImmunity\n *Duration \"\\d+\"", immune);
                Assert.Matches("sprite ArmourBreak\n *Curable", immune);
                // Health lost across the 3 s wait, so whole ticks only.
                int bled = Health(After(output, "show EnemyFrame")) - Health(After(output, "show EnemyFrame", 1));
                Assert.True(bled > 0 && bled % 5 == 0, "bleed ticks of 5: " + bled); // 2 damage x 2.4, every 2 s, while Aria stands

                // Three Swift Blades 3.5 s apart. Run twice, they make the six that bring Focus to
                // 5 stacks, and they take long enough for the bleed to run out.
                const string swiftBlades = "key Alpha7\nwait 3.5\nkey Alpha7\nwait 3.5\nkey Alpha7\nwait 3.5";
                Run(aria, swiftBlades);
                // Only the second batch carries shows, so its effect-bar shows are stun + 2 and
                // stun + 3, and its debuff show is the second one.
                output = Run(aria, swiftBlades + @"
show EffectBars
show Target/Debuffs
key Alpha4
wait 0.5
show EffectBars");
                Assert.Matches("sprite Focus\n *Duration \"[0-9]+\"\n *Stacks \"5\"", After(output, "show EffectBars", stun + 2)); // six Swift Blades
                Assert.DoesNotContain("MakeHimBleedBleed", After(output, "show Target/Debuffs", 1)); // its 6 ticks are done
                Assert.DoesNotContain("ArmourBreak", After(output, "show EffectBars", stun + 3)); // Get Balance
            }
        }

        [Fact]
        public void D5_TheSheetShowsTheStatsRestRegeneratesAHealAddsThreat()
        {
            // The inventory holds one entry in slot 0, item 2001 in a stack of 5; the right click
            // on the inventory's first slot below uses it.
            var (server, aria) = Play(7925, "Aria", "Fighter", 4, "{\"slotID\": 0, \"itemData\": {\"itemID\": 2001, \"itemLevel\": 1, \"stackSize\": 5}}");
            using (server)
            using (aria)
            {
                string output = Run(aria, @"show HealthBar/Value
wait 1.1
show HealthBar/Value
key C
show CharacterWindow/Stats
key C
hold W 2.3
key Tab
key Alpha1
wait 0.5
key H
wait 0.5
show EnemyWindow(Clone)
key I
click InventoryWindow/Slot1 right
wait 1
show EnemyWindow(Clone)");
                // The maximum is the number after the slash of the first health show.
                int max = int.Parse(Regex.Match(After(output, "show HealthBar/Value"), "/(\\d+)\"").Groups[1].Value);
                Assert.Equal(263, max); // level 4 (153) and the sword's health (110)
                int rested = Health(After(output, "show HealthBar/Value", 1)) - Health(After(output, "show HealthBar/Value"));
                // 3 % of 263 is 7.89, counted as 8 a second, so the gain over 1.1 s is a multiple
                // of 8.
                Assert.True(rested > 0 && rested % 8 == 0, "3 % of 263 a second: " + rested);
                string sheet = After(output, "show CharacterWindow/Stats");
                Assert.Matches("Health: \\d+ / 263", sheet);
                Assert.Contains("Outgoing Damage: 100%", sheet);
                Assert.Contains("Incoming Damage: 100%", sheet);
                Assert.Contains("Critical Chance: 0%", sheet);
                Assert.Contains("Critical Multiplier: x1.5", sheet);
                Assert.Contains("Own Aggro Points: 3\"", After(output, "show EnemyWindow(Clone)"));
                // 30 % of 263 is 78.9, counted as 79: 3 + 79 = 82.
                Assert.Contains("Own Aggro Points: 82\"", After(output, "show EnemyWindow(Clone)", 1)); // + the potion's 30 % of 263
            }
        }
    }

    // The rules the combat tests rest on, on a server in this process, through the scene's effect managers and the
    // start's effect prefabs: the damage and crit formula, stacking, a damage-over-time's count, CC immunity.
    public class CombatRulesTests : OnServer
    {
        /// <summary>
        /// The spawned EffectEventManager through which each test adds effects by ID.
        /// </summary>
        readonly EffectEventManager effects;

        public CombatRulesTests()
        {
            Combat.Effects();
            GameObject managers = Make("EffectManagers");
            managers.AddComponent<NetworkObject>();
            effects = managers.AddComponent<EffectEventManager>();
            // Loaded from Resources, so IDs such as 101005 resolve to the game's own effect data.
            effects.effectDatabase = Resources.Load<EffectDatabase>("EffectDatabase");
            managers.AddComponent<EffectManagerServer>();
            // Spawn comes after all three components are on the object, so the spawn covers every
            // one of them.
            managers.GetComponent<NetworkObject>().Spawn();
        }

        // The scene's bear, spawned and run for a frame: a character that carries effects as any does.
        Enemy Bear()
        {
            // Instantiated from the bear prefab, recorded in made with the test's other objects,
            // spawned, then stepped one frame so its start-up code has run before effects are put
            // on it.
            GameObject bear = Object.Instantiate(EngineLoop.Prefab(() => Enemies.Prefab("Bear", Vector3.one)));
            made.Add(bear);
            bear.GetComponent<NetworkObject>().Spawn();
            EngineLoop.Step();
            return bear.GetComponentInChildren<Enemy>();
        }

        /// <summary>
        /// Searches down from the character's network root, where effect objects are found; it
        /// returns null once the effect is gone, which the tests use to see that an effect has
        /// ended.
        /// </summary>
        static T On<T>(Enemy enemy) where T : EffectScript => enemy.GetComponentInParent<NetworkObject>().GetComponentInChildren<T>();

        // An effect that the database does not hold, put on the enemy by the effect manager, with a duration if one is given.
        T Put<T>(Enemy enemy, float duration = 0) where T : EffectScript
        {
            EffectData data = ScriptableObject.CreateInstance<EffectData>();
            // hasDuration is set only for a positive duration, so the default 0 gives an effect
            // without a duration.
            data.hasDuration = duration > 0;
            data.effect = EngineLoop.Prefab(() =>
            {
                // The prefab is a bare object named after T, carrying a NetworkObject and a T that
                // holds the duration.
                var effect = new GameObject(typeof(T).Name);
                effect.AddComponent<NetworkObject>();
                effect.AddComponent<T>().duration.Value = duration;
                return effect;
            });
            // Handed to EffectManagerServer as the EffectData itself, since it has no ID in the
            // database, and then looked up on the enemy.
            effects.GetComponent<EffectManagerServer>().AddEffectOnCharacterStatsBaseClass(enemy, enemy, data);
            return On<T>(enemy);
        }

        // Whether an effect of type T still listens to the event (declared on the type given) of the object.
        static bool Listens<T>(Type declaring, object owner, string name) =>
            ((Delegate)declaring.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner))?.GetInvocationList().Any(h => h.Target is T) == true;

        [Fact]
        public void EveryEffectOfTheDatabaseHasItsOwnPrefabCarryingItsScript()
        {
            // Each database entry's prefab must have an EffectScript that points back to that same
            // entry, and a NetworkObject.
            foreach (EffectData data in effects.effectDatabase.effects)
            {
                Assert.Same(data, data.effect.GetComponent<EffectScript>().defaultEffectData);
                Assert.NotNull(data.effect.GetComponent<NetworkObject>());
            }
        }

        [Fact]
        public void DamageIsTheWeaponsTimesTheSkillsFactorAndOutgoingDamageTimesTheCritMultiplierOnACrit()
        {
            // A bare Fighter that is never spawned. Its Start methods are called by hand instead;
            // PlayerStatsClass.Start is non-public, so it is invoked by reflection on both class
            // components.
            GameObject g = Make("Fighter");
            g.AddComponent<NetworkObject>();
            PlayerStats stats = g.AddComponent<PlayerStats>();
            g.AddComponent<TargetSelection>();
            PlayerStatsFighter fighter = g.AddComponent<PlayerStatsFighter>();
            PlayerCombatFighter combat = g.AddComponent<PlayerCombatFighter>();
            PlayerStatsSwordmaster swordmaster = g.AddComponent<PlayerStatsSwordmaster>();
            stats.Start();
            MethodInfo start = typeof(PlayerStatsClass).GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic);
            start.Invoke(fighter, null);
            start.Invoke(swordmaster, null);
            // Fixed stats for the formula: weapon damage 10, outgoing damage 120 % (x 1.2) and
            // crit multiplier 1.5.
            stats.damage.Value = 10;
            stats.outgoingDamage.Value = 120;
            stats.critMulti.Value = 1.5f;
            int crits = 0;
            // Counts every hit the Fighter reports as critical, so a crit can be told from a plain
            // hit.
            fighter.hitCritical += (skill, id, target) => crits++;

            // The product 16.8 is expected as 17.
            Assert.Equal(17, fighter.GetSkillDamage(combat.AggressiveStrikeSkill)); // 10 x 1.2 x 1.4
            fighter.SetSTDmgBonus(4);
            // 36 times the bonus gives 126, so the bonus of 4 set above counts as 3.5.
            Assert.Equal(126, fighter.GetSkillDamage(combat.SwordOfJusticeSkill)); // 10 x 1.2 x 3, its Focus bonus at most 3.5
            // 10 x 1.2 x 8.1 = 97.2, expected as 98.
            Assert.Equal(98, swordmaster.GetSkillDamage(Resources.Load<SkillDatabase>("SkillDatabase").GetSkillByID(102006))); // Quick Slash: x 8.1
            Assert.Equal(0, crits);
            stats.critChance.Value = 1;
            // With crit chance 1 the hit crits: 16.8 x 1.5 = 25.2, expected as 26, and the counter
            // goes to 1.
            Assert.Equal(26, fighter.GetSkillDamage(combat.AggressiveStrikeSkill)); // and x 1.5
            Assert.Equal(1, crits);

            // 17 x 1.05 = 17.85. The temporary health takes 10 and is emptied, and the remaining
            // 7.85 comes off as 8, leaving 92.
            stats.incomingDamage.Value = 105;
            stats.temporaryHealth.Value = 10;
            stats.TakeDamage(17, stats);
            Assert.Equal(0, stats.temporaryHealth.Value);
            Assert.Equal(92, stats.currentHealth.Value); // 17 x 1.05, the first 10 from the temporary health
            // Second hit: 17 x 1.5 = 25.5. The temporary health takes 20 and 5.5 comes off as 6:
            // 92 - 6 = 86.
            stats.incomingDamage.Value = 150;
            stats.temporaryHealth.Value = 20;
            stats.TakeDamage(17, stats);
            Assert.Equal((0f, 86f), (stats.temporaryHealth.Value, stats.currentHealth.Value)); // 17 x 1.5, 6 past the temporary health
        }

        [Fact]
        public void AStackableEffectStacksOnOneObjectToItsMaximum()
        {
            Enemy bear = Bear();
            // Seven adds of the same effect on the same bear: the first makes the effect object,
            // and later adds only raise its stacks, which stop at 5.
            for (int i = 0; i < 7; i++) effects.AddEffectOnCharacterStatsBaseClass(bear, bear, 100007);

            Assert.Single(bear.GetComponentInParent<NetworkObject>().GetComponentsInChildren<AgilityEffectFighter>());
            Assert.Equal(5, On<AgilityEffectFighter>(bear).stackCount.Value);
            // 5 stacks x 3 % = 0.15, compared to 3 decimal places.
            Assert.Equal(0.15f, bear.attackDurationIncrease.Value, 3); // 3 % a stack
        }

        [Fact]
        public void ADamageOverTimeTicksEverySecondAndEndsAfterItsCount()
        {
            Enemy source = Bear(), target = Bear();
            source.damage.Value = 2;
            effects.AddEffectOnCharacterStatsBaseClass(target, source, 102015); // Fool's Downfall: 10 ticks of 2 x 1.5
            float full = target.currentHealth.Value;

            // After 5.5 s five ticks of 3 have landed (15), after 10.5 s all ten (30), and 1 s
            // later the effect object is gone.
            Run(5.5f);
            Assert.Equal(full - 15, target.currentHealth.Value);
            Run(5);
            Assert.Equal(full - 30, target.currentHealth.Value);
            Run(1);
            Assert.Null(On<FoolsDownfall>(target));
        }

        [Fact]
        public void HarmonysBalanceLowersItsTargetsIncomingDamage()
        {
            Enemy bear = Bear();
            effects.AddEffectOnCharacterStatsBaseClass(bear, bear, 101005);

            Assert.Equal(-5, bear.incomingDamageIncrease.Value);
        }

        [Fact]
        public void AnEffectTakesItsWholeBonusAwayOnceWhenItEnds()
        {
            Enemy bear = Bear(), other = Bear();
            // Put without a duration, so only RemoveEffect ends it.
            Enrage enrage = Put<Enrage>(bear);
            // 3.1 s covers two 1.5 s steps: 2 + 2 = 4.
            Run(3.1f);
            Assert.Equal(4, bear.outgoingDamageIncrease.Value); // 2 % every 1.5 s
            enrage.RemoveEffect();
            // Three stacks of Lethality, 15 % in all, then removed as a whole stack in one call.
            for (int i = 0; i < 3; i++) effects.AddEffectOnCharacterStatsBaseClass(other, other, 100009); // Lethality: 5 % a stack
            effects.RemoveEffectFullStackOnCharacterStatsBaseClass(other, other, 100009);
            // One second later both bonuses must be back to 0, with nothing left over and nothing
            // taken away twice.
            Run(1);
            Assert.Equal(0, bear.outgoingDamageIncrease.Value);
            Assert.Equal(0, other.outgoingDamageIncrease.Value);
        }

        // A spawned Fighter on the server whose skill and crit events the test fires; no frame runs its own scripts.
        PlayerCombatFighter Fighter()
        {
            GameObject g = Make("Fighter");
            g.AddComponent<NetworkObject>();
            g.AddComponent<PlayerStats>();
            g.AddComponent<TargetSelection>();
            g.AddComponent<PlayerStatsFighter>();
            PlayerCombatFighter combat = g.AddComponent<PlayerCombatFighter>();
            // Every script is disabled before Spawn, so no frame calls them; the test reaches them
            // only through their events.
            foreach (MonoBehaviour script in g.GetComponents<MonoBehaviour>()) script.enabled = false;
            g.GetComponent<NetworkObject>().Spawn();
            return combat;
        }

        [Fact]
        public void AFightersBuffStopsListeningToItsSkillsAndCritsWhenItRunsOutOrIsUsedUp()
        {
            PlayerCombatFighter combat = Fighter();
            PlayerStats stats = combat.GetComponent<PlayerStats>();
            PlayerStatsFighter fighter = combat.GetComponent<PlayerStatsFighter>();
            void Add(int buff) // the Fighter found as the buff's source while it starts
            {
                stats.enabled = true;
                effects.AddEffectOnCharacterStatsBaseClass(stats, stats, buff);
                stats.enabled = false;
            }
            foreach (int buff in new[] { 100003, 100004, 100006, 100008 }) Add(buff);
            // Listens reads an event's delegate field by name through reflection on the type that
            // declares it, because non-public fields of a base class are not found through a
            // derived type. A null delegate reads as not listening.
            Assert.True(Listens<SharpBladesEffectFighter>(typeof(PlayerStatsClass), fighter, "hitCritical"));
            Assert.True(Listens<TargetedAttackEffectFighter>(typeof(PlayerCombatClass), combat, "skillExecuted"));

            Run(11); // Targeted Attack, Distributed Strikes, Swift Strikes and Sharp Blades ran out
            Add(100005); // Bloodied Enemies, used up by Aggressive Strike
            // Fires the event by hand, as a use of Aggressive Strike would.
            combat.skillExecuted(combat.AggressiveStrikeSkill, stats.BaseClassID, stats);
            Assert.False(Listens<SharpBladesEffectFighter>(typeof(PlayerStatsClass), fighter, "hitCritical"));
            // No handler is left at all: every buff that subscribed to skillExecuted has let go.
            Assert.Null(combat.skillExecuted);
        }

        [Fact]
        public void AnotherCharactersImmunityLeavesAStunAndARootAndARootThatEndedListensNoMore()
        {
            Enemy stunned = Bear(), rooted = Bear(), other = Bear();
            // Three bears: one given effect 300001, one rooted for 5 s through Put, and a third
            // carrying 100017. After 1 s the first two must still hold their states.
            effects.AddEffectOnCharacterStatsBaseClass(stunned, stunned, 300001);
            Put<RootedEffectScript>(rooted, 5);
            effects.AddEffectOnCharacterStatsBaseClass(other, other, 100017);
            Run(1);
            Assert.Equal(CombatStates.Stunned, stunned.combatState.Value);
            Assert.Equal(CombatStates.Rooted, rooted.combatState.Value);

            // Five seconds later the root has ended, and its handlers on the rooted bear's
            // tookDamage and on the manager's onEffectApply must be gone.
            Run(5);
            Assert.Equal(CombatStates.None, rooted.combatState.Value);
            Assert.False(Listens<RootedEffectScript>(typeof(CharacterStatsBaseClass), rooted, "tookDamage"));
            Assert.False(Listens<RootedEffectScript>(typeof(EffectEventManager), effects, "onEffectApply"));
        }

        [Fact]
        public void APuddleGivesItsExitEffectsToACharacterThatLeavesIt()
        {
            Enemy bear = Bear();
            GameObject g = Make("Puddle");
            g.AddComponent<NetworkObject>();
            Puddle puddle = g.AddComponent<Puddle>();
            // The bear is both the puddle's owner and the character that leaves it.
            puddle.statsFromPuddle = bear;
            puddle.effectsToAddOnExit.Add(effects.GetEffectDataByID(101005)); // Harmony's Balance: -5 % incoming damage
            g.GetComponent<NetworkObject>().Spawn();
            EngineLoop.Step();
            // The trigger messages are non-public, so they are called by reflection with the
            // bear's collider, entering and then leaving, without any physics step.
            foreach (string message in new[] { "OnTriggerEnter", "OnTriggerExit" })
                typeof(Puddle).GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(puddle, new object[] { bear.GetComponentInParent<NetworkObject>().GetComponentInChildren<Collider>() });

            Assert.Equal(-5, bear.incomingDamageIncrease.Value);
        }

        [Fact]
        public void PlayersLoggingInLeaveTheEffectsOnTheServerAsTheyAre()
        {
            List<Player> players = new List<Player>();
            foreach (string name in new[] { "Aria", "Bobo" }) // each subscribed as on its spawn (before the bear's scripts)
            {
                GameObject g = Make(name);
                // Stats and Player are disabled so no frame runs them before the bear exists;
                // SubscribeEvents is non-public and called by reflection.
                g.AddComponent<PlayerStats>().enabled = false;
                players.Add(g.AddComponent<Player>());
                players[^1].playerData = new PlayerData { playerName = name };
                players[^1].enabled = false;
                typeof(Player).GetMethod("SubscribeEvents", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(players[^1], null);
            }
            Enemy bear = Bear();
            effects.AddEffectOnCharacterStatsBaseClass(bear, bear, 101005);

            players.ForEach(p => p.enabled = true); // each logs in on its first frame
            EngineLoop.Step();

            // The bear's -5 must be unchanged after both players' first frame.
            Assert.Equal(-5, bear.incomingDamageIncrease.Value);
        }

        // A spawned Swordmaster on the server with Lieutenant's Litany, ready to use; no frame runs its own scripts.
        PlayerCombatSwordmaster Swordmaster(string name)
        {
            GameObject g = Make(name);
            g.AddComponent<NetworkObject>();
            PlayerStats stats = g.AddComponent<PlayerStats>();
            g.AddComponent<TargetSelection>();
            PlayerStatsSwordmaster swordmaster = g.AddComponent<PlayerStatsSwordmaster>();
            PlayerSkillManager skills = g.AddComponent<PlayerSkillManager>();
            skills.skillDatabase = Resources.Load<SkillDatabase>("SkillDatabase");
            PlayerCombatSwordmaster combat = g.AddComponent<PlayerCombatSwordmaster>();
            combat.playerClass = PlayerClass.Swordmaster;
            // Each public Skill field is filled from the database entry whose name plus "Skill"
            // equals the field's name. A field with no such entry makes Find return null, and
            // reading .skill then throws.
            foreach (FieldInfo field in typeof(PlayerCombatSwordmaster).GetFields().Where(f => f.FieldType == typeof(Skill)))
                field.SetValue(combat, skills.skillDatabase.skills.Find(s => s.name + "Skill" == field.Name).skill);
            Make("Body", g).AddComponent<PlayerMovement>();
            // The scripts of the object and its Body child are disabled before Spawn; the Start
            // methods and the skill manager's private characterStats are then set by hand.
            foreach (MonoBehaviour script in g.GetComponentsInChildren<MonoBehaviour>()) script.enabled = false;
            g.GetComponent<NetworkObject>().Spawn();
            stats.Start();
            typeof(PlayerStatsClass).GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(swordmaster, null);
            typeof(PlayerSkillManager).GetField("characterStats", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(skills, stats);
            // Lieutenant's Litany is the one active skill, and its usability is checked with no
            // effects present.
            skills.activeSkills.Add(new ActiveSkillClass(combat.LieutenantsLitanySkill, 0));
            combat.StartMethod();
            skills.CheckAllSkillsForUsability(new HashSet<(EffectData, int)>());
            stats.UpdateStatValues();
            // Damage and health are set after UpdateStatValues, so each Swordmaster starts from
            // weapon damage 1 and 10 health.
            stats.damage.Value = 1;
            stats.currentHealth.Value = 10;
            return combat;
        }

        [Fact]
        public void LieutenantsLitanyHealsTheSelectedPlayerElseTheCasterThenCoolsDown()
        {
            PlayerCombatSwordmaster sam = Swordmaster("Sam"), aria = Swordmaster("Aria");
            PlayerStats samStats = sam.GetComponent<PlayerStats>(), ariaStats = aria.GetComponent<PlayerStats>();

            // Sam selects Aria, so his Litany goes to her, not to him.
            sam.GetComponent<TargetSelection>().SetSelectedTarget(ariaStats);
            sam.UseLieutenantsLitany();
            Assert.Equal((10f, 19f), (samStats.currentHealth.Value, ariaStats.currentHealth.Value)); // 1 x 8.1, on Aria
            aria.UseLieutenantsLitany(); // nothing selected: on herself
            // Each Litany heals 9: 10 + 9 = 19, then 19 + 9 = 28.
            Assert.Equal(28f, ariaStats.currentHealth.Value);

            // 1.5 s later Sam's Litany is still cooling down, so the press changes nothing.
            Run(1.5f);
            sam.UseLieutenantsLitany();
            Assert.Equal(28f, ariaStats.currentHealth.Value); // refused: on its 75 s cooldown
            Assert.InRange(sam.generalCombat.GetRemainingCooldown(sam.LieutenantsLitanySkill), 70, 75);
        }

        [Fact]
        public void TheQuickSlashTooltipShowsTheDamageItDeals()
        {
            PlayerStatsSwordmaster sam = Swordmaster("Sam").GetComponent<PlayerStatsSwordmaster>();
            Skill quickSlash = Resources.Load<SkillDatabase>("SkillDatabase").GetSkillCopy(102006); // as the spawned player holds it

            // The text shows 8.1 rounded up to 9.
            Assert.Equal("9 Damage", sam.GetSkillEffect(quickSlash)); // 1 x 8.1
        }

        [Fact]
        public void ATapOnASkillOfThePanelPicksNothingUpAHeldPressTakesItOntoTheMouse()
        {
            Skill skill = Resources.Load<SkillDatabase>("SkillDatabase").GetSkillByID(100000);
            GameObject g = Make("Fighter");
            g.AddComponent<NetworkObject>();
            g.AddComponent<Player>().SetPlayerClass(PlayerClass.Fighter);
            PlayerSkillManager skills = g.AddComponent<PlayerSkillManager>();
            skills.activeSkills.Add(new ActiveSkillClass(skill, 0));
            g.AddComponent<PlayerCombatFighter>().generalCombat = skills;
            // Every script so far is disabled; BringToFront is added after this, so it stays
            // enabled.
            foreach (MonoBehaviour script in g.GetComponents<MonoBehaviour>()) script.enabled = false;
            g.AddComponent<BringToFront>();
            var mouse = Make("MouseSkill", g).AddComponent<MouseQuickSlotData>();
            mouse.ItemSprite = mouse.gameObject.AddComponent<Image>();
            mouse.ItemCount = Make("Count", mouse.gameObject).AddComponent<Text>();
            var ui = Make("Skill", g).AddComponent<SkillUI>();
            ui.iconImage = ui.gameObject.AddComponent<Image>();
            ui.SetSkillData(skill);
            // The pointer-down trigger calls OnPointerDownHold, the path a held press takes.
            var down = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
            down.callback.AddListener(data => ui.OnPointerDownHold());
            ui.gameObject.AddComponent<EventTrigger>().triggers.Add(down);
            Make("EventSystem").AddComponent<EventSystem>();
            EngineLoop.Step();

            bool picked = false;
            // A plain click with Mouse0 not held: for ten frames the mouse slot must never hold
            // the skill.
            EventSystem.current.Send(ui.gameObject, "click", PointerEventData.InputButton.Left);
            // picked stays true once any frame sees the skill assigned.
            for (int i = 0; i < 10; i++, EngineLoop.Step()) picked |= mouse.assignedSkill == skill;
            Assert.False(picked);
            // Mouse0 is held across a pointer-down and 0.2 s of frames, then released; by then the
            // skill must be on the mouse and dragging.
            Input.SetKey(KeyCode.Mouse0, true);
            EventSystem.current.Send(ui.gameObject, "down", PointerEventData.InputButton.Left);
            Run(0.2f);
            Input.SetKey(KeyCode.Mouse0, false);
            Assert.Same(skill, mouse.assignedSkill);
            Assert.True(mouse.isDragging);
        }

        [Fact]
        public void AStunStopsSkillsAndEndsInImmunityThatRefusesTheNextStunUntilItEnds()
        {
            Enemy bear = Bear();
            SkillDatabase skills = Resources.Load<SkillDatabase>("SkillDatabase");
            // Asks whether a fresh active copy of the skill could be used with the bear's current
            // effects.
            bool Usable(int skill) => new ActiveSkillClass(skills.GetSkillByID(skill), 0).MeetsRequirementsForSkillUsage(bear.GetComponent<CharacterEffectManager>().activeEffects);

            // Effect 300001 on the bear sets it Stunned, as the next line checks.
            effects.AddEffectOnCharacterStatsBaseClass(bear, bear, 300001);
            Assert.Equal(CombatStates.Stunned, bear.combatState.Value);
            Assert.False(Usable(100000));
            Assert.True(Usable(100007)); // Get Balance breaks crowd control

            // Within 4 s the stun is over and an immunity effect has taken its place; a second
            // stun added now leaves no stun effect.
            Run(4);
            Assert.Equal(CombatStates.None, bear.combatState.Value);
            Assert.Null(On<StunnedEffectScript>(bear));
            Assert.NotNull(On<CCImmunityEffectScript>(bear));
            Assert.True(Usable(100000));
            effects.AddEffectOnCharacterStatsBaseClass(bear, bear, 300001);
            Assert.Null(On<StunnedEffectScript>(bear));

            // Ten seconds later the immunity has ended, and the same stun lands again.
            Run(10);
            Assert.Null(On<CCImmunityEffectScript>(bear));
            effects.AddEffectOnCharacterStatsBaseClass(bear, bear, 300001);
            Assert.Equal(CombatStates.Stunned, bear.combatState.Value);
        }
    }
}
