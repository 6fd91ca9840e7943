/*
 * Per-enemy-type settings asset. PullDistance is the radius EnemyMovement searches for players,
 * and without this asset no player is found.
 */
using Unity.Netcode;
using UnityEngine;


[CreateAssetMenu(fileName = "NewEnemyStatsSO", menuName = "Custom/Enemy/Stats")]
public class EnemyStatsSO : ScriptableObject
{
    public int entityID;
    public Areas areas;
    public EnemyType enemyType;
    public string TargetName = "Enemy";
    public int EnemyLevel = 1;
    public EnemyDifficultyLevel Difficulty = EnemyDifficultyLevel.Normal;
    public float PullDistance;
}
