/*
 * Fighter trait 100022, Red spec, row 1, with one rank: it sets statsFighter.deadlyPrecisionActive
 * to true while the rank is held and to false when it is removed or reset.
 */
using Unity.Netcode;

public class DeadlyPrecisionTraitFighter : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100022;
        MaxTraitRank = 1;
        row = 1;

        //Required
        spec = Spec.Red;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();
    }

    protected override void IncreaseAction()
    {
        statsFighter.deadlyPrecisionActive.Value = true;
    }

    protected override void DecreaseAction()
    {
        statsFighter.deadlyPrecisionActive.Value = false;
    }

    public override void ResetTraitpoints()
    {
        // Cleared without checking the rank, so a reset always ends with the flag off.
        statsFighter.deadlyPrecisionActive.Value = false;
        base.ResetTraitpoints();
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // Applies a stored rank directly; rank 0 leaves the flag untouched.
        if (traitRank == 1)
        {
            statsFighter.deadlyPrecisionActive.Value = true;
        }
        base.IncreaseSelectionLoad(amount);
    }

}
