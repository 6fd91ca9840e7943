/*
 * On the server, spawns networked bee hives at ground or tree spawn points, keeps every spawned
 * hive so they can be despawned together, and counts two cooldowns down toward zero each frame.
 * ResetBossFight despawns the hives, sets both countdowns and phase flags back, then resets the
 * Boss on the fight controller's object.
 */
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

/// <summary>
/// Scene side of the GrizzleClaw fight: spawns the bee hives, counts down their spawn cooldowns, holds the puddle prefabs and resets the fight.
/// </summary>
public class GrizzleClawFightManager : FightManager
{
    public GrizzleClawBossFightController fightController;

    [Header("Bee Hives On The Ground")]
    public GameObject beeHivePrefab;
    public Transform[] beeHiveSpawnPoints;
    public float spawnBeeHiveCooldown = 30f;
    public float remainingSpawnBeeHiveCooldown;
    public bool BeehivesActivePhase1;

    [Header("Bee Hives On Trees")]
    public GameObject treeBeeHivePrefab;
    public Transform[] treeBeeHiveSpawnPoints;
    public float BeeHiveSpawnCD = 30f;
    public float remainingBeeHiveSpawnCD;
    public bool BeehivesTreesActivePhase2;

    [Header("Puddles")]
    public GameObject bienenPuddleDrop;
    public GameObject beeHiveDropPuddle;

    /// <summary>
    /// Holds hives from both SpawnBeeHive and SpawnBeeHivesOnTrees; only DestroySpawnedBeeHives
    /// empties it.
    /// </summary>
    private List<GameObject> spawnedBeeHives = new List<GameObject>();

    private void Update()
    {
        if (!IsServer)
        {
            return;
        }

        // Clamped at zero: with 0.01 s left and a 0.02 s frame the countdown becomes 0, not -0.01.
        remainingSpawnBeeHiveCooldown = Mathf.Max(remainingSpawnBeeHiveCooldown - Time.deltaTime, 0);
        remainingBeeHiveSpawnCD = Mathf.Max(remainingBeeHiveSpawnCD - Time.deltaTime, 0);
    }

    public void SpawnBeeHive()
    {
        // Random.Range with ints excludes the upper bound, so the index runs from 0 to Length-1;
        // the array needs at least one point.
        SpawnHive(beeHivePrefab, beeHiveSpawnPoints[Random.Range(0, beeHiveSpawnPoints.Length)]);
    }

    public void SpawnBeeHivesOnTrees()
    {
        foreach (Transform spawnPoint in treeBeeHiveSpawnPoints)
        {
            SpawnHive(treeBeeHivePrefab, spawnPoint);
        }
    }

    private void SpawnHive(GameObject prefab, Transform spawnPoint)
    {
        GameObject hive = Instantiate(prefab, spawnPoint.position, spawnPoint.rotation);
        hive.GetComponent<NetworkObject>().Spawn();
        spawnedBeeHives.Add(hive);
    }

    public void DestroySpawnedBeeHives()
    {
        foreach (GameObject hive in spawnedBeeHives)
        {
            // Entries already destroyed elsewhere compare equal to null in Unity and are skipped.
            if (hive != null)
            {
                hive.GetComponent<NetworkObject>().Despawn();
                Destroy(hive);
            }
        }
        spawnedBeeHives.Clear();
    }

    public override void ResetBossFight()
    {
        DestroySpawnedBeeHives();
        remainingSpawnBeeHiveCooldown = 0;
        remainingBeeHiveSpawnCD = 0;
        BeehivesActivePhase1 = false;
        BeehivesTreesActivePhase2 = false;

        fightController.GetComponent<Boss>().Reset();
    }
}
