/*
 * Three-rank Blue Fighter trait that lowers incoming damage through AddIncomingDamageIncrease by
 * 1, 2 and 2 per rank, for totals of -1, -3 and -5. Adding or removing a point moves the value one
 * step, while loading a selection and resetting apply the whole total for the current rank.
 */
using Unity.Netcode;
using UnityEngine;

public class IncDmgTraitBlue : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100019;
        MaxTraitRank = 3;
        row = 1;

        spec = Spec.Blue;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();

    }

    protected override void IncreaseAction()
    {
        if (traitRank == 1)
        {
            // Negative values lower incoming damage. traitRank is already the new rank, so rank 1
            // is the first step.
            playerStats.AddIncomingDamageIncrease(-1f);
        }
        else if (traitRank == 2)
        {
            playerStats.AddIncomingDamageIncrease(-2f);
        }
        else if (traitRank == 3)
        {
            playerStats.AddIncomingDamageIncrease(-2f);
        }

    }

    protected override void DecreaseAction()
    {
        // Undoes the step just removed: 3 to 2 and 2 to 1 add back 2 each, and 1 to 0 adds back 1.
        if (traitRank == 2)
        {
            playerStats.AddIncomingDamageIncrease(2f);
        }
        else if (traitRank == 1)
        {
            playerStats.AddIncomingDamageIncrease(2f);

        }
        else if (traitRank == 0)
        {
            playerStats.AddIncomingDamageIncrease(1f);
        }
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        if (traitRank == 1)
        {
            playerStats.AddIncomingDamageIncrease(-1f);
        }
        else if (traitRank == 2)
        {
            playerStats.AddIncomingDamageIncrease(-3f);
        }
        else if (traitRank == 3)
        {
            // Rank 3 applies -1 - 2 - 2 = -5 in one call.
            playerStats.AddIncomingDamageIncrease(-5f);
        }

        base.IncreaseSelectionLoad(amount);
    }

    public override void ResetTraitpoints()
    {
        // Mirrors the selection load; rank 3 adds back 5.
        if (traitRank == 3)
        {
            playerStats.AddIncomingDamageIncrease(5f);
        }
        else if (traitRank == 2)
        {
            playerStats.AddIncomingDamageIncrease(3f);
        }
        else if (traitRank == 1)
        {
            playerStats.AddIncomingDamageIncrease(1f);
        }

        base.ResetTraitpoints();

    }


   

}
