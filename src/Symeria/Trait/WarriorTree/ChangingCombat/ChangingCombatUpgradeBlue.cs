/*
 * Five-rank Blue Fighter upgrade that keeps changingCombatUpgradeBlueTier equal to the trait's
 * rank. Each point added or removed moves the tier by one, reset sets it to 0, and loading a
 * selection sets it straight to the saved rank.
 */
using Unity.Netcode;
using UnityEngine;

public class ChangingCombatUpgradeBlue : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100015;
        MaxTraitRank = 5;
        row = 5;

        spec = Spec.Blue;
        playerClass = PlayerClass.Fighter;

        // Names one point in trait 100014 as this trait's requirement.
        traitRequirement.traitID = 100014;
        traitRequirement.traitPointsInTrait = 1;

        base.StartMethod();

    }

    protected override void IncreaseAction()
    {
        statsFighter.changingCombatUpgradeBlueTier.Value += 1;
    }

    protected override void DecreaseAction()
    {
        // traitRank is already the lower rank here; the tier follows it down by one.
        statsFighter.changingCombatUpgradeBlueTier.Value -= 1;
    }

    public override void ResetTraitpoints()
    {
        statsFighter.changingCombatUpgradeBlueTier.Value = 0;
        base.ResetTraitpoints();
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // Ranks 1 to 5 each map to the same tier number, so a saved rank of 3 sets tier 3. Rank 0
        // leaves the tier as it was.
        if (traitRank == 1)
        {
            statsFighter.changingCombatUpgradeBlueTier.Value = 1;
        }

        if (traitRank == 2)
        {
            statsFighter.changingCombatUpgradeBlueTier.Value = 2;
        }

        if (traitRank == 3)
        {
            statsFighter.changingCombatUpgradeBlueTier.Value = 3;
        }

        if (traitRank == 4)
        {
            statsFighter.changingCombatUpgradeBlueTier.Value = 4;
        }

        if (traitRank == 5)
        {
            statsFighter.changingCombatUpgradeBlueTier.Value = 5;
        }

        base.IncreaseSelectionLoad(amount);
    }


}
