/*
 * Editor-created asset that holds one Skill for the skill database.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "NewSkill", menuName = "Custom/Skill", order = 1)]
[Serializable]
public class SkillSO : ScriptableObject
{
    public Skill skill;

}
