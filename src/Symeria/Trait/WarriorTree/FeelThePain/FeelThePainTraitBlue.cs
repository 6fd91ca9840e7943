/*
 * Single-rank Blue Fighter trait that toggles the FeelThePain flag on the fighter stats. While the
 * flag is set, it adds a line about the cooldown of Strength of Heart to the tooltips of Piercing
 * Attack, Dance of Blades and Swift Blade.
 */
using System.Collections.Generic;
using Unity.Netcode;

public class FeelThePainTraitBlue : TraitClass, IToolTipSkillAddition
{
    public List<Skill> skills { get; private set; }
    public override void StartMethod()
    {
        traitID = 100017;
        MaxTraitRank = 1;
        row = 6;

        //Required
        spec = Spec.Blue;
        playerClass = PlayerClass.Fighter;

        base.StartMethod();

        // ModifyTooltip matches the tooltip's skill by SkillID against these three.
        skills = new List<Skill>
        {
            fighterCombat.PiercingAttackSkill,
            fighterCombat.DanceOfBladesSkill,
            fighterCombat.SwiftBladeSkill
        };
    }

    protected override void IncreaseAction()
    {
        statsFighter.FeelThePain.Value = true;
    }

    protected override void DecreaseAction()
    {
        statsFighter.FeelThePain.Value = false;
    }

    public override void ResetTraitpoints()
    {
        statsFighter.FeelThePain.Value = false;
        base.ResetTraitpoints();
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // Loading a selection sets the flag only for a saved rank of 1; rank 0 leaves it as it is.
        if (traitRank == 1)
        {
            statsFighter.FeelThePain.Value = true;
        }
        base.IncreaseSelectionLoad(amount);
    }


    public string ModifyTooltip(int id)
    {
        Skill foundSkill = skills.Find(s => s.SkillID == id);
        // Both conditions are needed: the trait must be taken and the skill must be in the list.
        if (statsFighter.FeelThePain.Value == true && foundSkill != null)
        {
            return EffectColors.effectColor + "Reduces the active Cooldown of Strength of Heart by 1 second" + EffectColors.endColor;
        }
        return string.Empty;

    }

}
