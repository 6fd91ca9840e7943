/*
 * Fighter trait 100026, Red spec, row 2, with up to 3 ranks: each rank adds 0.02 to the player's
 * attack duration through playerStats.AddAttackDuration.
 */
using Unity.Netcode;

public class FastBaseTraitFighter : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100026;
        MaxTraitRank = 3;
        row = 2;

        //Required
        spec = Spec.Red;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();
    }

    protected override void IncreaseAction()
    {
        playerStats.AddAttackDuration(0.02f);
    }

    protected override void DecreaseAction()
    {
        playerStats.AddAttackDuration(-0.02f);
    }

    public override void ResetTraitpoints()
    {
        // Removes everything the held ranks added; at rank 3 this passes -0.06.
        playerStats.AddAttackDuration(-(traitRank * 0.02f));
        base.ResetTraitpoints();
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // Adds all ranks at once, for example 0.04 at rank 2, instead of one step per rank.
        playerStats.AddAttackDuration(traitRank * 0.02f);
        base.IncreaseSelectionLoad(amount);
    }

}
