/*
 * Fighter trait 100038, Red spec, row 5, with one rank: holding the rank grants the Furious skill
 * through skillManager, and dropping it removes the skill.
 */
using Unity.Netcode;

public class FuriousTraitFighter : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100038;
        MaxTraitRank = 1;
        row = 5;

        //Required
        spec = Spec.Red;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();
    }

    // The skill has a trait requirement, so only this trait unlocks it
    protected override void IncreaseAction()
    {
        skillManager.AcquireSkill(fighterCombat.FuriousSkill.SkillID);
    }

    protected override void DecreaseAction()
    {
        skillManager.RemoveSkill(fighterCombat.FuriousSkill.SkillID);
    }

    public override void ResetTraitpoints()
    {
        // At rank 0 the skill was never granted, so only a held rank removes it.
        if (traitRank == 1)
        {
            skillManager.RemoveSkill(fighterCombat.FuriousSkill.SkillID);
        }
        base.ResetTraitpoints();
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // Grants the skill straight from a stored rank of 1, bypassing IncreaseAction.
        if (traitRank == 1)
        {
            skillManager.AcquireSkill(fighterCombat.FuriousSkill.SkillID);
        }
        base.IncreaseSelectionLoad(amount);
    }

}
