// The player prefab (NetworkConfig.PlayerPrefab) as its prefab file held it: the character scripts of a Fighter or a
// Swordmaster, the body with its camera, and the player's own canvas (HUD, quick bar, trait tree, loading screen,
// options and Esc menu).
using UnityEngine;
using UnityEngine.UI;
using Unity.Netcode;

static class PlayerPrefab
{
    public static GameObject Build()
    {
        var root = new GameObject("Player");
        // The NetworkObject on the root is what lets the prefab serve as the networked player
        // object.
        root.AddComponent<NetworkObject>();
        var player = root.AddComponent<Player>();
        // The stat and combat scripts of both classes are always added; the playerClass fields
        // below tell the two combat scripts apart.
        root.AddComponent<PlayerStats>();
        root.AddComponent<PlayerStatsFighter>();
        root.AddComponent<PlayerStatsSwordmaster>();
        root.AddComponent<PlayerLevel>();
        // The skill database is loaded once and shared by the skill manager, the Swordmaster skill
        // fields and the quick bar.
        var database = Resources.Load<SkillDatabase>("SkillDatabase");
        root.AddComponent<PlayerSkillManager>().skillDatabase = database;
        var fighter = root.AddComponent<PlayerCombatFighter>();
        fighter.playerClass = PlayerClass.Fighter;
        fighter.player = player;
        var swordmaster = root.AddComponent<PlayerCombatSwordmaster>();
        swordmaster.playerClass = PlayerClass.Swordmaster;
        swordmaster.player = player;
        // Every public Skill field of PlayerCombatSwordmaster is filled from the database entry
        // whose name plus "Skill" equals the field name, so an entry named X fills a field named
        // XSkill; each such field needs a matching entry.
        foreach (var field in typeof(PlayerCombatSwordmaster).GetFields())
        {
            if (field.FieldType == typeof(Skill)) field.SetValue(swordmaster, database.skills.Find(s => s.name + "Skill" == field.Name).skill);
        }
        swordmaster.LieutenantsLitanyIcon = new Sprite { name = "LieutenantsLitany" };
        swordmaster.LieutenantsDirgeIcon = new Sprite { name = "LieutenantsDirge" };
        root.AddComponent<TargetSelection>();
        // The 24 must match the 24 inventory slots that Items.Windows builds.
        GameScene.Set(root.AddComponent<InventoryHolder>(), "inventorySize", 24);
        // EquipmentManager has to be on the root before Canvas runs, because Items.Windows looks
        // it up there to hand it the paper-doll slots.
        root.AddComponent<EquipmentManager>();
        root.AddComponent<QuestManagerPlayer>();
        root.AddComponent<DeadManager>();
        root.AddComponent<InputManager>();
        Body(root.transform);
        SwordmasterTraits(root.transform);
        // Canvas creates the HUD, OptionsPanel and HideShowEscMenu that Interface.Build later
        // finds by name and type.
        Canvas(root.transform, player, database);
        World.PlayerBody(root);
        Ambience.Player(root);
        Enemies.Player(root);
        Targeting.Build(root);
        Combat.Player(root);
        Interface.Build(root); // last: it wires every window
        return root;
    }

    // The moving body: controller, model, the point the camera looks at and the camera that follows it.
    static void Body(Transform root)
    {
        var body = Child("Body", root);
        // With its center 1 up, the controller's capsule is lifted to stand on the body's origin
        // rather than being centered on it.
        body.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
        body.AddComponent<PlayerMovement>();
        var model = Child("Model", body.transform);
        model.AddComponent<Animator>();
        var lookAt = Child("LookAtPoint", body.transform);
        lookAt.transform.localPosition = new Vector3(0, 1.6f, 0);
        var camera = Child("Camera", body.transform);
        // The MainCamera tag is what Camera.main looks for when finding this camera.
        camera.tag = "MainCamera";
        // As a child of the body, the camera sits 3 up and 6 behind and moves along with the
        // player.
        camera.transform.localPosition = new Vector3(0, 3, -6);
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();
        var controller = camera.AddComponent<CameraController>();
        controller.player = body.transform;
        controller.lookAtPoint = lookAt.transform;
        controller.playerMesh = model;
    }

