/*
 * Fighter trait 100035, Red spec, row 4, with one rank: it sets statsFighter.steadyAimingActive to
 * true while the rank is held and to false when it is removed or reset.
 */
using Unity.Netcode;

public class SteadyAimingTraitFighter : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100035;
        MaxTraitRank = 1;
        row = 4;

        //Required
        spec = Spec.Red;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();
    }

    protected override void IncreaseAction()
    {
        statsFighter.steadyAimingActive.Value = true;
    }

    protected override void DecreaseAction()
    {
        statsFighter.steadyAimingActive.Value = false;
    }

    public override void ResetTraitpoints()
    {
        // Cleared without a rank check, so every reset ends with the flag off.
        statsFighter.steadyAimingActive.Value = false;
        base.ResetTraitpoints();
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // Turns the flag on from a stored rank of 1; rank 0 leaves it unchanged.
        if (traitRank == 1)
        {
            statsFighter.steadyAimingActive.Value = true;
        }
        base.IncreaseSelectionLoad(amount);
    }

}
