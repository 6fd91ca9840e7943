/*
 * A five-rank Red-line trait that raises outgoing damage through PlayerStats and, at rank 5, sets
 * HammeringBlowOutDmgBuff for other code to read. The steps per rank are 1, 2, 2, 3 and 2, so the
 * totals run 1, 3, 5, 8 and 10. Rank changes add or remove one step, while load and reset apply or
 * remove the whole total for the current rank.
 */
using Unity.Netcode;
using UnityEngine;

public class HeavyBlows : TraitClass
{
    /// <summary>
    /// True only while the trait is at rank 5.
    /// </summary>
    public bool HammeringBlowOutDmgBuff;

    #region startmethods
    public override void StartMethod()
    {
        MaxTraitRank = 5;
        row = 1;
        spec = Spec.Red;
        base.StartMethod();
    }

    #endregion

    #region Setting Methods

    protected override void IncreaseAction()
    {
        // traitRank is already raised here; for example, going from 3 to 4 adds 3 and takes the
        // total from 5 to 8.
        if (traitRank == 1)
        {
            playerStats.AddOutgoingDamageIncrease(1f);

        }
        else if (traitRank == 2)
        {
            playerStats.AddOutgoingDamageIncrease(2);
        }
        else if (traitRank == 3)
        {
            playerStats.AddOutgoingDamageIncrease(2);
        }
        else if (traitRank == 4)
        {
            playerStats.AddOutgoingDamageIncrease(3);
        }
        else if (traitRank == 5)
        {
            playerStats.AddOutgoingDamageIncrease(2);
            HammeringBlowOutDmgBuff = true;
        }
    }
    protected override void DecreaseAction()
    {
        // traitRank is already lowered here, so each branch removes the step of the rank just
        // left; going from 5 to 4 removes 2, taking the total from 10 to 8.
        if (traitRank == 4)
        {
            playerStats.AddOutgoingDamageIncrease(-2f);

        }
        else if (traitRank == 3)
        {
            playerStats.AddOutgoingDamageIncrease(-3);
        }
        else if (traitRank == 2)
        {
            playerStats.AddOutgoingDamageIncrease(-2);
        }
        else if (traitRank == 1)
        {
            playerStats.AddOutgoingDamageIncrease(-2);
        }
        else if (traitRank == 0)
        {
            playerStats.AddOutgoingDamageIncrease(-1);
        }
        // Cleared on every decrease, because only rank 5 holds the buff and no decrease can end at
        // rank 5.
        HammeringBlowOutDmgBuff = false;
    }
    protected override void IncreaseSelectionLoad(int amount)
    {
        // A saved rank of 0 adds 0 and leaves the stat unchanged.
        if (traitRank == 0)
        {
            playerStats.AddOutgoingDamageIncrease(0f);
        }
        else if(traitRank == 1)
        {
            playerStats.AddOutgoingDamageIncrease(1f);
        }
        else if (traitRank == 2)
        {
            playerStats.AddOutgoingDamageIncrease(3);
        }
        else if (traitRank == 3)
        {
            playerStats.AddOutgoingDamageIncrease(5);
        }
        else if (traitRank == 4)
        {
            playerStats.AddOutgoingDamageIncrease(8);
        }
        else if (traitRank == 5)
        {
            HammeringBlowOutDmgBuff = true;

            playerStats.AddOutgoingDamageIncrease(10);
        }
        base.IncreaseSelectionLoad(amount);
    }
    public override void ResetTraitpoints()
    {
        if (traitRank == 1)
        {
            playerStats.AddOutgoingDamageIncrease(-1f);
        }
        else if (traitRank == 2)
        {
            playerStats.AddOutgoingDamageIncrease(-3f);
        }
        else if (traitRank == 3)
        {
            playerStats.AddOutgoingDamageIncrease(-5f);
        }
        else if (traitRank == 4)
        {
            playerStats.AddOutgoingDamageIncrease(-8f);
        }
        else if (traitRank == 5)
        {
            playerStats.AddOutgoingDamageIncrease(-10f);
        }
        base.ResetTraitpoints();
        // The buff is cleared after the base refund; the damage total was already removed above,
        // while traitRank still held the old rank.
        HammeringBlowOutDmgBuff = false;
    }
    #endregion
}