    static void Canvas(Transform root, Player player, SkillDatabase database)
    {
        Transform canvas = Ui.Add<Canvas>("Canvas", root).transform;
        canvas.gameObject.AddComponent<CanvasHider>();
        canvas.gameObject.AddComponent<BringToFront>();

        Transform hud = Ui.Make("HUD", canvas).transform;
        player.playerNameText = Ui.Text("PlayerName", hud);
        var health = Ui.Add<HealthBar>("HealthBar", hud);
        health.backHealthBar = Ui.Image("BackHealthBar", health.transform);
        health.frontHealthBar = Ui.Image("FrontHealthBar", health.transform);
        GameScene.Set(health, "valueText", Ui.Text("Value", health.transform));
        var xp = Ui.Add<XPBar>("XPBar", hud);
        xp.backXpBar = Ui.Image("Bar", xp.transform);
        GameScene.Set(xp, "valueText", Ui.Text("Value", xp.transform));
        GameScene.Set(xp, "levelText", Ui.Text("Level", xp.transform));
        var bar = Ui.Add<QuickslotManager>("QuickBar", hud);
        bar.skillDatabase = database;
        // For the ten quick-bar slots, each index i maps to one key of the top number row.
        bar.quickslots = new Quickslot[10];
        for (int i = 0; i < bar.quickslots.Length; i++)
        {
            Button button = Ui.Button("Quickslot" + (i + 1), bar.transform, "");
            var slot = bar.quickslots[i] = button.gameObject.AddComponent<Quickslot>();
            slot.button = button;
            slot.text = button.GetComponentInChildren<Text>();
            slot.Icon = Ui.Image("Icon", button.transform);
            // The locked-skill overlay starts hidden.
            slot.isLockedSkill = Inactive(Ui.Image("Locked", button.transform).gameObject);
            // For slot index 0 the key is Alpha1, index 8 gets Alpha9, and index 9 (the tenth
            // slot) gets Alpha0, following the number row's order.
            slot.secondaryHotkey = i < 9 ? KeyCode.Alpha1 + i : KeyCode.Alpha0;
            slot.index = i;
        }

        player.LoadingScreen = Inactive(Ui.Make("LoadingScreen", canvas));
        player.loadingBar = Ui.Image("LoadingBar", player.LoadingScreen.transform);

        var options = Ui.Add<OptionsWindow>("OptionsPanel", canvas);
        options.optionsWindow = player.optionsPanel = options.gameObject; // open in the prefab: its rows load the keys; the loading hides it
        Ui.Button("CloseButton", options.transform, "Close", options.Close);

        // The Esc handler is created before the trait tree, because TraitTree gives it its first
        // panel list and hooks its toggle to it.
        var escHandler = canvas.gameObject.AddComponent<HideShowEscMenu>();
        player.Traittree = TraitTree(canvas, escHandler);
        Quests.Windows(canvas);
        Items.Windows(root, canvas);
        Groups.Windows(canvas);
        var esc = Ui.Add<EscMenu>("EscMenu", canvas);
        // The chained assignment gives the menu and the handler the same inactive object, so the
        // menu starts closed.
        esc.escMenu = escHandler.escMenu = Inactive(esc.gameObject);
        esc.hideShowEscMenu = escHandler;
        esc.OptionsMenu = player.optionsPanel;
        // Logging out leads back to the character screen scene.
        esc.scene = LoginScene.Name;
        Ui.Button("BackButton", esc.transform, "Back", esc.Back);
        Ui.Button("OptionsButton", esc.transform, "Options", esc.Options);
        Ui.Button("LogoutButton", esc.transform, "Log out", esc.Logout);
        Ui.Button("QuitButton", esc.transform, "Quit", esc.Quit);
    }

    // The trait tree: its manager puts the trait scripts on the player (the server hides the canvas, and their Update must
    // run there) and a slot per grid cell; its first child is the window, which the manager shows while the grid lays
    // out and the N key toggles.
    static GameObject TraitTree(Transform canvas, HideShowEscMenu escHandler)
    {
        var manager = Ui.Add<TraitPointManager>("TraitTree", canvas);
        Transform window = Ui.Make("TraitWindow", manager.transform).transform;
        // The canvas's parent is the player root, so the trait scripts land on the player object
        // itself.
        manager.traitHolder = canvas.parent.gameObject;
        manager.acceptButton = Ui.Button("AcceptButton", window, "Accept", manager.AcceptButtonClicked);
        // The grid layout positions the trait slots the manager creates under this transform.
        manager.traitTransform = Ui.Add<GridLayoutGroup>("TraitSlots", window).transform;
        manager.traitSlotPrefab = EngineLoop.Prefab(() =>
        {
            var slot = Ui.Add<Image>("TraitSlot", null).gameObject;
            slot.AddComponent<TraitUI>();
            Ui.Text("Rank", slot.transform);
            return slot;
        });
        var points = manager.gameObject.AddComponent<TraitPointsInLines>();
        points.availableTraitPoints = Ui.Text("AvailablePoints", window);
        points.TraitPoints = Ui.Text("TotalPoints", window);
        var spec = manager.gameObject.AddComponent<TraitPointSpecScript>();
        spec.traitTree = manager.gameObject;
        spec.specSelection = Ui.Make("SpecSelection", window);
        // The loops fill nine fields, three per color, such as BlueSpecName, GreenSpecDescription
        // and RedSpecEffect.
        foreach (string color in new[] { "Blue", "Green", "Red" })
        {
            foreach (string part in new[] { "Name", "Description", "Effect" })
            {
                GameScene.Set(spec, color + "Spec" + part, Ui.Text(color + part, spec.specSelection.transform));
            }
        }
        Progression.SpecButtons(spec, window);
        var toggle = manager.gameObject.AddComponent<HideShowPanel>();
        toggle.panel = Inactive(window.gameObject);
        toggle.hideShowEscMenu = escHandler;
        toggle.defaultSecondary = KeyCode.N;
        // This list holds only the trait tree for now; Interface.Build later replaces it with
        // every HideShowPanel in the canvas.
        escHandler.panels = new[] { toggle };
        // The returned window becomes player.Traittree.
        return toggle.panel;
    }

    // The Swordmaster's traits that its skills and effects look up on the player. No Swordmaster grid loads them, so they
    // stay at rank 0, on an inactive holder: only the grid's StartMethod readies a trait for its Update.
    static void SwordmasterTraits(Transform root)
    {
        // Because the holder is inactive, the traits' Update does not run on it.
        var holder = Inactive(Child("SwordmasterTraits", root));
        foreach (var trait in new[] { typeof(HeavyBlows), typeof(DeathByAThousandBlades), typeof(DoubleDownTraitSwordmaster), typeof(Wrathful), typeof(StrongPosture), typeof(DeepCutsTrait) })
        {
            holder.AddComponent(trait);
        }
    }

    static GameObject Child(string name, Transform parent)
    {
        var go = new GameObject(name);
        // With worldPositionStays false, the child keeps its local values, so it starts at its
        // parent's position.
        go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }
}
