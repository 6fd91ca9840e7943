/*
 * Builds a fighter in this process from Player, PlayerStats, PlayerLevel, PlayerStatsFighter and
 * PlayerCombatFighter, with a child trait tree whose TraitPointManager loads the fighter grid.
 * Each test then raises, lowers, loads or resets trait ranks through the trait components and
 * reads the resulting flags, tiers and modifiers from PlayerStatsFighter, along with the trait
 * points PlayerLevel has left. MakeFighter must build a new fighter for every test, because the
 * traits it loads start at rank zero with the full point budget.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    public class FighterTraitTests
    {
        // A fighter whose trait tree loads the Fighter grid as PlayerSkillManager does, with 50 trait points to spend
        internal static GameObject MakeFighter()
        {
            // A DatabaseManager is created only when none exists yet, so fighters built by later
            // tests in the same process reuse the first one.
            if (DatabaseManager.instance == null)
            {
                new GameObject("DatabaseManager").AddComponent<DatabaseManager>();
            }
            GameObject go = new GameObject("Fighter");
            Player player = go.AddComponent<Player>();
            player.characterStatsBaseClass = go.AddComponent<PlayerStats>();
            player.characterStatsBaseClass.BaseClassID = 6001;
            // Fifty points is the budget the point assertions count down from: spending 2 + 1
            // leaves 47, and spending 3 + 5 + 1 + 2 + 1 + 1 = 13 leaves 37.
            go.AddComponent<PlayerLevel>().availableTraitPoints.Value = 50;
            go.AddComponent<PlayerStatsFighter>();
            go.AddComponent<PlayerCombatFighter>();
            GameObject tree = new GameObject("TraitTree");
            tree.transform.SetParent(go.transform);
            tree.AddComponent<TraitPointsInLines>();
            TraitPointManager manager = tree.AddComponent<TraitPointManager>();
            // The tree itself is the trait holder, and it sits under the fighter, so the tests can
            // find the traits from the fighter root with GetComponentsInChildren.
            manager.traitHolder = tree;
            manager.acceptButton = new GameObject("AcceptButton").AddComponent<Button>();
            manager.acceptButton.transform.SetParent(tree.transform);
            manager.traitTransform = new GameObject("TraitSlots").AddComponent<GridLayoutGroup>().transform;
            manager.LoadGrid(TraitGrids.fighterTraits);
            // The player data is built after LoadGrid, so GetTraitData runs with the grid already
            // in place.
            player.playerData = new PlayerData { playerName = "FighterTraitTests", traitData = player.GetTraitData() };
            // Advances one frame so the new components start up before a test touches them.
            EngineLoop.Step();
            return go;
        }

        /// <summary>
        /// Each call spends one rank on the first trait of type T found under the fighter; times of
        /// zero changes nothing.
        /// </summary>
        static void Raise<T>(GameObject fighter, int times) where T : TraitClass
        {
            for (int i = 0; i < times; i++)
            {
                fighter.GetComponentInChildren<T>().IncreaseSelection();
            }
        }

        [Fact]
        public void TheWholeFighterGridLoads()
        {
            GameObject fighter = MakeFighter();

            TraitClass[] traits = fighter.GetComponentsInChildren<TraitClass>();
            // The grid may hold empty cells, so the expected count is only its non-null trait
            // types, one trait each.
            Assert.Equal(TraitGrids.fighterTraits.Cast<System.Type>().Count(t => t != null), traits.Length);
            // No two loaded traits may share a TraitID.
            Assert.Equal(traits.Length, traits.Select(t => t.TraitID).Distinct().Count());
        }

        [Fact]
        public void RaisingARankSetsItsFlagAndTier()
        {
            GameObject fighter = MakeFighter();
            PlayerStatsFighter stats = fighter.GetComponent<PlayerStatsFighter>();

            // Two ranks of Rage Frenzy give tier 2, and one of Deadly Precision turns its flag on;
            // three points are spent, which leaves 47.
            Raise<RageFrenzyTraitFighter>(fighter, 2);
            Raise<DeadlyPrecisionTraitFighter>(fighter, 1);

            Assert.True(stats.rageFrenzyActive.Value);
            Assert.Equal(2, stats.rageFrenzyTier.Value);
            Assert.True(stats.deadlyPrecisionActive.Value);
            Assert.Equal(47, fighter.GetComponent<PlayerLevel>().GetAvailableTraitPoints());
        }

        [Fact]
        public void LoweringARankToZeroClearsIt()
        {
            GameObject fighter = MakeFighter();
            PlayerStatsFighter stats = fighter.GetComponent<PlayerStatsFighter>();
            FindingGapsTraitFighter findingGaps = fighter.GetComponentInChildren<FindingGapsTraitFighter>();
            Raise<FindingGapsTraitFighter>(fighter, 2);

            // Going from rank 2 to rank 1 keeps the trait active at tier 1; only the drop to rank
            // 0 clears the flag and the tier.
            findingGaps.DecreaseSelection();
            Assert.True(stats.findingGapsActive.Value);
            Assert.Equal(1, stats.findingGapsTier.Value);

            findingGaps.DecreaseSelection();
            Assert.False(stats.findingGapsActive.Value);
            Assert.Equal(0, stats.findingGapsTier.Value);
        }

        [Fact]
        public void StrengthOfHeartLoadedAtARankHealsAsRaisedToItAndItsResetTakesItBack()
        {
            // A new fighter is built for each rank, so the modifier starts from its base every
            // time.
            foreach (int rank in new[] { 2, 3 })
            {
                GameObject fighter = MakeFighter();
                PlayerStatsFighter stats = fighter.GetComponent<PlayerStatsFighter>();
                StrengthOfHeartTraitBlue heart = fighter.GetComponentInChildren<StrengthOfHeartTraitBlue>();
                // The rank is set before the load call.
                heart.traitRank = rank; // as TraitPointManager.LoadTraitData sets a saved selection
                heart.IncreaseSelectionLoadNotProt(rank);
                // From the base of 1 that the reset returns to, rank 2 adds 0.2 and 0.3 for 1.5,
                // and rank 3 adds 1.5 more for 3; the values are compared to three decimal places.
                Assert.Equal(rank == 2 ? 1.5f : 3f, stats.StrengthofHeartHealMod.Value, 3); // 0.2 + 0.3 (+ 1.5)

                heart.ResetTrait();
                Assert.Equal(1f, stats.StrengthofHeartHealMod.Value, 3);
            }
        }

        [Fact]
        public void AResetClearsAll()
        {
            GameObject fighter = MakeFighter();
            PlayerStatsFighter stats = fighter.GetComponent<PlayerStatsFighter>();
            Raise<RageFrenzyTraitFighter>(fighter, 3);
            Raise<FindingGapsTraitFighter>(fighter, 5);
            Raise<SwiftMovementsTraitFighter>(fighter, 1);
            Raise<PainfulBleedsTraitFighter>(fighter, 2);
            Raise<CombatWithTimeTraitFighter>(fighter, 1);
            Raise<ExploitInjuriesTraitFighter>(fighter, 1);
            Assert.Equal(37, fighter.GetComponent<PlayerLevel>().GetAvailableTraitPoints());

            // as TraitPointSpecScript resets the tree (TraitResetServerRpc for each trait), here the red line
            foreach (TraitClass trait in fighter.GetComponentsInChildren<TraitClass>().Where(t => t.spec == Spec.Red))
            {
                // The point total returns to 50 only if every trait raised above belongs to the
                // red line.
                trait.ResetTrait();
            }

            Assert.False(stats.rageFrenzyActive.Value || stats.findingGapsActive.Value || stats.swiftMovementsActive.Value
                || stats.thounderousBleedSpreadActive.Value || stats.combatWithTimeActive.Value || stats.exploitInjuriesActive.Value);
            // These tiers and counts must add up to zero after the reset.
            Assert.Equal(0, stats.rageFrenzyTier.Value + stats.findingGapsTier.Value + stats.BleedCountIncrease.Value);
            Assert.Equal(50, fighter.GetComponent<PlayerLevel>().GetAvailableTraitPoints());
        }
    }
}
