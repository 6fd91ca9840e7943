/*
 * Tests quests in two ways. Scripted client runs against a server on a fresh data folder assert on
 * the shown quest windows, XP bar and inventory. QuestRuleTests, on the OnServer base, builds a
 * spawned GameEventsManager, a QuestManagerServer, a DatabaseManager and one player. It then
 * raises kills and talks through GameEventsManager.Instance and checks quest states and the saved
 * Aria.json. Quests are looked up by id through QuestManagerPlayer.GetQuestById and started either
 * the way the accept call does it or through AcceptQuestServerRpc itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Unity.Netcode;
using UnityEngine;
using Xunit;
using static GameTests.Start;
using Object = UnityEngine.Object;

namespace GameTests
{
    // Through the start: the Elder's quests, the bears and the Scout, the quest window and the quest log.
    public class QuestsTests
    {
        /// <summary>
        /// The same Elder input as in ProgressionTests: it opens the Elder's quest window.
        /// </summary>
        const string Elder = "point Elder\nkey Mouse0\nkey M\nwait 1";

        [Fact]
        public void G1_TheElderOffersWhatAriaMayStartTheBearsCountAndTheRewardsComeAfterALogOut()
        {
            string data = NewDataFolder();
            using var server = Server(7960, data);
            using var client = new Peer($"client --port 7960 --account g1 --data {data}");
            // Waits for the character row, so the save exists before Arm changes it.
            client.Send(CreateAria);
            Assert.True(client.WaitFor("Aria, Fighter"), client.Output);
            Arm(data, "Aria", 1000);
            // Accepts the first offered quest, walks to the bears, targets with Tab and attacks
            // with Alpha1. The quest log is read after the first bear and again after the second.
            // After a log-out and log-in, the XP bar and inventory are shown before and after
            // CompleteButton.
            client.Send($@"click PlayButton
wait 4
{Elder}
show QuestSelectionWindow
click QuestRow(Clone)
click AcceptButton
hold W 2.3
key Tab
key Alpha1
wait 1
key L
click QuestLogRow(Clone)
show QuestInfo
key L
hold D 0.4
hold W 3
wait 1
key Tab
key Alpha2
wait 1
key L
show QuestInfo
key L
key Escape
click EscMenu/LogoutButton
wait 2
click CharacterRow(Clone)
click PlayButton
wait 4
{Elder}
show QuestSelectionWindow
key I
show InventoryWindow
key I
click CanEnd/QuestRow(Clone)
show XPBar
click CompleteButton
wait 1
show XPBar
key I
show InventoryWindow
key I
{Elder}
show CanStart");
            // Waits for the second connection and the last show before quitting, so the output
            // holds every section asserted below.
            Assert.True(client.WaitFor("as client 2") && client.WaitFor("> show CanStart"), client.Output);
            string output = client.Quit();

            // The first quest window lists both level 1 quests.
            string offered = After(output, "show QuestSelectionWindow", 0);
            Assert.Contains("\"[1] Bear Hunt\"", offered);
            Assert.Contains("\"[1] The Scout's Report\"", offered);
            Assert.DoesNotContain("Bear Den", offered);                                      // it needs the hunt done
            Assert.Contains("QuestTarget \"Test target\"", After(output, "show QuestInfo", 0)); // one bear: still hunting
            Assert.Contains("QuestTarget \"Return to the Elder.\"", After(output, "show QuestInfo", 1));
            // After the log-in, Bear Hunt sits under CanEnd, ready to finish.
            Assert.Matches("CanEnd\n +QuestRow\\(Clone\\)\n +Text \"\\[1\\] Bear Hunt\"", After(output, "show QuestSelectionWindow", 1));
            // Parses the current XP, the number before the slash, from the nth XP bar shown. Index
            // 0 is before CompleteButton and 1 is after it.
            int Xp(int nth) => int.Parse(Regex.Match(After(output, "show XPBar", nth), "Value \"(\\d+)/").Groups[1].Value);
            Assert.True(Xp(1) > Xp(0), output);
            int Potions(int nth) // a slot of one shows no count
            {
                // No HealthPotion slot counts as 0, a slot without a count as 1, and otherwise the
                // count is used: Count "4" gives 4.
                Match slot = Regex.Match(After(output, "show InventoryWindow", nth), "Icon sprite HealthPotion\n +Count(?: \"(\\d+)\")?");
                return !slot.Success ? 0 : slot.Groups[1].Success ? int.Parse(slot.Groups[1].Value) : 1;
            }
            // The two inventory shows bracket only CompleteButton, so any bear drops are already
            // in the first one and the reward adds exactly 3.
            Assert.Equal(Potions(0) + 3, Potions(1));                                          // the bears may drop one too
            // With Bear Hunt finished, talking to the Elder again offers The Bear Den under
            // CanStart.
            Assert.Contains("\"[2] The Bear Den\"", After(output, "show CanStart"));
        }

        [Fact]
        public void G2_TheLogListsTheQuestsInProgressAndReadyToFinishWithTheirDetails()
        {
            string data = NewDataFolder();
            using var server = Server(7961, data);
            using var client = new Peer($"client --port 7961 --account g2 --data {data}");
            // Takes the second offered quest, the Scout's Report, and opens its log entry. Aria
            // then talks to the Scout and hands the quest in to the Elder. The log is shown before
            // and after the Scout, and the quest list at the end.
            client.Send(CreateAria + $@"
click PlayButton
wait 4
{Elder}
click QuestRow(Clone)[1]
click AcceptButton
key L
click QuestLogRow(Clone)
show QuestLog
key L
point Scout
key Mouse0
key M
wait 1
click ContinueButton
key L
show QuestLog
key L
{Elder}
click CanEnd/QuestRow(Clone)
click CompleteButton
wait 1
key L
show QuestList");
            // Quit comes only after the last show, so the final quest list is in the output.
            Assert.True(client.WaitFor("> show QuestList"), client.Output);
            string output = client.Quit();

            // The first QuestLog show comes before the Scout, the second after.
            string inProgress = After(output, "show QuestLog", 0), ready = After(output, "show QuestLog", 1);
            // One accepted quest fills the only quest slot.
            Assert.Contains("\"1/1 Questslots used\"", inProgress);
            Assert.Contains("QuestLogRow(Clone)\n        Text \"[1] The Scout's Report\"", inProgress);
            Assert.Contains("QuestTarget \"Test target\"", inProgress); // the game's own text for a step's target
            Assert.Contains("QuestDifficulty \"Quest Difficulty: 1\"", inProgress);
            // Any XP reward of 1 or more, wrapped in the green color tag.
            Assert.Matches("XPReward \"<color=#00FF00>[1-9][0-9]* XP</color>\"", inProgress);
            Assert.Contains("Name \"Leather Boots\"", inProgress);
            Assert.Contains("[1] The Scout's Report", ready);
            Assert.Contains("QuestTarget \"Return to the Elder.\"", ready);
            Assert.DoesNotContain("Scout's Report", After(output, "show QuestList")); // finished: gone from the log
        }

        [Fact]
        public void G2_OfTwoQuestsInTheLogTheSelectedOneShowsItsTarget()
        {
            string data = NewDataFolder();
            using var server = Server(7968, data);
            using var client = new Peer($"client --port 7968 --account g2-two --data {data}");
            client.Send(CreateAria);
            Assert.True(client.WaitFor("Aria, Fighter"), client.Output);
            // progress holds one condition, index 0, at progress 0. Replace("0}", "2}") changes
            // only currentProgress, since conditionIndex 0 is followed by a comma. So Bear Hunt is
            // saved with state 3 and progress 2, and the Scout's Report with state 2 and progress
            // 0.
            string path = Path.Combine(data, "players", "Aria.json"), progress = "\"conditionProgressList\": [{\"conditionIndex\": 0, \"currentProgress\": 0}]";
            // The save's "questData": null is swapped for this two-quest list before play, so both
            // quests are loaded into the log.
            File.WriteAllText(path, File.ReadAllText(path).Replace("\"questData\": null", "\"questData\": {\"questData\": ["
                + $"{{\"id\": \"BearHunt\", \"currentQuestState\": 3, {progress.Replace("0}", "2}")}}}, {{\"id\": \"ScoutReport\", \"currentQuestState\": 2, {progress}}}]}}"));
            // Without opening any quest window, the first log row is clicked; the assertions show
            // that row is Bear Hunt.
            client.Send("click PlayButton\nwait 4\nkey L\nclick QuestLogRow(Clone)\nwait 0.5\nshow QuestInfo");
            Assert.True(client.WaitFor("> show QuestInfo"), client.Output);
            string output = client.Quit();

            Assert.Contains("QuestName \"Bear Hunt\"", After(output, "show QuestInfo"));
            Assert.Contains("QuestTarget \"Return to the Elder.\"", After(output, "show QuestInfo")); // not the other quest's
        }
    }

    // The quest rules through the game's own classes on a server: kill and talk conditions, steps, requirements, saving.
    public class QuestRuleTests : OnServer
    {
        readonly PlayerStats player;
        readonly QuestManagerPlayer quests;

        /// <summary>
        /// GameEventsManager is spawned before use. QuestManagerServer and DatabaseManager are made
        /// before the player, and the data folder is set so quest saves go to a fresh Aria.json.
        /// </summary>
        public QuestRuleTests()
        {
            GameObject events = Make("GameEventsManager");
            events.AddComponent<NetworkObject>();
            events.AddComponent<GameEventsManager>();
            events.GetComponent<NetworkObject>().Spawn();
            Make("QuestManagerServer").AddComponent<QuestManagerServer>();
            Make("DatabaseManager").AddComponent<DatabaseManager>();
            DatabaseManager.dataFolder = NewDataFolder();
            GameObject g = Make("Player");
            g.AddComponent<Player>().playerData = new PlayerData { playerName = "Aria", playerLevel = 1 };
            player = g.AddComponent<PlayerStats>();
            // 7 is the value the talk test passes as its first argument.
            player.BaseClassID = 7;
            g.AddComponent<PlayerLevel>();
            quests = g.AddComponent<QuestManagerPlayer>();
        }

        // As AcceptQuestServerRpc starts a quest for the player.
        Quest Accept(string id) => Accept(quests, player, id);

        /// <summary>
        /// Starts a quest without the server's accept checks, so no requirement, offer or cap stops
        /// it. The player is set before StartInitialQuestStep. An unknown id gives null and then
        /// fails on the next line.
        /// </summary>
        static Quest Accept(QuestManagerPlayer quests, PlayerStats player, string id)
        {
            Quest quest = quests.GetQuestById(id);
            quest.player = player;
            quest.state = QuestState.IN_PROGRESS;
            quest.StartInitialQuestStep();
            return quest;
        }

        /// <summary>
        /// Reads the saved entry for one quest from Aria.json. Find gives null when that quest was
        /// never saved.
        /// </summary>
        QuestData Saved(string id) => JsonConvert.DeserializeObject<PlayerData>(File.ReadAllText(Path.Combine(DatabaseManager.dataFolder, "players", "Aria.json")))
            .questData.questData.Find(q => q.id == id);

        [Fact]
        public void OnlyThePlayersKillsOfTheNamedEnemyCountAndEachIsSaved()
        {
            Quest hunt = Accept("BearHunt");
            var bear = Resources.Load<EnemyStatsSO>("Enemies/Bear");
            // A wolf made on the spot with entityID 2, not the loaded Bear, so its death must not
            // count.
            var wolf = ScriptableObject.CreateInstance<EnemyStatsSO>();
            wolf.entityID = 2;
            var byPlayer = new List<CharacterStatsBaseClass> { player };

            // Three deaths: the wolf by the player, a bear with an empty killer list, and a bear
            // by the player. Only the last one counts, which gives progress 1.
            GameEventsManager.Instance.EnemyDied(byPlayer, wolf);
            GameEventsManager.Instance.EnemyDied(new List<CharacterStatsBaseClass>(), bear);
            GameEventsManager.Instance.EnemyDied(byPlayer, bear);
            Assert.Equal((QuestState.IN_PROGRESS, 1), (hunt.state, hunt.activeStep.conditions[0].currentProgress));
            // The save made after the first kill already holds it. This snapshot is reused at the
            // end.
            QuestData saved = Saved("BearHunt");
            Assert.Equal((QuestState.IN_PROGRESS, 1), (saved.currentQuestState, saved.conditionProgressList[0].currentProgress));

            // The second bear meets the condition, so the state moves to CAN_FINISH and is saved
            // too.
            GameEventsManager.Instance.EnemyDied(byPlayer, bear);
            Assert.Equal(QuestState.CAN_FINISH, hunt.state);
            Assert.Equal(QuestState.CAN_FINISH, Saved("BearHunt").currentQuestState);

            // Loading the earlier snapshot into a new Quest restores that snapshot's state and
            // progress, not the live quest's.
            var loaded = new Quest(hunt.info);
            loaded.LoadActiveState(saved);
            Assert.Equal((QuestState.IN_PROGRESS, 1), (loaded.state, loaded.activeStep.conditions[0].currentProgress));
        }

        [Fact]
        public void ASecondPlayerOnTheQuestLeavesTheFirstOnesKillsToHer()
        {
            Quest hunt = Accept("BearHunt");
            // Bobo has his own QuestManagerPlayer and BaseClassID 8 and takes the same quest. Both
            // kills name only Aria.
            GameObject g = Make("Bobo");
            g.AddComponent<Player>().playerData = new PlayerData { playerName = "Bobo", playerLevel = 1 };
            PlayerStats bobo = g.AddComponent<PlayerStats>();
            bobo.BaseClassID = 8;
            g.AddComponent<PlayerLevel>();
            Quest bobosHunt = Accept(g.AddComponent<QuestManagerPlayer>(), bobo, "BearHunt");
            var bear = Resources.Load<EnemyStatsSO>("Enemies/Bear");

            GameEventsManager.Instance.EnemyDied(new List<CharacterStatsBaseClass> { player }, bear);
            GameEventsManager.Instance.EnemyDied(new List<CharacterStatsBaseClass> { player }, bear);

            Assert.Equal(QuestState.CAN_FINISH, hunt.state);
            Assert.Equal(QuestState.CAN_FINISH, Saved("BearHunt").currentQuestState);
            // Bobo's copy gets none of the kills.
            Assert.Equal((QuestState.IN_PROGRESS, 0), (bobosHunt.state, bobosHunt.activeStep.conditions[0].currentProgress));
        }

        [Fact]
        public void ATalkStepCompletesOnlyWithTheNamedNPCForItsQuest()
        {
            Quest report = Accept("ScoutReport");

            // The first argument, 7, matches the player's BaseClassID set in the constructor.
            GameEventsManager.Instance.NPCTalkedToServerRpc(7, 101, "ScoutReport"); // the Elder is not the one
            GameEventsManager.Instance.NPCTalkedToServerRpc(7, 102, "BearHunt");    // another quest's talk
            Assert.Equal(QuestState.IN_PROGRESS, report.state);

            // The right NPC and the right quest id complete the talk step.
            GameEventsManager.Instance.NPCTalkedToServerRpc(7, 102, "ScoutReport");
            Assert.Equal(QuestState.CAN_FINISH, report.state);
        }

        [Fact]
        public void TheServerStartsOnlyAnOfferedQuestUpToTheCapAndFinishesOnlyAReadyOne()
        {
            GameObject g = Make("Quests", player.gameObject); // spawned: its client calls go to the clients
            g.AddComponent<NetworkObject>();
            QuestManagerPlayer mine = g.AddComponent<QuestManagerPlayer>();
            g.GetComponent<NetworkObject>().Spawn();
            // CheckRequirements sets the starting states before any accept.
            mine.CheckRequirements();

            mine.AcceptQuestServerRpc("BearDen"); // it needs the hunt done
            mine.AcceptQuestServerRpc("BearHunt");
            GameEventsManager.Instance.EnemyDied(new List<CharacterStatsBaseClass> { player }, Resources.Load<EnemyStatsSO>("Enemies/Bear"));
            // The second accept of a quest already in progress leaves its one kill in place.
            mine.AcceptQuestServerRpc("BearHunt");
            mine.AcceptQuestServerRpc("ScoutReport"); // one quest at a time
            mine.CompleteQuestServerRpc("BearHunt");  // one bear of two

            // Only Bear Hunt became active, at one kill; the refused quests keep their earlier
            // states.
            Quest hunt = mine.GetQuestById("BearHunt");
            Assert.Equal((QuestState.IN_PROGRESS, 1), (hunt.state, hunt.activeStep.conditions[0].currentProgress));
            Assert.Equal(QuestState.REQUIREMENTS_NOT_MET, mine.GetQuestById("BearDen").state);
            Assert.Equal(QuestState.CAN_START, mine.GetQuestById("ScoutReport").state);
            Assert.Single(mine.activeQuests);
        }

        [Fact]
        public void AQuestIsOfferedOnceItsPrerequisiteIsFinished()
        {
            // Bear Hunt is offered at once, while Bear Den waits for its prerequisite.
            quests.CheckRequirements();
            Assert.Equal(QuestState.CAN_START, quests.GetQuestById("BearHunt").state);
            Assert.Equal(QuestState.REQUIREMENTS_NOT_MET, quests.GetQuestById("BearDen").state);

            // CheckRequirements is called again after the state change, before Bear Den is read.
            quests.ChangeQuestState("BearHunt", QuestState.FINISHED);
            quests.CheckRequirements();
            Assert.Equal(QuestState.CAN_START, quests.GetQuestById("BearDen").state);
        }
    }
}
