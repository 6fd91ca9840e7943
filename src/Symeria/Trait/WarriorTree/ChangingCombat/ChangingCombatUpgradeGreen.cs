/*
 * Five-rank Green Fighter upgrade that mirrors its rank in changingCombatUpgradeGreenTier. A point
 * changes the tier by one, reset returns it to 0, and a loaded selection writes the saved rank
 * straight into it.
 */
using Unity.Netcode;
using UnityEngine;

public class ChangingCombatUpgradeGreen : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100008;
        MaxTraitRank = 5;
        row = 5;

        //Required
        spec = Spec.Green;
        playerClass = PlayerClass.Fighter;

        // Names one point in trait 100007 as this trait's requirement.
        traitRequirement.traitID = 100007;
        traitRequirement.traitPointsInTrait = 1;

        base.StartMethod();

    }

    protected override void IncreaseAction()
    {
        statsFighter.changingCombatUpgradeGreenTier.Value += 1;      
    }

    protected override void DecreaseAction()
    {
        statsFighter.changingCombatUpgradeGreenTier.Value -= 1;     
    }

    public override void ResetTraitpoints()
    {
        // Zeroed before the base reset runs.
        statsFighter.changingCombatUpgradeGreenTier.Value = 0;
        base.ResetTraitpoints();

    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // The tier is set to the saved rank for ranks 1..5. For example, rank 4 gives tier 4. A
        // rank of 0 leaves the tier untouched.
        if (traitRank == 1)
        {
            statsFighter.changingCombatUpgradeGreenTier.Value = 1;
        }

        if (traitRank == 2)
        {
            statsFighter.changingCombatUpgradeGreenTier.Value = 2;
        }

        if (traitRank == 3)
        {
            statsFighter.changingCombatUpgradeGreenTier.Value = 3;
        }

        if (traitRank == 4)
        {
            statsFighter.changingCombatUpgradeGreenTier.Value = 4;
        }

        if (traitRank == 5)
        {
            statsFighter.changingCombatUpgradeGreenTier.Value = 5;
        }

        base.IncreaseSelectionLoad(amount);
    }


}
