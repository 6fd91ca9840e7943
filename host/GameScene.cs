// The "Game" scene as its scene file held it: the network session with the player prefab, the dev panel that starts a
// server or a client, and the scene's managers that the game finds. Server and clients build the same scene.
using System.Reflection;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class GameScene
{
    public const string Name = "Game";
    static GameObject playerPrefab;

    public static void Build()
    {
        // The effect prefabs come first, since the managers and scene objects built below use
        // them; Effects skips effects already made, so a second Build adds none.
        Combat.Effects();
        // The player prefab is made once and kept both here and in Resources.prefabs, so a later
        // Build reuses it.
        if (playerPrefab == null)
        {
            playerPrefab = EngineLoop.Prefab(PlayerPrefab.Build);
            Resources.prefabs[playerPrefab.name] = playerPrefab;
        }

        // Netcode spawns this prefab for each player who connects.
        new GameObject("NetworkManager").AddComponent<NetworkManager>().NetworkConfig.PlayerPrefab = playerPrefab;
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("DatabaseManager").AddComponent<DatabaseManager>();
        // A 1000 by 1 box centred at y −0.5 puts the ground's top at y 0.
        var ground = new GameObject("Ground").AddComponent<BoxCollider>();
        ground.size = new Vector3(1000, 1, 1000);
        ground.transform.position = new Vector3(0, -0.5f, 0);
        ground.gameObject.layer = World.GroundLayer;

        var effects = Networked("EffectEventManager");
        effects.AddComponent<EffectEventManager>().effectDatabase = Resources.Load<EffectDatabase>("EffectDatabase");
        effects.AddComponent<InductionInterruptManager>();
        Networked("EffectManagerServer").AddComponent<EffectManagerServer>();
        Networked("GameEventsManager").AddComponent<GameEventsManager>();
        var grouping = Networked("GroupingManager");
        grouping.AddComponent<GroupingManager>();
        grouping.AddComponent<InstancingManager>();
        // Groups.Managers looks up both managers with GetComponent, so it must run after they are
        // added.
        Groups.Managers(grouping);
        Networked("QuestManagerServer").AddComponent<QuestManagerServer>();
        Items.Traders();
        World.Build();
        Ambience.Build();
        Enemies.Build();
        Dungeon.Build();
        BossFight.Build();
        Combat.Scene();
        Quests.Givers();

        Transform canvas = Ui.Add<Canvas>("Canvas", null).transform;
        var netcodeUi = Ui.Add<TestingNetcodeUI>("TestingNetcodeUI", canvas);
        // The field names must match TestingNetcodeUI's own fields exactly; an unmatched name
        // makes GetField return null, and SetValue then throws.
        Set(netcodeUi, "startHostButton", Ui.Button("StartServerButton", netcodeUi.transform, "Server"));
        Set(netcodeUi, "startClientButton", Ui.Button("StartClientButton", netcodeUi.transform, "Client"));
    }

    static GameObject Networked(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<NetworkObject>();
        return go;
    }

    // A private [SerializeField] field, as the inspector sets it.
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
}
