// The dungeon instances as the "Game" scene held them, far from the world: each a networked Instance on a floor of the
// "Instance" layer, with its InstanceManager, the exit portal beside the place where the group arrives, and a MobSpawn per
// mob. The Bear Den's mobs are cave bears (the enemy prefab with the stats of Resources/Enemies/CaveBear).
using Unity.Netcode;
using UnityEngine;

static class Dungeon
{
    static GameObject caveBear;

    public static void Build()
    {
        if (caveBear == null)
        {
            caveBear = EngineLoop.Prefab(() => Enemies.Prefab("CaveBear", new Vector3(1.5f, 2, 1.5f)));
            Resources.prefabs[caveBear.name] = caveBear;
        }
        Place(1, new Vector3(300, 0, 300), (caveBear, new Vector3(-4, 0, 20)), (caveBear, new Vector3(4, 0, 24)));
    }

    // The instance of the database's id: the group arrives at position, the exit portal stands ahead on the right, and each
    // mob spawns at its offset from position.
    public static Instance Place(int id, Vector3 position, params (GameObject mob, Vector3 offset)[] mobs)
    {
        InstanceSO instanceSO = Resources.Load<InstanceDatabaseSO>("InstanceDatabase").instances.Find(i => i.InstanceID == id);
        var root = new GameObject(instanceSO.name);
        root.transform.position = position;
        root.AddComponent<NetworkObject>();
        var instance = root.AddComponent<Instance>();
        instance.instanceSO = instanceSO;

        // The portal is the instance's first character: a click on it selects it.
        var portal = Child("ExitPortal", root, new Vector3(3, 0, 2)).AddComponent<BoxCollider>();
        portal.center = new Vector3(0, 1, 0);
        portal.size = new Vector3(1, 2, 1);
        var npc = portal.gameObject.AddComponent<NPC>();
        npc.npcType = NPCType.PickUpItem;
        npc.npcName = "Exit portal";
        portal.gameObject.AddComponent<TeleportInstancePortal>();

        var floor = Child("Floor", root, Vector3.zero).AddComponent<BoxCollider>();
        floor.gameObject.layer = LayerMask.NameToLayer("Instance");
        floor.center = new Vector3(0, -0.5f, 0);
        floor.size = new Vector3(80, 1, 80);

        Child("InstanceManager", root, Vector3.zero).AddComponent<InstanceManager>().instancePrefab = root;
        Child("RespawnPoint", root, Vector3.zero).AddComponent<RespwnPoint>(); // a retreat after a wipe comes back in here
        foreach ((GameObject mob, Vector3 offset) in mobs)
        {
            Child("MobSpawn", root, offset).AddComponent<MobSpawn>().mobToSpawn = mob;
        }
        return instance;
    }

    static GameObject Child(string name, GameObject parent, Vector3 localPosition)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }
}
