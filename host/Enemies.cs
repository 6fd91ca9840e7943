// The enemies as their prefab files and the "Game" scene held them: an enemy prefab is the movement root (NavMeshAgent,
// EnemyMovement, the animator) with the child "Enemy" (its stats, combat and collider), its stats, skills and loot from
// Resources/Enemies; the scene's respawn points and its world spawn point; the player's dead window.
using Unity.Netcode;
using Unity.Netcode.Components;
using UnityEngine;
using UnityEngine.AI;

public static class Enemies
{
    // The enemy prefab of Resources/Enemies/<name> (stats), <name>Skills (skill set) and <name>Loot (loot table).
    public static GameObject Prefab(string name, Vector3 size)
    {
        var root = new GameObject(name);
        root.AddComponent<NetworkObject>();
        root.AddComponent<NetworkTransform>();
        root.AddComponent<NavMeshAgent>().stoppingDistance = 2;
        root.AddComponent<EnemyMovement>();
        root.AddComponent<EnemyAnimatorBoolSetter>();
        new GameObject("Model").AddComponent<Animator>().transform.SetParent(root.transform, false);

        var body = new GameObject("Enemy");
        body.transform.SetParent(root.transform, false);
        body.layer = World.EnemyLayer;
        var box = body.AddComponent<BoxCollider>();
        box.center = new Vector3(0, size.y / 2, 0);
        box.size = size;
        var enemy = body.AddComponent<Enemy>();
        enemy.statsSO = Resources.Load<EnemyStatsSO>("Enemies/" + name);
        enemy.lootTable = Resources.Load<LootTable>("Enemies/" + name + "Loot");
        body.AddComponent<EnemyCombat>().skillSet = Resources.Load<EnemySkillSet>("Enemies/" + name + "Skills");
        Ambience.Enemy(body);
        return root;
    }

    // The places a dead player retreats to (the village by the start, and the far meadow) and the world spawn point.
    public static void Build()
    {
        new GameObject("RespawnPoint").AddComponent<RespwnPoint>().transform.position = new Vector3(0, 0, -10);
        new GameObject("RespawnPoint").AddComponent<RespwnPoint>().transform.position = new Vector3(0, 0, 90);
        var spawn = new GameObject("SpawnPoint");
        spawn.transform.position = new Vector3(80, 0, 80);
        spawn.AddComponent<NetworkObject>();
        spawn.AddComponent<SpawnPoint>().EnemyPrefab = World.Enemy;
    }

    // The dead window the player's DeadManager opens in his canvas: retreat, and revive once someone offers it.
    public static void Player(GameObject player)
    {
        player.GetComponent<DeadManager>().deadScreen = EngineLoop.Prefab(() =>
        {
            var screen = Ui.Add<DeadScreen>("DeadScreen", null);
            Ui.Text("Text", screen.transform, "You are dead");
            Ui.Button("RetreatButton", screen.transform, "Retreat", screen.Retreat);
            Ui.Button("ReviveButton", screen.transform, "Revive", screen.Revive).interactable = false;
            return screen.gameObject;
        });
    }
}
