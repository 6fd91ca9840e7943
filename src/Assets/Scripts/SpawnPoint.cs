/*
 * On the server only, spawns one enemy as a networked child of this transform at Start. After that
 * enemy is gone, it counts down SpawnTime seconds and spawns the next one.
 */
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class SpawnPoint : NetworkBehaviour {
    public GameObject EnemyPrefab;
    List<GameObject> spawnedEnemies = new List<GameObject>();
    public float remainingSpawnTime;
    float SpawnTime = 10;
    bool inSpawning;

    public void Start() {
        if (NetworkManager.Singleton.IsServer) {
            SpawnEnemy();
        }
    }

    private void Update() {
        if (!NetworkManager.Singleton.IsServer) {
            return;
        }
        foreach (GameObject spawnedEnemy in spawnedEnemies) {
            // Unity's null check treats a destroyed enemy as null; a live entry ends the frame
            // here, so the countdown only runs once the enemy is gone.
            if(spawnedEnemy!= null) {
                return;
            } else {
                if(!inSpawning) {
                    spawnedEnemies.Clear();
                    // Starts the 10-second countdown; the emptied list makes later frames skip the
                    // loop until the next spawn.
                    remainingSpawnTime = SpawnTime;
                    inSpawning= true;
                    break;
                }
            }
        }
        if(remainingSpawnTime >= 0) {
            remainingSpawnTime -= Time.deltaTime;
        }
        if (remainingSpawnTime <= 0) {
            SpawnEnemy();
        }
    }

    private void SpawnEnemy() {
        GameObject newSpawn = Instantiate(EnemyPrefab, transform.position, Quaternion.identity, transform);
        newSpawn.GetComponent<NetworkObject>().Spawn();
        spawnedEnemies.Add(newSpawn);
        // Resets the flag so the next death starts a new countdown.
        inSpawning = false;
    }
}
