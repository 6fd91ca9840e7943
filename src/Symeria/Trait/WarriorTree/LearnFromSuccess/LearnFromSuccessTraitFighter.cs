/*
 * Fighter trait 100039, Red spec, row 5, with one rank: it turns
 * statsFighter.learnFromSuccessActive on while the rank is held and off on removal or reset.
 */
using Unity.Netcode;

public class LearnFromSuccessTraitFighter : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100039;
        MaxTraitRank = 1;
        row = 5;

        //Required
        spec = Spec.Red;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();
    }

    protected override void IncreaseAction()
    {
        statsFighter.learnFromSuccessActive.Value = true;
    }

    protected override void DecreaseAction()
    {
        statsFighter.learnFromSuccessActive.Value = false;
    }

    public override void ResetTraitpoints()
    {
        // Assigned false directly, so the reset result does not depend on the prior rank.
        statsFighter.learnFromSuccessActive.Value = false;
        base.ResetTraitpoints();
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // Sets the flag from a stored rank of 1 without calling IncreaseAction.
        if (traitRank == 1)
        {
            statsFighter.learnFromSuccessActive.Value = true;
        }
        base.IncreaseSelectionLoad(amount);
    }

}
