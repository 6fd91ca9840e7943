/*
 * Fighter trait 100012, Green spec, row 1, with up to 5 ranks: each rank adds 20 to the player's
 * health increase through playerStats.AddHealthIncrease.
 */
using Unity.Netcode;

public class HealthIncrease : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100012;
        MaxTraitRank = 5;
        row = 1;

        //Required
        spec = Spec.Green;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();

    }

    protected override void IncreaseAction()
    {
        playerStats.AddHealthIncrease(20f);
    }

    protected override void DecreaseAction()
    {
        playerStats.AddHealthIncrease(-20f);
    }

    public override void ResetTraitpoints()
    {
        // Takes back what the held ranks gave; at rank 5 this passes -100.
        playerStats.AddHealthIncrease(-(traitRank * 20f));
        base.ResetTraitpoints();
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // Applies all ranks in one call, for example 60 at rank 3.
        playerStats.AddHealthIncrease(traitRank * 20f);
        base.IncreaseSelectionLoad(amount);
    }

}
