/*
 * Fighter trait 100023, Red spec, row 1, with up to 5 ranks: it keeps statsFighter.findingGapsTier
 * equal to the rank and findingGapsActive on while any rank is held.
 */
using Unity.Netcode;

public class FindingGapsTraitFighter : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100023;
        MaxTraitRank = 5;
        row = 1;

        //Required
        spec = Spec.Red;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();
    }

    protected override void IncreaseAction()
    {
        // The flag is set on every increase; the tier goes up by one for each rank.
        statsFighter.findingGapsActive.Value = true;
        statsFighter.findingGapsTier.Value += 1;
    }

    protected override void DecreaseAction()
    {
        statsFighter.findingGapsTier.Value -= 1;

        // The flag is cleared only once traitRank reads 0, so dropping from 3 to 2 keeps it on
        // with tier 2.
        if (traitRank == 0)
        {
            statsFighter.findingGapsActive.Value = false;
        }
    }

    public override void ResetTraitpoints()
    {
        statsFighter.findingGapsActive.Value = false;
        statsFighter.findingGapsTier.Value = 0;
        base.ResetTraitpoints();
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // A stored rank of 0 changes nothing; rank 4 sets the flag and writes tier 4 directly.
        if (traitRank > 0)
        {
            statsFighter.findingGapsActive.Value = true;
            statsFighter.findingGapsTier.Value = traitRank;
        }
        base.IncreaseSelectionLoad(amount);
    }

}
