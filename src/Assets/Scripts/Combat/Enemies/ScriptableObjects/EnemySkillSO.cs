/*
 * Asset wrapper holding one EnemySkill, so skill sets can reference it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewEnemySkill", menuName = "Custom/Enemy/Skill")]
public class EnemySkillSO : ScriptableObject
{
    public EnemySkill skill;
}
