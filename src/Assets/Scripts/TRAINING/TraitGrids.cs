/*
 * Lays out the fighter trait tree as a fixed grid of trait types, with null marking empty cells.
 */
using System;
using UnityEngine;

public static class TraitGrids
{
    /// <summary>
    /// The grid has five rows of twelve columns and is read as [row, column], so fighterTraits[0,
    /// 3] is IncDmgTraitBlue and fighterTraits[1, 0] is null. Columns 8 to 11 hold the
    /// fighter-named traits. Cells are Type objects rather than instances, so a consumer must
    /// create or look up each trait from its type.
    /// </summary>
    public static readonly Type[,] fighterTraits =
    {
        { typeof(StrengthOfHeartTraitBlue), null, null, typeof(IncDmgTraitBlue), typeof(HealthIncrease), null, null, typeof(HarmonysBalance), typeof(RageFrenzyTraitFighter), typeof(DeadlyPrecisionTraitFighter), typeof(FindingGapsTraitFighter), typeof(SwiftMovementsTraitFighter)},
        { null, typeof(FastFeetTraitBlue), null, null, null, typeof(EnfeebleBuffHeal), null, null, typeof(PainfulBleedsTraitFighter), typeof(FastBaseTraitFighter), typeof(CombatWithTimeTraitFighter), typeof(AllInTraitFighter)},
        { typeof(ChangingCombatTraitBlue), null, null, null, typeof(ChangingCombatTraitGreen), null, null, null, typeof(ExploitInjuriesTraitFighter), null, typeof(SteelBladesTraitFighter), typeof(BladeStrikeTraitFighter)},
        { null, typeof(ImpenetrableWardTraitBlue), null, null, null, null, typeof(HealOnDevBlow), null, typeof(SteadyAimingTraitFighter), typeof(QuickFocusTraitFighter), null, typeof(BladeProtectionTraitFighter)},
        { typeof(ChangingCombatUpgradeBlue), typeof(FeelThePainTraitBlue), null, typeof(CritChanceTraitBlue), typeof(ChangingCombatUpgradeGreen), typeof(LastStand), null, typeof(CritChanceTraitGreen), null, typeof(FuriousTraitFighter), typeof(LearnFromSuccessTraitFighter), null}
    };
}
