/*
 * Three-rank Green Fighter trait that sets HarmonysBalanceTraited and keeps HarmonysBalanceTier
 * equal to its rank. Each point moves the tier by one, removing the last point or a reset clears
 * both values, and loading a selection sets the tier from the saved rank.
 */
using Unity.Netcode;
using UnityEngine;

public class HarmonysBalance : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100011;
        MaxTraitRank = 3;
        row = 1;
        spec = Spec.Green;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();

    }

    protected override void IncreaseAction()
    {
        statsFighter.HarmonysBalanceTraited.Value = true;
        // The tier is assigned directly, without .Value, unlike the Traited flag.
        statsFighter.HarmonysBalanceTier += 1;
    }

    protected override void DecreaseAction()
    {
        // Rank 0 means the last point was removed, so the tier is zeroed and the flag is cleared.
        if(traitRank == 0)
        {
            statsFighter.HarmonysBalanceTier = 0;
            statsFighter.HarmonysBalanceTraited.Value = false;


        }
        else
        {
            statsFighter.HarmonysBalanceTier -= 1;

        }

    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // Ranks 1..3 set the flag and the matching tier; rank 0 changes nothing.
        if (traitRank == 1)
        {
            statsFighter.HarmonysBalanceTraited.Value = true;
            statsFighter.HarmonysBalanceTier = 1;
        }
        else if (traitRank == 2)
        {
            statsFighter.HarmonysBalanceTraited.Value = true;
            statsFighter.HarmonysBalanceTier = 2;
        }
        else if (traitRank == 3)
        {
            statsFighter.HarmonysBalanceTraited.Value = true;
            statsFighter.HarmonysBalanceTier = 3;
        }

        base.IncreaseSelectionLoad(amount);
    }

    public override void ResetTraitpoints()
    {
        statsFighter.HarmonysBalanceTraited.Value = false;
        statsFighter.HarmonysBalanceTier = 0;
        base.ResetTraitpoints();


    }

 
}
