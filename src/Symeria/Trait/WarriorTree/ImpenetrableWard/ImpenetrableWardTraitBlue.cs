/*
 * Four-rank Blue Fighter trait that only sets its ID, rank limit, row, spec and class. Its
 * increase and decrease actions do nothing, and reset and selection loading go straight to the
 * base class.
 */
using Unity.Netcode;
using UnityEngine;

public class ImpenetrableWardTraitBlue : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100018;
        MaxTraitRank = 4;
        row = 4;
        

        //Required
        spec = Spec.Blue;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();

    }

    protected override void IncreaseAction()
    {
      
    }

    protected override void DecreaseAction()
    {
      
    }

    public override void ResetTraitpoints()
    {
        base.ResetTraitpoints();
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        base.IncreaseSelectionLoad(amount);
    }


  

}
