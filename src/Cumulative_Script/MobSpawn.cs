using Unity.Netcode;
using UnityEngine;

/// <summary>
/// Spawns the mob of an instance at its place, when the instance is launched and when a boss fight is reset.
/// </summary>
public class MobSpawn : MonoBehaviour
{
    public GameObject mobToSpawn;
    private GameObject spawnedMob;

    public void Respawn()
    {
        if (spawnedMob != null)
        {
            spawnedMob.GetComponent<NetworkObject>().Despawn();
            Destroy(spawnedMob);
        }

        Instance instance = GetComponentInParent<Instance>();
        spawnedMob = Instantiate(mobToSpawn, transform.position, transform.rotation, instance.transform);

        // A boss is set to the instance's tier and group size; the enemy makes its loot from the loot table it has when it spawns
        Boss boss = spawnedMob.GetComponentInChildren<Boss>();
        if (boss != null)
        {
            InstanceManager manager = instance.GetComponentInChildren<InstanceManager>();
            boss.BossDifficulty = manager.difficultyLevel;
            boss.CurrentGroupSize = manager.groupSize;
            boss.SetEnemyScript(boss.GetComponent<Enemy>());
            boss.SetLootTable();
        }

        spawnedMob.GetComponent<NetworkObject>().Spawn();
        Utility.MoveGameobject(spawnedMob, instance.gameObject);

        if (boss != null)
        {
            boss.OnBossSpawn();
        }
    }
}
