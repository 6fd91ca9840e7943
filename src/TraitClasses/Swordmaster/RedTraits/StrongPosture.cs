/*
 * A one-rank Red-line trait that only turns the StrongPostureTrait flag on or off when the rank is
 * gained, lost, reset or loaded. Points and syncing are left to TraitClass.
 */
using Unity.Netcode;
using UnityEngine;

public class StrongPosture : TraitClass
{
    public bool StrongPostureTrait;

    #region startmethods
    public override void StartMethod()
    {
        MaxTraitRank = 1;
        spec = Spec.Red;
        row = 2;
        base.StartMethod();


    }

    #endregion

    #region Setting Methods

    protected override void IncreaseAction()
    {
        StrongPostureTrait = true;
    }
    protected override void DecreaseAction()
    {
        StrongPostureTrait = false;
    }
    public override void ResetTraitpoints()
    {
        StrongPostureTrait = false;
        base.ResetTraitpoints();
    }
    protected override void IncreaseSelectionLoad(int amount)
    {
        // Load turns the flag on only for a saved rank of 1.
        if (traitRank == 1)
        {
            StrongPostureTrait = true;
        }
        base.IncreaseSelectionLoad(amount);
    }

    #endregion

}
