/*
 * Fighter trait 100024, Red spec, row 1, with one rank: it turns statsFighter.swiftMovementsActive
 * on while the rank is held and off on removal or reset.
 */
using Unity.Netcode;

public class SwiftMovementsTraitFighter : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100024;
        MaxTraitRank = 1;
        row = 1;

        //Required
        spec = Spec.Red;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();
    }

    protected override void IncreaseAction()
    {
        statsFighter.swiftMovementsActive.Value = true;
    }

    protected override void DecreaseAction()
    {
        statsFighter.swiftMovementsActive.Value = false;
    }

    public override void ResetTraitpoints()
    {
        // Forced to false, so a reset gives the same result at any rank.
        statsFighter.swiftMovementsActive.Value = false;
        base.ResetTraitpoints();
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // Sets the flag from a stored rank of 1 without going through IncreaseAction.
        if (traitRank == 1)
        {
            statsFighter.swiftMovementsActive.Value = true;
        }
        base.IncreaseSelectionLoad(amount);
    }

}
