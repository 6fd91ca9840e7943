/*
 * Fighter trait 100036, Red spec, row 4, with up to 3 ranks: it keeps statsFighter.quickFocusTier
 * equal to the rank and finisherGiveFinishedActive on while any rank is held.
 */
using Unity.Netcode;

public class QuickFocusTraitFighter : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100036;
        MaxTraitRank = 3;
        row = 4;

        //Required
        spec = Spec.Red;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();
    }

    protected override void IncreaseAction()
    {
        statsFighter.finisherGiveFinishedActive.Value = true;
        // Each rank raises the tier by one; the flag is set on every increase.
        statsFighter.quickFocusTier.Value += 1;
    }

    protected override void DecreaseAction()
    {
        statsFighter.quickFocusTier.Value -= 1;

        // The flag stays on until traitRank reaches 0; going from 2 to 1 only lowers the tier.
        if (traitRank == 0)
        {
            statsFighter.finisherGiveFinishedActive.Value = false;
        }
    }

    public override void ResetTraitpoints()
    {
        statsFighter.finisherGiveFinishedActive.Value = false;
        statsFighter.quickFocusTier.Value = 0;
        base.ResetTraitpoints();
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // A stored rank of 0 leaves both values as they are; rank 3 writes tier 3 at once.
        if (traitRank > 0)
        {
            statsFighter.finisherGiveFinishedActive.Value = true;
            statsFighter.quickFocusTier.Value = traitRank;
        }
        base.IncreaseSelectionLoad(amount);
    }

}
