/*
 * Three-rank Blue Fighter trait that raises crit chance through playerStats in steps of 0.01, 0.02
 * and 0.02, for totals of 0.01, 0.03 and 0.05. Adding or removing a point applies one step, while
 * reset and selection loading apply the whole total for the current rank at once.
 */
using Unity.Netcode;

public class CritChanceTraitBlue : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100033;
        MaxTraitRank = 3;
        row = 5;
        spec = Spec.Blue;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();

    }

    protected override void IncreaseAction()
    {
        // traitRank is the rank after the point was added, so rank 1 adds the first step of 0.01.
        if (traitRank == 1)
        {
            playerStats.AddCritChanceIncrease(0.01f);
        }
        else if (traitRank == 2)
        {
            playerStats.AddCritChanceIncrease(0.02f);
        }
        else if (traitRank == 3)
        {
            playerStats.AddCritChanceIncrease(0.02f);
        }

    }

    protected override void DecreaseAction()
    {
        // traitRank is the rank after the removal. Going from 3 to 2 or from 2 to 1 takes off
        // 0.02, and going from 1 to 0 takes off 0.01.
        if (traitRank == 2)
        {
            playerStats.AddCritChanceIncrease(-0.02f);
        }
        else if (traitRank == 1)
        {
            playerStats.AddCritChanceIncrease(-0.02f);

        }
        else if (traitRank == 0)
        {
            playerStats.AddCritChanceIncrease(-0.01f);
        }
    }

    public override void ResetTraitpoints()
    {
        // Removes the full total for the held rank; rank 3 removes 0.01 + 0.02 + 0.02 = 0.05.
        if (traitRank == 3)
        {
            playerStats.AddCritChanceIncrease(-0.05f);
        }
        else if (traitRank == 2)
        {
            playerStats.AddCritChanceIncrease(-0.03f);
        }
        else if (traitRank == 1)
        {
            playerStats.AddCritChanceIncrease(-0.01f);
        }

        base.ResetTraitpoints();

    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // A saved rank is applied in a single call; rank 2 adds 0.01 + 0.02 = 0.03.
        if (traitRank == 1)
        {
            playerStats.AddCritChanceIncrease(0.01f);
        }
        else if (traitRank == 2)
        {
            playerStats.AddCritChanceIncrease(0.03f);
        }
        else if (traitRank == 3)
        {
            playerStats.AddCritChanceIncrease(0.05f);
        }

        base.IncreaseSelectionLoad(amount);
    }



}
