/*
 * A one-rank Red-line trait that only turns the public DeathByAThousandBladeTrait flag on or off
 * when the rank is gained, lost, reset or loaded. TraitClass handles the points and the client
 * sync.
 */
using Unity.Netcode;
using UnityEngine;


public class DeathByAThousandBlades : TraitClass
{
    public bool DeathByAThousandBladeTrait;

    #region startmethods
    public override void StartMethod()
    {
        MaxTraitRank = 1;
        row = 3;
        spec = Spec.Red;
        base.StartMethod();
    }

    #endregion

    #region Setting Methods

    protected override void IncreaseAction()
    {
        DeathByAThousandBladeTrait = true;
    }
    protected override void DecreaseAction()
    {
        DeathByAThousandBladeTrait = false;
    }
    public override void ResetTraitpoints()
    {
        DeathByAThousandBladeTrait = false;
        base.ResetTraitpoints();
    }
    protected override void IncreaseSelectionLoad(int amount)
    {
        // On load the flag is set only when the saved rank is 1; a saved rank of 0 leaves it
        // false.
        if (traitRank == 1)
        {
            IncreaseAction();
        }
        base.IncreaseSelectionLoad(amount);
    }

    #endregion

}
