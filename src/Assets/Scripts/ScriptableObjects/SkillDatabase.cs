using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SkillDatabase", menuName = "Custom/SkillDataBase")]
public class SkillDatabase : ScriptableObject {
    public List<SkillSO> skills;

    public Skill GetSkillByID(int id) {
        SkillSO tempSkill = skills.Find(s => s.skill.SkillID == id);
        if (tempSkill != null) {
            return tempSkill.skill;
        }
        return null;
    }

    public Skill GetSkillCopy(int id) {
        SkillSO tempSkill = skills.Find(s => s.skill.SkillID == id);
        if (tempSkill != null) {
            return new Skill { 
                SkillID = tempSkill.skill.SkillID,
                SkillName = tempSkill.skill.SkillName,
                Icon = tempSkill.skill.Icon,
                SkillTypes = tempSkill.skill.SkillTypes,
                SkillEffectTypes = tempSkill.skill.SkillEffectTypes,
                skillRange = tempSkill.skill.skillRange,
                skillDuration = tempSkill.skill.skillDuration,
                IsToggle = tempSkill.skill.IsToggle,
                Description = tempSkill.skill.Description,
                Clip = tempSkill.skill.Clip,
                AnimationSpeed = tempSkill.skill.AnimationSpeed,
                SkillRequirement = tempSkill.skill.SkillRequirement
            };
        }
        return null;
    }
}
