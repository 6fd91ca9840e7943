/*
 * Fighter trait 100028, Red spec, row 2, with one rank: holding the rank grants the All In skill
 * through skillManager, and dropping it removes the skill.
 */
using Unity.Netcode;

public class AllInTraitFighter : TraitClass
{
    public override void StartMethod()
    {
        traitID = 100028;
        MaxTraitRank = 1;
        row = 2;

        //Required
        spec = Spec.Red;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();
    }

    // The skill has a trait requirement, so only this trait unlocks it
    protected override void IncreaseAction()
    {
        skillManager.AcquireSkill(fighterCombat.AllInSkill.SkillID);
    }

    protected override void DecreaseAction()
    {
        skillManager.RemoveSkill(fighterCombat.AllInSkill.SkillID);
    }

    public override void ResetTraitpoints()
    {
        // At rank 0 the skill was never granted, so there is nothing to remove.
        if (traitRank == 1)
        {
            skillManager.RemoveSkill(fighterCombat.AllInSkill.SkillID);
        }
        base.ResetTraitpoints();
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // Restores a stored rank in one step without going through IncreaseAction; only rank 1
        // grants the skill.
        if (traitRank == 1)
        {
            skillManager.AcquireSkill(fighterCombat.AllInSkill.SkillID);
        }
        base.IncreaseSelectionLoad(amount);
    }

}
