/*
 * Five-rank Green Fighter trait that keeps a heal tier on the fighter stats and adds a heal line
 * to the Fleeting Strike tooltip. Each point raises enfeebleHealTraitTier by one and sets
 * EnfeebleHealTraited. Removing the last point, or a reset, clears both values. Loading a saved
 * selection sets the tier straight to the rank.
 */
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class EnfeebleBuffHeal : TraitClass, IToolTipSkillAddition
{
    public List<Skill> skills { get; private set; }
    public override void StartMethod()
    {
        traitID = 100010;
        MaxTraitRank = 5;
        row = 2;
        spec = Spec.Green;
        playerClass = PlayerClass.Fighter;


        base.StartMethod();

        // ModifyTooltip adds text only for skills in this list, matched by SkillID.
        skills = new List<Skill>
        {
            fighterCombat.FleetingStrikeSkill
        };
    }

    protected override void IncreaseAction()
    {
        statsFighter.EnfeebleHealTraited.Value = true;
        statsFighter.enfeebleHealTraitTier.Value += 1;
    }

    protected override void DecreaseAction()
    {
        // At rank 0 the tier is forced to 0 rather than decremented, and the flag is cleared.
        if(traitRank == 0)
        {
            statsFighter.EnfeebleHealTraited.Value = false;
            statsFighter.enfeebleHealTraitTier.Value = 0;
        }
        else
        {
            statsFighter.enfeebleHealTraitTier.Value -= 1;
        }
       
    }

    public override void ResetTraitpoints()
    {
        statsFighter.EnfeebleHealTraited.Value = false;
        statsFighter.enfeebleHealTraitTier.Value = 0;
        base.ResetTraitpoints();
    }

    protected override void IncreaseSelectionLoad(int amount)
    {
        // A saved rank of 0 leaves both values untouched. Ranks 1..5 set the tier to the same
        // number and turn the flag on.
        if (traitRank > 0)
        {

            if (traitRank == 1)
            {
                statsFighter.enfeebleHealTraitTier.Value = 1;
            }

            if (traitRank == 2)
            {
                statsFighter.enfeebleHealTraitTier.Value = 2;
            }

            if (traitRank == 3)
            {
                statsFighter.enfeebleHealTraitTier.Value = 3;
            }

            if (traitRank == 4)
            {
                statsFighter.enfeebleHealTraitTier.Value = 4;
            }

            if (traitRank == 5)
            {
                statsFighter.enfeebleHealTraitTier.Value = 5;
            }

            statsFighter.EnfeebleHealTraited.Value = true;
        }

        base.IncreaseSelectionLoad(amount);
    }

    public string ModifyTooltip(int id)
    {
        Skill foundSkill = skills.Find(s => s.SkillID == id);
        if (statsFighter.EnfeebleHealTraited.Value == true && foundSkill != null)
        {
            // The heal is 2 percent per tier, so tier 3 reads 6%.
            return $"{EffectColors.healColor}Heals you for {2 * statsFighter.enfeebleHealTraitTier.Value}% of the damage done to this target for 20 seconds\n{EffectColors.endColor}";
        }
        // Returns empty text for other skills or while the trait is not taken.
        return string.Empty;
    }

  

}
