/*
 * Asset listing SkillSO entries, with two lookups by SkillID: one returns the Skill stored in the
 * asset, the other a new Skill built from its fields.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SkillDatabase", menuName = "Custom/SkillDataBase")]
public class SkillDatabase : ScriptableObject {
    public List<SkillSO> skills;

    public Skill GetSkillByID(int id) {
        // Find returns the first match, so with a repeated id the earlier entry wins; an unknown
        // id gives null.
        SkillSO skillSO = skills.Find(s => s.skill.SkillID == id);
        if (skillSO != null) {
            // This is the asset's own instance, so changes made through it show up for every
            // caller.
            return skillSO.skill;
        }
        return null;
    }

    public Skill GetSkillCopy(int id) {
        SkillSO skillSO = skills.Find(s => s.skill.SkillID == id);
        if (skillSO != null) {
            // Fields are copied one by one, so assigning to the copy's fields leaves the asset
            // unchanged; any field not listed here keeps its default.
            return new Skill { 
                SkillID = skillSO.skill.SkillID,
                SkillName = skillSO.skill.SkillName,
                Icon = skillSO.skill.Icon,
                SkillTypes = skillSO.skill.SkillTypes,
                SkillEffectTypes = skillSO.skill.SkillEffectTypes,
                skillRange = skillSO.skill.skillRange,
                skillDuration = skillSO.skill.skillDuration,
                IsToggle = skillSO.skill.IsToggle,
                Description = skillSO.skill.Description,
                Clip = skillSO.skill.Clip,
                AnimationSpeed = skillSO.skill.AnimationSpeed,
                SkillRequirement = skillSO.skill.SkillRequirement
            };
        }
        return null;
    }
}
