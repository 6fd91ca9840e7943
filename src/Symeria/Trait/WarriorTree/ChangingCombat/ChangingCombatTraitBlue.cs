/*
 * Single-rank Blue Fighter trait that sets the ChangingCombatBlue and ChangingCombatBlueTrait
 * flags on the fighter stats when taken, and clears them when removed or reset. Loading a saved
 * selection at rank 1 sets them again.
 */
using Unity.Netcode;
using UnityEngine;



public class ChangingCombatTraitBlue : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100014;
        MaxTraitRank = 1;
        row = 3;

        //Required
        spec = Spec.Blue;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();

    }

    protected override void IncreaseAction()
    {
        // traitRank already holds the rank after the change, so 1 means the point was just taken.
        if (traitRank == 1) // if players select this trait for the first time
        {
            statsFighter.ChangingCombatBlue.Value = true;
            statsFighter.ChangingCombatBlueTrait.Value = true;
        }
    }

    protected override void DecreaseAction()
    {
        // Rank 0 here means the single point was just removed.
        if (traitRank == 0)
        {
            statsFighter.ChangingCombatBlue.Value = false;
            statsFighter.ChangingCombatBlueTrait.Value = false;
        }
    }

    public override void ResetTraitpoints()
    {
        // Both the flag clearing and the base reset sit inside the rank-1 branch, so at rank 0
        // this method does nothing.
        if (traitRank == 1)
        {
            statsFighter.ChangingCombatBlue.Value = false;
            statsFighter.ChangingCombatBlueTrait.Value = false;
            base.ResetTraitpoints();
        }
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // When loading, only a saved rank of 1 turns the flags back on.
        if (traitRank == 1)
        {
            statsFighter.ChangingCombatBlue.Value = true;
            statsFighter.ChangingCombatBlueTrait.Value = true;
        }

        base.IncreaseSelectionLoad(amount);
    }
       

}
