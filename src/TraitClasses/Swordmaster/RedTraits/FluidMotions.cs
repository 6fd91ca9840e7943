/// <summary>
/// A three-rank Red-line trait that adds to the player's attack duration through PlayerStats. Each
/// rank adds its own step (0.03, 0.05, 0.02), which gives running totals of 0.03, 0.08 and 0.10.
/// The step-by-step paths and the total-based load and reset paths must agree, or the stat drifts.
/// </summary>
public class FluidMotions : TraitClass
{
    #region startmethods
    public override void StartMethod()
    {
        MaxTraitRank = 3;
        row = 3;
        spec = Spec.Red;
        base.StartMethod();
    }

    #endregion

    #region Setting Methods

    protected override void IncreaseAction()
    {
        // This runs after traitRank has been raised, so rank 2 means the step from 1 to 2: +0.05,
        // for a total of 0.08.
        if (traitRank == 1)
        {
            playerStats.AddAttackDuration(0.03f);
        }
        else if (traitRank == 2)
        {
            playerStats.AddAttackDuration(0.05f);
        }
        else if (traitRank == 3)
        {
            playerStats.AddAttackDuration(0.02f);
        }
    }
    protected override void DecreaseAction()
    {
        // This runs after traitRank has been lowered, so each branch removes the step of the rank
        // just left; going from 3 to 2 subtracts 0.02.
        if (traitRank == 2)
        {
            playerStats.AddAttackDuration(-0.02f);
        }
        else if (traitRank == 1)
        {
            playerStats.AddAttackDuration(-0.05f);
        }
        else if (traitRank == 0)
        {
            playerStats.AddAttackDuration(-0.03f);
        }

    }
    protected override void IncreaseSelectionLoad(int amount)
    {
        // Applies the full total for the saved rank in one call.
        if (traitRank == 1)
        {
            playerStats.AddAttackDuration(.03f);
        }
        else if (traitRank == 2)
        {
            playerStats.AddAttackDuration(.08f);
           
        }
        else if (traitRank == 3)
        {
            playerStats.AddAttackDuration(.1f);
        }
        base.IncreaseSelectionLoad(amount);
    }
    public override void ResetTraitpoints()
    {
        // Removes the total for the current rank before the base refunds points; ResetTrait sets
        // traitRank to 0 only afterward.
        if (traitRank == 1)
        {
            playerStats.AddAttackDuration(-.03f);
        }
        else if (traitRank == 2)
        {
            playerStats.AddAttackDuration(-.08f); 
        }
        else if (traitRank == 3)
        {
            playerStats.AddAttackDuration(-.1f);
        }
        base.ResetTraitpoints();
    }
    #endregion
}
