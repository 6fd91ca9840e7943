/*
 * Fighter trait 100025, Red spec, row 2, with 2 ranks: rank 1 sets statsFighter.BleedCountIncrease
 * to 2, and rank 2 also turns on thounderousBleedSpreadActive.
 */
using Unity.Netcode;

public class PainfulBleedsTraitFighter : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100025;
        MaxTraitRank = 2;
        row = 2;

        //Required
        spec = Spec.Red;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();
    }

    protected override void IncreaseAction()
    {
        // The branches treat traitRank as the rank after the increase: 1 means the first rank was
        // just taken, 2 means the second.
        if (traitRank == 1)
        {
            statsFighter.BleedCountIncrease.Value = 2;
        }
        else if (traitRank == 2)
        {
            statsFighter.thounderousBleedSpreadActive.Value = true;
        }
    }

    protected override void DecreaseAction()
    {
        // Here traitRank is read as the rank after removal: 1 means rank 2 was dropped, so only
        // the spread flag goes; 0 clears the bleed count.
        if (traitRank == 1)
        {
            statsFighter.thounderousBleedSpreadActive.Value = false;
        }
        else if (traitRank == 0)
        {
            statsFighter.BleedCountIncrease.Value = 0;
        }
    }

    public override void ResetTraitpoints()
    {
        statsFighter.BleedCountIncrease.Value = 0;
        statsFighter.thounderousBleedSpreadActive.Value = false;
        base.ResetTraitpoints();
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // Both checks run, so a stored rank of 2 sets the bleed count and the spread flag
        // together.
        if (traitRank >= 1)
        {
            statsFighter.BleedCountIncrease.Value = 2;
        }
        if (traitRank == 2)
        {
            statsFighter.thounderousBleedSpreadActive.Value = true;
        }
        base.IncreaseSelectionLoad(amount);
    }

}
