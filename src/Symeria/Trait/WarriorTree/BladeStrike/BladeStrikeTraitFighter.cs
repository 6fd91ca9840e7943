/*
 * Fighter trait 100034, Red spec, row 3, with one rank: holding the rank grants the Blade Strike
 * skill through skillManager, and dropping it removes the skill.
 */
using Unity.Netcode;

public class BladeStrikeTraitFighter : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100034;
        MaxTraitRank = 1;
        row = 3;

        //Required
        spec = Spec.Red;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();
    }

    // The skill has a trait requirement, so only this trait unlocks it
    protected override void IncreaseAction()
    {
        skillManager.AcquireSkill(fighterCombat.BladeStrikeSkill.SkillID);
    }

    protected override void DecreaseAction()
    {
        skillManager.RemoveSkill(fighterCombat.BladeStrikeSkill.SkillID);
    }

    public override void ResetTraitpoints()
    {
        // Removes the skill only when the rank was held, since rank 0 never granted it.
        if (traitRank == 1)
        {
            skillManager.RemoveSkill(fighterCombat.BladeStrikeSkill.SkillID);
        }
        base.ResetTraitpoints();
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // Restores a stored rank directly rather than through IncreaseAction; the skill is
        // acquired only when traitRank is 1.
        if (traitRank == 1)
        {
            skillManager.AcquireSkill(fighterCombat.BladeStrikeSkill.SkillID);
        }
        base.IncreaseSelectionLoad(amount);
    }

}
