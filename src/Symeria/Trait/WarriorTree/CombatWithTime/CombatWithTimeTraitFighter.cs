/*
 * Fighter trait 100027, Red spec, row 2, with one rank: it turns statsFighter.combatWithTimeActive
 * on while the rank is held and off when it is lost or reset.
 */
using Unity.Netcode;

public class CombatWithTimeTraitFighter : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100027;
        MaxTraitRank = 1;
        row = 2;

        //Required
        spec = Spec.Red;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();
    }

    protected override void IncreaseAction()
    {
        statsFighter.combatWithTimeActive.Value = true;
    }

    protected override void DecreaseAction()
    {
        statsFighter.combatWithTimeActive.Value = false;
    }

    public override void ResetTraitpoints()
    {
        // Cleared unconditionally, so a reset leaves the flag off whatever the rank was.
        statsFighter.combatWithTimeActive.Value = false;
        base.ResetTraitpoints();
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // Restores the flag from a stored rank; at rank 0 it stays as it is.
        if (traitRank == 1)
        {
            statsFighter.combatWithTimeActive.Value = true;
        }
        base.IncreaseSelectionLoad(amount);
    }

}
