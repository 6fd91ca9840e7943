/*
 * A two-rank Red-line trait that stores its bonuses as absolute field values and does not add them
 * to player stats. Rank 1 gives a 0.05 bleed damage increase, and rank 2 also sets the bleed count
 * increase to 2. Every path assigns the values rather than adding to them, so repeated calls
 * cannot stack.
 */
using Unity.Netcode;
using UnityEngine;

public class DeepCutsTrait : TraitClass
{
    public int BleedCountIncrease;
    public float BleedDMGIncrease;

    #region startmethods
    public override void StartMethod()
    {
        MaxTraitRank = 2;
        row = 5;
        spec = Spec.Red;
        base.StartMethod();
    }

    #endregion

    #region Setting Methods

    protected override void IncreaseAction()
    {
        // This runs after traitRank has been raised, so it sets the values for the rank just
        // reached.
        if (traitRank == 1)
        {
            BleedCountIncrease = 0;
            BleedDMGIncrease = 0.05f;
        }
        else if (traitRank == 2)
        {
            BleedCountIncrease = 2;
            BleedDMGIncrease = 0.05f;
        }
    }
    protected override void DecreaseAction()
    {
        // This runs after traitRank has been lowered, so going from 2 to 1 drops the bleed count
        // back to 0 but keeps the 0.05 damage.
        if (traitRank == 1)
        {
            BleedCountIncrease = 0;
            BleedDMGIncrease = 0.05f;
        }
        else if (traitRank == 0)
        {
            BleedCountIncrease = 0;
            BleedDMGIncrease = 0f;
        }
    }
    public override void ResetTraitpoints()
    {
        // Both held ranks clear to zero here; at rank 0 neither branch runs and the fields keep
        // their current values.
        if (traitRank == 2)
        {
            BleedCountIncrease = 0;
            BleedDMGIncrease = 0f;
        }
        else if (traitRank == 1)
        {
            BleedCountIncrease = 0;
            BleedDMGIncrease = 0f;
        }
        base.ResetTraitpoints();

    }
    protected override void IncreaseSelectionLoad(int amount)
    {
        // On load, rank 1 sets only the damage increase and leaves the bleed count at its current
        // value.
        if (traitRank == 1)
        {
            BleedDMGIncrease = 0.05f;
        }
        else if (traitRank == 2)
        {
            BleedCountIncrease = 2;
            BleedDMGIncrease = 0.05f;
        }
        base.IncreaseSelectionLoad(amount);
    }

    #endregion
}
