/*
 * Fighter trait 100037, Red spec, row 4, with up to 3 ranks: it keeps
 * statsFighter.bladeProtectionTier equal to the rank taken.
 */
using Unity.Netcode;

public class BladeProtectionTraitFighter : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100037;
        MaxTraitRank = 3;
        row = 4;

        //Required
        spec = Spec.Red;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();
    }

    protected override void IncreaseAction()
    {
        statsFighter.bladeProtectionTier.Value += 1;
    }

    protected override void DecreaseAction()
    {
        statsFighter.bladeProtectionTier.Value -= 1;
    }

    public override void ResetTraitpoints()
    {
        // Assigns 0 instead of subtracting, so the tier ends at 0 whatever rank was held.
        statsFighter.bladeProtectionTier.Value = 0;
        base.ResetTraitpoints();
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // Assigns the whole rank at once; at rank 3 the tier becomes 3 without three
        // IncreaseAction calls.
        statsFighter.bladeProtectionTier.Value = traitRank;
        base.IncreaseSelectionLoad(amount);
    }

}
