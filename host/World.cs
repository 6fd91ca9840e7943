// The world of the "Game" scene as its scene file held it: the bear (the enemy prefab, registered for runtime spawns and
// placed twice) and a pond whose water volume is tagged "Water"; and the parts of the player's body that meet the world:
// the water check, the position its owner sends, the layer that stops its dash and its camera.
using Unity.Netcode.Components;
using UnityEngine;

static class World
{
    // The project's layers the scene uses; the game moves the local player's body to layer 14.
    public const int WaterLayer = 4, EnemyLayer = 8, GroundLayer = 10, LocalPlayerLayer = 14;

    // The enemy prefab: the bear of Resources/Enemies/Bear.
    public static GameObject Enemy;

    public static void Build()
    {
        if (Enemy == null)
        {
            Enemy = EngineLoop.Prefab(() => Enemies.Prefab("Bear", new Vector3(1.5f, 2, 1.5f)));
            Resources.prefabs[Enemy.name] = Enemy;
        }
        Object.Instantiate(Enemy, new Vector3(0, 0, 20), Quaternion.identity).name = "Bear";
        Object.Instantiate(Enemy, new Vector3(10, 0, 40), Quaternion.identity).name = "Bear";

        var pond = new GameObject("Pond") { tag = "Water", layer = WaterLayer }.AddComponent<BoxCollider>();
        pond.isTrigger = true;
        pond.size = new Vector3(40, 3, 10);
        pond.transform.position = new Vector3(0, 1, -25);
    }

    // The player's body: it swims in water, its owner moves it for everyone, its dash and camera stop at the ground.
    public static void PlayerBody(GameObject player)
    {
        GameObject body = player.GetComponentInChildren<PlayerMovement>().gameObject;
        body.AddComponent<WaterCheck>();
        body.AddComponent<NetworkTransform>().AuthorityMode = NetworkTransform.AuthorityModes.Owner;
        body.GetComponent<PlayerMovement>().layerMask = 1 << GroundLayer;
        body.GetComponentInChildren<CameraController>().layerMask = 1 << GroundLayer;
    }
}
