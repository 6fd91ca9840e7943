/*
 * Four-rank Green Fighter trait that sets HealOnDevBlowTraited and a HealOnDevBlowTier equal to
 * its rank, and adds a healing line to the Thounderous Strike tooltip. The heal shown is worked
 * out from the skill's tooltip damage and the tier. Its wording depends on whether the player's
 * spec is Green.
 */
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class HealOnDevBlow : TraitClass, IToolTipSkillAddition
{
    public List<Skill> skills { get; private set; }
    public override void StartMethod()
    {
        traitID = 100009;
        MaxTraitRank = 4;
        row = 4;
        
        //Required
        spec = Spec.Green;
        playerClass = PlayerClass.Fighter;

       base.StartMethod();

        // Only skills in this list, matched by SkillID, get the extra tooltip line.
        skills = new List<Skill>
        {
            fighterCombat.ThounderousStrikeSkill
        };
    }

    protected override void IncreaseAction()
    {
        statsFighter.HealOnDevBlowTraited.Value = true;
        statsFighter.HealOnDevBlowTier.Value += 1;
    }

    protected override void DecreaseAction()
    {
        // Removing the last point zeroes the tier and clears the flag; otherwise the tier drops by
        // one.
        if (traitRank == 0)
        {
            statsFighter.HealOnDevBlowTraited.Value = false;
            statsFighter.HealOnDevBlowTier.Value = 0;
        }
        else
        {
            statsFighter.HealOnDevBlowTier.Value -= 1;
        }

    }

    public override void ResetTraitpoints()
    {
        statsFighter.HealOnDevBlowTraited.Value = false;
        statsFighter.HealOnDevBlowTier.Value = 0;
        base.ResetTraitpoints();
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // Ranks 1..4 set the flag and the same tier number; rank 0 leaves both unchanged.
        if (traitRank == 1)
        {
            statsFighter.HealOnDevBlowTraited.Value = true;
            statsFighter.HealOnDevBlowTier.Value = 1;
        }
        else if (traitRank == 2)
        {
            statsFighter.HealOnDevBlowTraited.Value = true;
            statsFighter.HealOnDevBlowTier.Value = 2;
        }
        else if (traitRank == 3)
        {
            statsFighter.HealOnDevBlowTraited.Value = true;
            statsFighter.HealOnDevBlowTier.Value = 3;
        }
        else if (traitRank == 4)
        {
            statsFighter.HealOnDevBlowTraited.Value = true;
            statsFighter.HealOnDevBlowTier.Value = 4;
        }

        base.IncreaseSelectionLoad(amount);
    }

    public string ModifyTooltip(int id)
    {
        Skill foundSkill = skills.Find(s => s.SkillID == id);
        if (statsFighter.HealOnDevBlowTraited.Value == true && foundSkill != null)
        {
            // The tooltip damage is cast to int, which drops any fraction before the heal is
            // worked out.
            int dmg =(int)statsFighter.GetSkillDamageTooltip(foundSkill);
            if(statsFighter.HealOnDevBlowTraited.Value == true && player.GetPlayerSpec() != Spec.Green)
            {
                // The heal is damage times 0.2 plus 0.05 per tier, then rounded. For example, 100
                // damage at tier 2 gives 100 * 0.3 = 30.
                return $"{EffectColors.healColor}Heals yourself by {Mathf.Round((dmg * (0.2f + (0.05f * statsFighter.HealOnDevBlowTier.Value))))} for each enemy hit\n{EffectColors.endColor}";          
            }
            else if (statsFighter.HealOnDevBlowTraited.Value == true && player.GetPlayerSpec() == Spec.Green)
            {
                // The Green spec text also names nearby players; the amount is worked out the same
                // way.
                return $"{EffectColors.healColor}Heals yourself and players nearby by {Mathf.Round((dmg * (0.2f + (0.05f * statsFighter.HealOnDevBlowTier.Value))))} for each enemy hit\n{EffectColors.endColor}";
            }
        }
        // Returns empty text when the trait is off or the skill is not in the list.
        return string.Empty;
    }

  
}
