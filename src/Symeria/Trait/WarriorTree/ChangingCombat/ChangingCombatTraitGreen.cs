/*
 * Single-rank Green Fighter trait that turns the ChangingCombatGreen and ChangingCombatGreenTrait
 * flags on when taken and off when removed or reset.
 */
using Unity.Netcode;
using UnityEngine;



public class ChangingCombatTraitGreen : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100007;
        MaxTraitRank = 1;
        row = 3;

        //Required
        spec = Spec.Green;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();

    }

    protected override void IncreaseAction()
    {
     
            // There is no rank check: with MaxTraitRank 1, any increase is the first and only
            // point.
            statsFighter.ChangingCombatGreen.Value = true;
            statsFighter.ChangingCombatGreenTrait.Value = true;
        
    }

    protected override void DecreaseAction()
    {
     
            statsFighter.ChangingCombatGreen.Value = false;
            statsFighter.ChangingCombatGreenTrait.Value = false;
        
    }


    public override void ResetTraitpoints()
    {
      
            // Clears the flags at every rank, including 0, and then runs the base reset.
            statsFighter.ChangingCombatGreen.Value = false;
            statsFighter.ChangingCombatGreenTrait.Value = false;
            base.ResetTraitpoints();
        
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // When loading a selection, only a saved rank of 1 sets the flags again.
        if (traitRank == 1)
        {
            statsFighter.ChangingCombatGreen.Value = true;
            statsFighter.ChangingCombatGreenTrait.Value = true;
        }

        base.IncreaseSelectionLoad(amount);
    }

}
