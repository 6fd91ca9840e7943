// The ambience as the editor's game scene and prefabs held it: a fog zone behind the spawn, short of the pond, that
// thickens the fog while a player (the body tagged "Player") is inside; the wind the shaders sway with; and the name plate
// that turns to the local camera over the enemy prefab and the NPCs, with the handler that shows the enemy's tooltip under
// the pointer.
using EldeRix;
using UnityEngine;

static class Ambience
{
    public static void Build()
    {
        var fog = new GameObject("FogZone").AddComponent<BoxCollider>();
        fog.isTrigger = true;
        fog.size = new Vector3(8, 4, 6);
        fog.transform.position = new Vector3(0, 0, -16);
        fog.gameObject.AddComponent<FogController>();

        var wind = new GameObject("Wind");
        wind.transform.rotation = Quaternion.Euler(0, 45, 0);
        wind.AddComponent<TopDownWind>();
    }

    public static void Player(GameObject root) => root.GetComponentInChildren<PlayerMovement>().tag = "Player";

    public static void Enemy(GameObject enemy)
    {
        enemy.AddComponent<Tooltip3DHandler>();
        NamePlate(enemy).AddComponent<NameMeshTextEnemy>();
    }

    // The name over a character (an enemy, or an NPC whose Start writes its name in it).
    public static GameObject NamePlate(GameObject character)
    {
        var plate = new GameObject("NamePlate");
        plate.transform.SetParent(character.transform, false);
        plate.transform.localPosition = new Vector3(0, 2.5f, 0);
        plate.AddComponent<TextMesh>();
        plate.AddComponent<MeshRenderer>();
        plate.AddComponent<FloatyNames>();
        return plate;
    }
}
