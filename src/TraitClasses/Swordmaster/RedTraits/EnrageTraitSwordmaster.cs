/*
 * A one-rank Red-line trait at row 6 with empty rank actions. Every override defers to TraitClass,
 * so taking a rank here only spends, refunds and syncs trait points.
 */
using Unity.Netcode;
using UnityEngine;

public class EnrageTraitSwordmaster : TraitClass
{
    #region startmethods
    public override void StartMethod()
    {
        MaxTraitRank = 1;
        row = 6;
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
        base.ResetTraitpoints();
    }
    protected override void IncreaseSelectionLoad(int amount)
    {
        base.IncreaseSelectionLoad(amount);
    }
    #endregion


    private void OnApplicationQuit()
    {
    }

}
