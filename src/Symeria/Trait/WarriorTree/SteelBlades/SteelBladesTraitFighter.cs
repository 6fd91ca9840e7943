/*
 * Fighter trait 100030, Red spec, row 3, with up to 3 ranks: each rank adds 2 to outgoing damage
 * through playerStats.AddOutgoingDamageIncrease.
 */
using Unity.Netcode;

public class SteelBladesTraitFighter : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100030;
        MaxTraitRank = 3;
        row = 3;

        //Required
        spec = Spec.Red;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();
    }

    protected override void IncreaseAction()
    {
        playerStats.AddOutgoingDamageIncrease(2f);
    }

    protected override void DecreaseAction()
    {
        playerStats.AddOutgoingDamageIncrease(-2f);
    }

    public override void ResetTraitpoints()
    {
        // Undoes all the ranks held; at rank 3 this passes -6.
        playerStats.AddOutgoingDamageIncrease(-(traitRank * 2f));
        base.ResetTraitpoints();
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // Applies every rank in one call, for example 4 at rank 2.
        playerStats.AddOutgoingDamageIncrease(traitRank * 2f);
        base.IncreaseSelectionLoad(amount);
    }

}
