/*
 * Three-rank Blue Fighter trait that raises the heart heal modifier through AddHeartHealMod in
 * uneven steps of 0.2, 0.3 and 1.5, for totals of 0.2, 0.5 and 2. Single points apply one step,
 * while selection loading and reset apply the total for the rank.
 */
using Unity.Netcode;
using UnityEngine;

public class StrengthOfHeartTraitBlue : TraitClass
{
    public override void StartMethod()
    {
        MaxTraitRank = 3;
        row = 1;
        spec = Spec.Blue;
        traitID = 100020;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();

    }

    protected override void IncreaseAction()
    {
        // traitRank is the rank after the increase, so each branch adds the step for reaching that
        // rank.
        if(traitRank == 1)
        {
            statsFighter.AddHeartHealMod(0.2f);
        }
        else if (traitRank == 2)
        {
            statsFighter.AddHeartHealMod(0.3f);
        }
        else if(traitRank == 3)
        {
            // The third step is 1.5, so rank 3 totals 0.2 + 0.3 + 1.5 = 2.
            statsFighter.AddHeartHealMod(1.5f);
        }
    }

    protected override void DecreaseAction()
    {
        if (traitRank == 2)
        {
            // traitRank is the rank after the decrease. 3 to 2 removes the 1.5 step, 2 to 1
            // removes 0.3, and 1 to 0 removes 0.2.
            statsFighter.AddHeartHealMod(-1.5f);
        }
        else if (traitRank == 1)
        {
            statsFighter.AddHeartHealMod(-0.3f);

        }
        else if (traitRank == 0)
        {
            statsFighter.AddHeartHealMod(-0.2f);
        }
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        if (traitRank == 1)
        {
            statsFighter.AddHeartHealMod(0.2f);
        }
        else if (traitRank == 2)
        {
            statsFighter.AddHeartHealMod(0.5f);
        }
        else if (traitRank == 3)
        {
            // The full rank-3 total is added in one call.
            statsFighter.AddHeartHealMod(2f);
        }

        base.IncreaseSelectionLoad(amount);
    }

    public override void ResetTraitpoints()
    {
        // Each branch removes exactly what the selection load added for the same rank.
        if (traitRank == 1)
        {
            statsFighter.AddHeartHealMod(-0.2f);
        }
        else if (traitRank == 2)
        {
            statsFighter.AddHeartHealMod(-0.5f);
        }
        else if (traitRank == 3)
        {
            statsFighter.AddHeartHealMod(-2f);
        }

        base.ResetTraitpoints();
    }

    
}
