using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class SpawnPoint : NetworkBehaviour {
    public GameObject EnemyPrefab;
    List<GameObject> spawnPoints = new List<GameObject>();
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
        foreach (GameObject spawnPoint in spawnPoints) {
            if(spawnPoint!= null) {
                return;
            } else {
                if(!inSpawning) {
                    spawnPoints.Clear();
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
        spawnPoints.Add(newSpawn);
        inSpawning = false;
    }
}
