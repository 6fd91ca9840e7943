/*
 * Checks levels, XP and trait points in two ways. End to end, a client Peer against a Server on a
 * fresh data folder plays scripted input lines, and the test asserts on the UI text printed for
 * each show line and on the saved Aria.json. In process, the tests call trait and level methods
 * directly on the fighter that FighterTraitTests.MakeFighter builds. After cuts one show section
 * out of the client output, and its third argument picks a later section. TraitKeyTests runs on
 * the OnServer base, so it has a started NetworkManager, and its objects are destroyed after each
 * test.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static GameTests.Start;

namespace GameTests
{
    // Through the start (trait slots by creation order: [0] Strength of Heart, [4] Rage Frenzy,
    // [6] Finding Gaps, [11] Fast Base), then the rules of levels and traits they rest on.
    public class ProgressionTests
    {
        /// <summary>
        /// E2 to E4 start this way. E1 splits these steps so it can edit the save between creating
        /// Aria and entering the world.
        /// </summary>
        const string Play = CreateAria + "\nclick PlayButton\nwait 4";
        /// <summary>
        /// The input that opens the Elder's window. ScoutsReport uses it twice: once to take the
        /// quest and once to hand it in.
        /// </summary>
        const string Elder = "point Elder\nkey Mouse0\nkey M\nwait 1";
        // The Scout's Report from the Elder, taken to the Scout and back: 49 XP.
        internal const string ScoutsReport = Elder + "\nclick QuestRow(Clone)[1]\nclick AcceptButton\npoint Scout\nkey Mouse0\nkey M\nwait 1\nclick ContinueButton\n"
            + Elder + "\nclick CanEnd/QuestRow(Clone)\nclick CompleteButton\nwait 1";

        /// <summary>
        /// Reads Aria's save from the players folder of a data folder. The tests call it after
        /// Quit, so it holds what the server last wrote.
        /// </summary>
        static string Saved(string data) => File.ReadAllText(Path.Combine(data, "players", "Aria.json"));

        // Aria has 60 of the 100 XP of level 1 when she logs in; the Scout's Report gives 49 XP.
        [Fact]
        public void E1_QuestXpFillsTheBarAndCrossingTheCurveLevelsUp()
        {
            // Each test gets a new data folder and its own port and account, so Aria.json starts
            // from what CreateAria writes.
            string data = NewDataFolder();
            using var server = Server(7941, data);
            using var client = new Peer($"client --port 7941 --account e1 --data {data}");
            client.Send(CreateAria);
            Assert.True(client.WaitFor("Aria, Fighter"), client.Output);
            // The save is edited after the character row appears and before play, so the server
            // loads 60 XP. If the exact text "currentXP": 0, is not found, Replace changes nothing
            // and the 0.60 checks fail.
            string path = Path.Combine(data, "players", "Aria.json");
            File.WriteAllText(path, File.ReadAllText(path).Replace("\"currentXP\": 0,", "\"currentXP\": 60,"));
            // Moving the second skill into Quickslot1 before levelling sets up the
            // AggressiveStrike check below. The trait window is read once, then Aria logs out and
            // back in to read the bar from the save.
            client.Send($@"click PlayButton
wait 4
show HUD/XPBar
key K
drag SkillsWindow/SkillCategory(Clone)/Skill(Clone)[1] Quickslot1
key K
{ScoutsReport}
show HUD
key N
show TraitWindow/AvailablePoints
key N
key Escape
click EscMenu/LogoutButton
wait 6.5
click CharacterRow(Clone)
click PlayButton
wait 4
show HUD/XPBar");
            string output = client.Quit(60);

            // The first XP bar is read before any quest: 60/100 gives the 0.60 fill.
            string before = After(output, "show HUD/XPBar");
            Assert.Contains("Bar fill 0.60", before);
            Assert.Contains("Value \"60/100\"", before);
            // 60 + 49 = 109 passes the 100 of level 1 and leaves 9 XP at level 2. The next level
            // needs 100 × 2^1.5 ≈ 282.8427, and 9 / 282.84 ≈ 0.03 is the fill.
            string levelled = After(output, "show HUD");
            Assert.Contains("Level \"2\"", levelled);
            Assert.Contains("Value \"9/282.8427\"", levelled);
            Assert.Contains("Bar fill 0.03", levelled);
            Assert.Contains("Value \"71/71\"", levelled); // the health of level 2, all of it
            Assert.DoesNotContain("AggressiveStrike", levelled); // Deep Cut took its slot; the level adds only new skills
            // The single level gained gives one trait point.
            Assert.Contains("\"available TraitPoints: 1\"", After(output, "show TraitWindow/AvailablePoints"));
            Assert.Contains("Value \"9/282.8427\"", After(output, "show HUD/XPBar", 1)); // after the next log-in
        }

        [Fact]
        public void E2_ASpecChangesTheStatsAndTheResetGivesEverythingBack()
        {
            string data = NewDataFolder();
            using var server = Server(7942, data);
            using var client = new Peer($"client --port 7942 --account e2 --data {data}");
            // Picks the blue spec, adds 50 points with T, raises Strength of Heart twice and
            // accepts. Aria then logs out and back in, so the stats shown first are the ones
            // loaded from the save.
            client.Send(Play + @"
key N
key C
show SpecSelection
click BlueSpecButton
key T
click TraitSlot(Clone)[0]
click TraitSlot(Clone)[0]
click AcceptButton
wait 0.5
key Escape
key Escape
key Escape
click EscMenu/LogoutButton
wait 6.5
click CharacterRow(Clone)
click PlayButton
wait 4
key N
key C
show Stats
show TraitWindow
click ResetTraitsButton
wait 0.5
show Stats
show TraitWindow");
            string output = client.Quit(60);

            // The name shown for the blue choice in the spec window.
            Assert.Contains("BlueName \"The Steadfast Defender\"", After(output, "show SpecSelection"));
            // The stats and trait window read after the log-in, with the blue spec and two ranks.
            string chosen = After(output, "show Stats") + After(output, "show TraitWindow");
            Assert.Contains("\"Outgoing Damage: 70%\"", chosen);
            Assert.Contains("\"Critical Chance: 30%\"", chosen);
            Assert.Contains("\"Incoming Healing: 80%\"", chosen);
            Assert.Matches("StrengthOfHeart\\s+Rank \"2/3\"", chosen);
            // Once a spec is chosen, the trait window no longer holds the spec selection.
            Assert.DoesNotContain("SpecSelection", chosen);
            // The second shows come after ResetTraitsButton: stats back to base, all 50 points
            // returned, the rank at 0 and the spec choice offered again.
            string reset = After(output, "show Stats", 1) + After(output, "show TraitWindow", 1);
            Assert.Contains("\"Outgoing Damage: 100%\"", reset);
            Assert.Contains("\"Critical Chance: 0%\"", reset);
            Assert.Contains("\"available TraitPoints: 50\"", reset);
            Assert.Matches("StrengthOfHeart\\s+Rank \"0/3\"", reset);
            Assert.Contains("SpecSelection", reset);
            // The reset is written to the save, where the spec is stored as 3.
            Assert.Contains("\"playerSpec\": 3", Saved(data));
        }

        [Fact]
        public void E3_TheTreePlansRanksAcceptsThemInOrderAndTakesThemBack()
        {
            string data = NewDataFolder();
            using var server = Server(7943, data);
            using var client = new Peer($"client --port 7943 --account e3 --data {data}");
            // Red spec. Fast Base [11] is clicked first while its line holds no points, so the
            // click is refused. It is clicked again after 3 ranks of Rage Frenzy and 2 of Finding
            // Gaps make the 5 it needs. The fourth Rage Frenzy click goes past its max of 3.
            client.Send(Play + @"
key N
key T
click RedSpecButton
click TraitSlot(Clone)[11]
click TraitSlot(Clone)[4]
click TraitSlot(Clone)[4]
click TraitSlot(Clone)[4]
click TraitSlot(Clone)[4]
click TraitSlot(Clone)[6]
click TraitSlot(Clone)[6]
click TraitSlot(Clone)[11]
show TraitWindow
click AcceptButton
wait 2
show TraitWindow
click TraitSlot(Clone)[6] right
wait 2
show TraitWindow
hold W 2.3
key Tab
click Quickslot1
wait 0.5
click TraitSlot(Clone)[6]
show TraitWindow");
            string output = client.Quit();

            // Planned ranks already count before AcceptButton: 50 − 3 − 2 − 1 = 44 points left.
            string planned = After(output, "show TraitWindow");
            Assert.Matches("RageFrenzy\\s+Rank \"3/3\"", planned);
            Assert.Matches("FindingGaps\\s+Rank \"2/5\"", planned);
            Assert.Matches("FastBase\\s+Rank \"1/3\"", planned);
            Assert.Contains("\"available TraitPoints: 44\"", planned);
            // Two seconds after accepting, ranks and points are unchanged and the accept button
            // can be used out of combat.
            string accepted = After(output, "show TraitWindow", 1);
            Assert.Matches("FastBase\\s+Rank \"1/3\"", accepted);
            Assert.Contains("\"available TraitPoints: 44\"", accepted);
            Assert.DoesNotContain("not interactable", accepted);
            // A right click takes back one Finding Gaps rank, 2 → 1. Its line then holds 3 + 1 = 4
            // points, under 5, so Fast Base falls to 0 as well, and both points come back: 44 + 2
            // = 46.
            string takenBack = After(output, "show TraitWindow", 2);
            Assert.Matches("FindingGaps\\s+Rank \"1/5\"", takenBack);
            Assert.Matches("FastBase\\s+Rank \"0/3\"", takenBack); // its row lost the 5 points it needs
            Assert.Contains("\"available TraitPoints: 46\"", takenBack);
            // Walking forward, targeting with Tab and using Quickslot1 start a fight. During it
            // the accept button is disabled, and another click on Finding Gaps leaves it at 1/5.
            string inCombat = After(output, "show TraitWindow", 3); // a bear fights back
            Assert.Contains("AcceptButton not interactable", inCombat);
            Assert.Matches("FindingGaps\\s+Rank \"1/5\"", inCombat);
            // Whitespace is stripped so the match does not depend on how the save is indented.
            string saved = Regex.Replace(Saved(data), "\\s", "");
            Assert.Contains("{\"traitID\":100021,\"selection\":3}", saved);
            Assert.Contains("{\"traitID\":100026,\"selection\":0}", saved);
        }

        [Fact]
        public void E4_TheDebugKeyAdds50TraitPoints()
        {
            string data = NewDataFolder();
            using var server = Server(7944, data);
            using var client = new Peer($"client --port 7944 --account e4 --data {data}");
            // N opens the trait window and T is pressed once. Half a second later, both the
            // available and the total count read 50, and the total is also in the save.
            client.Send(Play + @"
key N
key T
wait 0.5
show TraitWindow/AvailablePoints
show TraitWindow/TotalPoints");
            string output = client.Quit();

            Assert.Contains("\"available TraitPoints: 50\"", After(output, "show TraitWindow/AvailablePoints"));
            Assert.Contains("\"total TraitPoints: 50\"", After(output, "show TraitWindow/TotalPoints"));
            Assert.Contains("\"totalTraitPoints\": 50", Saved(data));
        }

        // The rules, in-process on the Fighter of FighterTraitTests (50 trait points, no spec).
        static T Trait<T>(GameObject fighter) where T : TraitClass => fighter.GetComponentInChildren<T>();

        /// <summary>
        /// The points still free to spend; each rank raised takes one.
        /// </summary>
        static int Points(GameObject fighter) => fighter.GetComponent<PlayerLevel>().GetAvailableTraitPoints();

        [Fact]
        public void ARankCostsAPointUpToTheMaxRankAndNeedsAPointLeft()
        {
            GameObject fighter = FighterTraitTests.MakeFighter();
            DeadlyPrecisionTraitFighter precision = Trait<DeadlyPrecisionTraitFighter>(fighter);

            // Deadly Precision stops at rank 1, so the second call changes nothing and only one
            // point is spent: 50 → 49.
            precision.IncreaseSelection();
            precision.IncreaseSelection();
            Assert.Equal(1, precision.traitRank);
            Assert.Equal(49, Points(fighter));

            // With the free points set straight to 0 on the network variable, a rank of another
            // trait is refused.
            fighter.GetComponent<PlayerLevel>().availableTraitPoints.Value = 0;
            Trait<RageFrenzyTraitFighter>(fighter).IncreaseSelection();
            Assert.Equal(0, Trait<RageFrenzyTraitFighter>(fighter).traitRank);
        }

        [Fact]
        public void ARankRaisedAndXpShortOfALevelAreSavedAtOnce()
        {
            GameObject fighter = FighterTraitTests.MakeFighter();
            // The data folder is set after MakeFighter and before any rank, so the save written on
            // each rank lands in a fresh FighterTraitTests.json.
            DatabaseManager.dataFolder = NewDataFolder();
            string path = Path.Combine(DatabaseManager.dataFolder, "players", "FighterTraitTests.json");

            Trait<DeadlyPrecisionTraitFighter>(fighter).IncreaseSelection(); // as TraitLeftClickedServerRpc does
            Assert.Contains("{\"traitID\":100022,\"selection\":1}", Regex.Replace(File.ReadAllText(path), "\\s", ""));

            PlayerLevel level = fighter.GetComponent<PlayerLevel>();
            // LoadPlayerData reads level 1 from playerData. The 40 XP then stays under the 100 of
            // level 1 with no level-up, and the XP is written at once.
            fighter.GetComponent<Player>().playerData.playerLevel = 1;
            level.LoadPlayerData();
            level.AddXPServerRpc(40);
            Assert.Contains("\"currentXP\": 40,", File.ReadAllText(path));
        }

        [Fact]
        public void ARowNeedsFivePointsPerRowAboveInItsOwnLine()
        {
            GameObject fighter = FighterTraitTests.MakeFighter();
            FastBaseTraitFighter fastBase = Trait<FastBaseTraitFighter>(fighter);
            for (int i = 0; i < 5; i++) Trait<HealthIncrease>(fighter).IncreaseSelection(); // the green line
            // Four ranks in Fast Base's own line, one short of five, so its rank is refused.
            for (int i = 0; i < 4; i++) Trait<FindingGapsTraitFighter>(fighter).IncreaseSelection();

            fastBase.IncreaseSelection();
            Assert.Equal(0, fastBase.traitRank);

            // One Rage Frenzy rank makes five in that line, and the same call now succeeds.
            Trait<RageFrenzyTraitFighter>(fighter).IncreaseSelection();
            fastBase.IncreaseSelection();
            Assert.Equal(1, fastBase.traitRank);

            // Removing that rank drops the line back to four, so MeetsReqs reports false.
            Trait<RageFrenzyTraitFighter>(fighter).DecreaseSelection();
            Assert.False(fastBase.MeetsReqs()); // the server resets it on its next frame
        }

        [Fact]
        public void ASpecOrARequiredTraitMustBeThere()
        {
            GameObject fighter = FighterTraitTests.MakeFighter();
            RageFrenzyTraitFighter rage = Trait<RageFrenzyTraitFighter>(fighter);
            // The spec requirement is set by hand on this trait. With no spec chosen, the first
            // call is refused.
            rage.requiredSpec = Spec.Red;
            rage.IncreaseSelection();
            Assert.Equal(0, rage.traitRank);
            // SetPlayerSpec to Red meets the requirement, and the same call now raises the rank.
            fighter.GetComponent<Player>().SetPlayerSpec(Spec.Red);
            rage.IncreaseSelection();
            Assert.Equal(1, rage.traitRank);

            // Changing Combat Upgrade (green, row 5) needs a rank of Changing Combat; its line is filled by hand,
            // as the green line alone holds too few ranks for row 5.
            ChangingCombatUpgradeGreen upgrade = Trait<ChangingCombatUpgradeGreen>(fighter);
            // Setting rank 20 on the field costs no points. It only fills the line for the row
            // check, so the Changing Combat rank is the only thing still missing.
            Trait<HealthIncrease>(fighter).traitRank = 20;
            upgrade.IncreaseSelection();
            Assert.Equal(0, upgrade.traitRank);
            Trait<ChangingCombatTraitGreen>(fighter).IncreaseSelection();
            upgrade.IncreaseSelection();
            Assert.Equal(1, upgrade.traitRank);
        }

        [Fact]
        public void CrossingTheCurveLevelsUpAndGivesAPointUpToTheCap()
        {
            GameObject fighter = FighterTraitTests.MakeFighter();
            fighter.AddComponent<Unity.Netcode.NetworkObject>(); // the level-up heal looks for the body under it
            new GameObject("Body").AddComponent<PlayerMovement>().transform.SetParent(fighter.transform);
            PlayerLevel level = fighter.GetComponent<PlayerLevel>();
            // LoadPlayerData reads level 1 from playerData, which sets the XP needed to 100 before
            // any XP is added.
            fighter.GetComponent<Player>().playerData.playerLevel = 1;
            level.LoadPlayerData();
            EngineLoop.Step();

            // 150 − 100 leaves 50 at level 2. The next level needs 100 × 2^1.5 ≈ 282.84, which is
            // compared as the same float expression.
            level.AddXP(150);
            Assert.Equal(2, level.GetCurrentLevel());
            Assert.Equal(50, level.GetCurrentXP());
            Assert.Equal(100 * Mathf.Pow(2, 1.5f), level.GetXpToNextLevel());
            Assert.Equal(1, level.GetAvailableTraitPoints());

            // 200,000 XP runs to levelCap. There, current XP is held at 0 and the total points
            // stop at 9.
            level.AddXP(100000);
            level.AddXP(100000);
            Assert.Equal(PlayerLevel.levelCap, level.GetCurrentLevel());
            Assert.Equal(0, level.GetCurrentXP());
            Assert.Equal(9, level.GetTotalTraitPoints());

            fighter.GetComponent<Player>().playerData.playerLevel = 3; // as a level 3 character logs in
            level.LoadPlayerData();
            // The XP needed comes from the loaded level: 100 × 3^1.5 ≈ 519.6.
            Assert.Equal(100 * Mathf.Pow(3, 1.5f), level.GetXpToNextLevel());
        }
    }

    // The debug key on a peer, in-process on a server: the player object the peer owns takes the points, another one not.
    public class TraitKeyTests : OnServer
    {
        /// <summary>
        /// Builds a character holding a PlayerLevel. Only a spawned one gets a NetworkObject,
        /// spawned by the server, which owns it; the other has none.
        /// </summary>
        PlayerLevel Character(string name, bool spawned)
        {
            GameObject g = Make(name);
            PlayerLevel level = g.AddComponent<PlayerLevel>();
            if (spawned) g.AddComponent<Unity.Netcode.NetworkObject>().Spawn(); // by this peer, its owner
            g.AddComponent<Player>().playerData = new PlayerData { playerName = name }; // its saved data, no script of it runs
            g.GetComponent<Player>().enabled = false;
            return level;
        }

        [Fact]
        public void OnlyTheOwnedPlayerTakesThePointsOfTheKey()
        {
            // A DatabaseManager object and a fresh data folder, for the save written when the
            // points are added.
            Make("DatabaseManager").AddComponent<DatabaseManager>();
            DatabaseManager.dataFolder = NewDataFolder();
            PlayerLevel own = Character("Aria", true), other = Character("Bobo", false);
            // One step before the key, so the new components have run a frame.
            EngineLoop.Step();

            // T is held for one step and released on the next, which makes one press. The owned
            // character gets 50, the other none.
            Input.SetKey(KeyCode.T, true);
            EngineLoop.Step();
            Input.SetKey(KeyCode.T, false);
            EngineLoop.Step();

            Assert.Equal((50, 0), (own.GetAvailableTraitPoints(), other.GetAvailableTraitPoints()));
        }
    }
}
