// The GrizzleClaw's cave as the "Game" scene held it: an instance (placed as the dungeons are) whose MobSpawn spawns the
// boss prefab (the enemy prefab of Resources/Enemies/GrizzleClaw with Boss, its fight controller, the frontal cone's box and
// the jump's box), the fight manager with the hive spawn points on the ground and on the trees, the reset zone at the
// entrance and the flower meadow; the prefabs of the hive to carry, the tree hive and the honey puddle.
using Unity.Netcode;
using UnityEngine;

static class BossFight
{
    static GameObject grizzleClaw, beeHive, treeBeeHive, honeyPuddle;

    public static void Build()
    {
        if (grizzleClaw == null)
        {
            honeyPuddle = Register(EngineLoop.Prefab(HoneyPuddle));
            beeHive = Register(EngineLoop.Prefab(BeeHive));
            treeBeeHive = Register(EngineLoop.Prefab(TreeBeeHive));
            grizzleClaw = Register(EngineLoop.Prefab(GrizzleClaw));
            // The controller sees the group gone before the boss's Enemy resets itself, so the fight manager resets the fight
            EngineLoop.executionOrder[typeof(GrizzleClawBossFightController)] = -1;
        }
        GameObject cave = Dungeon.Place(2, new Vector3(500, 0, 300), (grizzleClaw, new Vector3(0, 0, 20))).gameObject;

        var manager = Child("FightManager", cave, Vector3.zero).AddComponent<GrizzleClawFightManager>();
        manager.beeHivePrefab = beeHive;
        manager.beeHiveSpawnPoints = new[] { Child("HiveSpawn", cave, new Vector3(-2, 0, 10)).transform, Child("HiveSpawn", cave, new Vector3(2, 0, 10)).transform };
        manager.treeBeeHivePrefab = treeBeeHive;
        manager.treeBeeHiveSpawnPoints = new[] { Child("TreeHiveSpawn", cave, new Vector3(-3, 0, 6)).transform, Child("TreeHiveSpawn", cave, new Vector3(3, 0, 6)).transform };
        manager.bienenPuddleDrop = honeyPuddle;
        manager.beeHiveDropPuddle = honeyPuddle;

        Trigger("ResetZone", cave, new Vector3(0, 0, -6), new Vector3(30, 4, 2)).AddComponent<BossReset>().fightManager = manager;
        GameObject meadow = Trigger("FlowerMeadow", cave, new Vector3(-12, 0, 18), new Vector3(6, 4, 6));
        meadow.AddComponent<Blumenwiese>().spotLight = Child("SpotLight", meadow, Vector3.zero);
    }

    static GameObject Register(GameObject prefab) => Resources.prefabs[prefab.name] = prefab;

    static GameObject GrizzleClaw()
    {
        GameObject root = Enemies.Prefab("GrizzleClaw", new Vector3(2.5f, 3, 2.5f));
        GameObject body = root.transform.Find("Enemy").gameObject;
        body.AddComponent<Boss>().lootTable = Resources.Load<BossLootTable>("Enemies/GrizzleClawBossLoot");
        var controller = body.AddComponent<GrizzleClawBossFightController>();
        controller.enemyLayers = ~0;
        // The frontal cone: OverlapBox takes ten times the box's scale as half extents, 8 m ahead and 4 m to each side.
        controller.attackRange = Child("AttackRange", body, new Vector3(0, 1, 8));
        controller.attackRange.transform.localScale = new Vector3(0.4f, 0.2f, 0.8f);
        Trigger("JumpBox", body, Vector3.zero, new Vector3(16, 4, 16)).AddComponent<GetJumpBoxGrizzly>();
        return root;
    }

    static GameObject BeeHive()
    {
        GameObject hive = Networked("BeeHive", new Vector3(1, 1, 1));
        hive.AddComponent<NPC>().npcType = NPCType.PickUpItem;
        hive.GetComponent<NPC>().npcName = "Beehive";
        hive.AddComponent<BeeHivePickUp>();
        return hive;
    }

    // A hive hanging in a tree: one hit of the frontal cone brings it down, and it drops its honey.
    static GameObject TreeBeeHive()
    {
        GameObject hive = Networked("TreeBeeHive", new Vector3(1, 1, 1));
        var npc = hive.AddComponent<NPC>();
        npc.npcType = NPCType.NormalNPC;
        npc.npcName = "Tree beehive";
        npc.currentHealth.Value = 1;
        hive.AddComponent<Animator>();
        var dropping = hive.AddComponent<DroppingBeeHive>();
        dropping.honeyPuddlePhase2 = dropping.honeyPuddlePhase3 = honeyPuddle;
        return hive;
    }

    static GameObject HoneyPuddle()
    {
        GameObject puddle = Networked("HoneyPuddle", new Vector3(5, 2, 5));
        puddle.GetComponent<BoxCollider>().isTrigger = true;
        puddle.layer = 2; // Ignore Raycast: a click goes through it
        puddle.AddComponent<HoneyPuddle>();
        return puddle;
    }

    static GameObject Networked(string name, Vector3 size)
    {
        var go = new GameObject(name);
        go.AddComponent<NetworkObject>();
        var box = go.AddComponent<BoxCollider>();
        box.center = new Vector3(0, size.y / 2, 0);
        box.size = size;
        return go;
    }

    static GameObject Trigger(string name, GameObject parent, Vector3 localPosition, Vector3 size)
    {
        var box = Child(name, parent, localPosition).AddComponent<BoxCollider>();
        box.gameObject.layer = 2; // Ignore Raycast: a click goes through it
        box.isTrigger = true;
        box.center = new Vector3(0, size.y / 2, 0);
        box.size = size;
        return box.gameObject;
    }

    static GameObject Child(string name, GameObject parent, Vector3 localPosition)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }
}
