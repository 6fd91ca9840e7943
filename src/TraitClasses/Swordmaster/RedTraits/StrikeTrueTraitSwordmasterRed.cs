/*
 * A five-rank Red-line trait that adds 0.01 crit chance per rank through PlayerStats. Each rank
 * change adds or removes one 0.01 step, while load and reset apply or remove rank × 0.01 in a
 * single call. This keeps the totals of both paths equal.
 */
using Unity.Netcode;
using UnityEngine;

public class StrikeTrueTraitSwordmasterRed : TraitClass
{
    #region startmethods
    public override void StartMethod()
    {
        MaxTraitRank = 5;
        row = 4;
        spec = Spec.Red;
        base.StartMethod();
    }

    #endregion

    #region Setting Methods

    protected override void IncreaseAction()
    {
        // Every rank has the same step, so no branch on traitRank is needed; going from 2 to 3
        // adds 0.01, for a total of 0.03.
        playerStats.AddCritChanceIncrease(0.01f);
    }
    protected override void DecreaseAction()
    {
        playerStats.AddCritChanceIncrease(-0.01f);
    }
    protected override void IncreaseSelectionLoad(int amount)
    {
        // Load applies the whole total for the saved rank; for example, rank 4 adds 0.04.
        if (traitRank == 1)
        {
            playerStats.AddCritChanceIncrease(.01f);
        }
        else if (traitRank == 2)
        {
            playerStats.AddCritChanceIncrease(.02f);
        }
        else if (traitRank == 3)
        {
            playerStats.AddCritChanceIncrease(.03f);
        }
        else if (traitRank == 4)
        {
            playerStats.AddCritChanceIncrease(.04f);
        }
        else if (traitRank == 5)
        {
            playerStats.AddCritChanceIncrease(.05f);
        }
        base.IncreaseSelectionLoad(amount);
    }
    public override void ResetTraitpoints()
    {
        // This must run while traitRank still holds the old rank, because ResetTrait sets it to 0
        // only after this method returns.
        if (traitRank == 1)
        {
            playerStats.AddCritChanceIncrease(-.01f);
        }
        else if (traitRank == 2)
        {
            playerStats.AddCritChanceIncrease(-.02f);
        }
        else if (traitRank == 3)
        {
            playerStats.AddCritChanceIncrease(-.03f);
        }
        else if (traitRank == 4)
        {
            playerStats.AddCritChanceIncrease(-.04f);
        }
        else if (traitRank == 5)

        {
            playerStats.AddCritChanceIncrease(-.05f);
        }
        base.ResetTraitpoints();
    }
    #endregion

}
