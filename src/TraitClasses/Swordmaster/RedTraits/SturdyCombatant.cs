/*
 * A five-rank Red-line trait that lowers incoming damage through PlayerStats by passing negative
 * amounts to AddIncomingDamageIncrease. The steps are -1, -1, -1, -1 and -4, so the totals run -1,
 * -2, -3, -4 and -8. Rank changes add or undo one step, while load and reset apply or undo the
 * whole total for the current rank.
 */
using Unity.Netcode;
using UnityEngine;

public class SturdyCombatant : TraitClass
{
    #region startmethods
    public override void StartMethod()
    {
        MaxTraitRank = 5;
        row = 2;
        spec = Spec.Red;
        base.StartMethod();
    }

    #endregion

    #region Setting Methods

    protected override void IncreaseAction()
    {
        // traitRank is already raised here; the last rank gives the largest step, so going from 4
        // to 5 moves the total from -4 to -8.
        if (traitRank == 1)
        {
            playerStats.AddIncomingDamageIncrease(-1f);

        }
        else if (traitRank == 2)
        {
            playerStats.AddIncomingDamageIncrease(-1);
        }
        else if (traitRank == 3)
        {
            playerStats.AddIncomingDamageIncrease(-1);
        }
        else if (traitRank == 4)
        {
            playerStats.AddIncomingDamageIncrease(-1);
        }
        else if (traitRank == 5)
        {
            playerStats.AddIncomingDamageIncrease(-4);
        }
    }
    protected override void DecreaseAction()
    {
        // traitRank is already lowered here, so rank 4 means leaving rank 5 and gives back 4; the
        // other branches give back 1 each.
        if (traitRank == 4)
        {
            playerStats.AddIncomingDamageIncrease(4f);

        }
        else if (traitRank == 3)
        {
            playerStats.AddIncomingDamageIncrease(1);
        }
        else if (traitRank == 2)
        {
            playerStats.AddIncomingDamageIncrease(1);
        }
        else if (traitRank == 1)
        {
            playerStats.AddIncomingDamageIncrease(1);
        }
        else if (traitRank == 0)
        {
            playerStats.AddIncomingDamageIncrease(1);
        }
        
    }
    protected override void IncreaseSelectionLoad(int amount)
    {
        // Applies the total for the saved rank at once; for example, rank 3 adds -3.
        if (traitRank == 1)
        {
            playerStats.AddIncomingDamageIncrease(-1f);
        }
        else if (traitRank == 2)
        {
            playerStats.AddIncomingDamageIncrease(-2f);
        }
        else if (traitRank == 3)
        {
            playerStats.AddIncomingDamageIncrease(-3f);
        }
        else if (traitRank == 4)
        {
            playerStats.AddIncomingDamageIncrease(-4f);
        }
        else if (traitRank == 5)
        {
            playerStats.AddIncomingDamageIncrease(-8f);
        }
        base.IncreaseSelectionLoad(amount);
    }
    public override void ResetTraitpoints()
    {
        // The positive amounts cancel the total for the current rank before the base refunds
        // points.
        if (traitRank == 1)
        {
            playerStats.AddIncomingDamageIncrease(1f);
        }
        else if (traitRank == 2)
        {
            playerStats.AddIncomingDamageIncrease(2f);
        }
        else if (traitRank == 3)
        {
            playerStats.AddIncomingDamageIncrease(3f);
        }
        else if (traitRank == 4)
        {
            playerStats.AddIncomingDamageIncrease(4f);
        }
        else if (traitRank == 5)
        {
            playerStats.AddIncomingDamageIncrease(8f);
        }
        base.ResetTraitpoints();

    }
    #endregion
}
