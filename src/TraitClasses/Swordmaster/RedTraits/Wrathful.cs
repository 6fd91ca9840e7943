/*
 * A one-rank Red-line trait that only turns the WrathfulTrait flag on or off when the rank is
 * gained, lost, reset or loaded. Points and client sync are left to TraitClass.
 */
using Unity.Netcode;
using UnityEngine;

public class Wrathful : TraitClass
{
    

    public bool WrathfulTrait;

    #region startmethods
    public override void StartMethod()
    {
        MaxTraitRank = 1;
        spec = Spec.Red;
        row = 1;
        base.StartMethod();
    }

    #endregion

    #region Setting Methods

    protected override void IncreaseAction()
    {
        WrathfulTrait = true;

    }
    protected override void DecreaseAction()
    {
        WrathfulTrait = false;

    }
    public override void ResetTraitpoints()
    {
        WrathfulTrait = false;
        base.ResetTraitpoints();
    }
    protected override void IncreaseSelectionLoad(int amount)
    {
        // Load sets the flag only for a saved rank of 1; rank 0 leaves it unchanged.
        if (traitRank == 1)
        {
            WrathfulTrait = true;
        }
        base.IncreaseSelectionLoad(amount);
    }
    #endregion

}
