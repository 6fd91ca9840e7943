/*
 * Ordered list of skill assets; the order decides ties in skill selection.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewEnemySkillPrio", menuName = "Custom/Enemy/EnemySkillSet")]
public class EnemySkillSet : ScriptableObject
{
    public List<EnemySkillSO> skills;
}
