/*
 * A one-rank Red-line trait whose rank actions are empty, so gaining, losing, loading or resetting
 * it only moves trait points and client state through TraitClass.
 */
using Unity.Netcode;
using UnityEngine;

public class DoubleDownTraitSwordmaster : TraitClass
{
    #region startmethods
    public override void StartMethod()
    {
        MaxTraitRank = 1;
        row = 4;
        spec = Spec.Red;
        base.StartMethod();
    }

    #endregion

    #region Setting Methods

    protected override void IncreaseAction()
    {

    }
    protected override void DecreaseAction()
    {

    }
    public override void ResetTraitpoints()
    {
        // Calls the empty DecreaseAction before the base refund, in the same order other traits
        // use to undo their effects first.
        DecreaseAction();
        base.ResetTraitpoints();
    }
    protected override void IncreaseSelectionLoad(int amount)
    {
        if (traitRank == 1)
        {
            IncreaseAction();
        }
        base.IncreaseSelectionLoad(amount);
    }
    #endregion


    private void OnApplicationQuit()
    {
    }

}
