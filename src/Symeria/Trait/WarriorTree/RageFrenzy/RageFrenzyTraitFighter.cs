/*
 * Fighter trait 100021, Red spec, row 1, with up to 3 ranks: it keeps statsFighter.rageFrenzyTier
 * equal to the rank and rageFrenzyActive on while any rank is held.
 */
using Unity.Netcode;

public class RageFrenzyTraitFighter : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100021;
        MaxTraitRank = 3;
        row = 1;

        //Required
        spec = Spec.Red;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();
    }

    protected override void IncreaseAction()
    {
        statsFighter.rageFrenzyActive.Value = true;
        // The tier goes up by one per rank; the flag is set each time.
        statsFighter.rageFrenzyTier.Value += 1;
    }

    protected override void DecreaseAction()
    {
        statsFighter.rageFrenzyTier.Value -= 1;

        // The flag is turned off only when traitRank reads 0, so partial removal keeps it on with
        // a lower tier.
        if (traitRank == 0)
        {
            statsFighter.rageFrenzyActive.Value = false;
        }
    }

    public override void ResetTraitpoints()
    {
        statsFighter.rageFrenzyActive.Value = false;
        statsFighter.rageFrenzyTier.Value = 0;
        base.ResetTraitpoints();
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // Rank 0 skips both writes; a stored rank of 2 sets the flag and tier 2 directly.
        if (traitRank > 0)
        {
            statsFighter.rageFrenzyActive.Value = true;
            statsFighter.rageFrenzyTier.Value = traitRank;
        }
        base.IncreaseSelectionLoad(amount);
    }

}
