// Targeting in the player prefab as its prefab file held it: the layers a click selects on, the target frames of an
// enemy, an NPC and a player with the target's effect icons, and the inspector with its enemy window (key H).
using UnityEngine;
using UnityEngine.UI;

static class Targeting
{
    public static void Build(GameObject player)
    {
        // Every layer but Ignore Raycast, water, the ground and the local player's own body.
        player.GetComponent<TargetSelection>().selectionLayers = ~(1 << 2 | 1 << World.WaterLayer | 1 << World.GroundLayer | 1 << World.LocalPlayerLayer);
        player.AddComponent<InspectingManager>().enemyWindow = EngineLoop.Prefab(EnemyWindow);

        Transform target = Ui.Make("Target", player.GetComponentInChildren<Canvas>().transform).transform;
        Frame<TargetVitalsEnemy>("EnemyFrame", target);
        Frame<TargetVitalsNPC>("NPCFrame", target);
        Frame<TargetVitalsPlayer>("PlayerFrame", target);
        var effects = target.gameObject.AddComponent<TargetEffectManager>();
        effects.Effects = Ui.Make("Buffs", target).transform;
        effects.Debuffs = Ui.Make("Debuffs", target).transform;
        effects.effectPrefab = EngineLoop.Prefab(EffectIcon);
    }

    // A frame with the target's name, level and health; it shows while its kind of target is selected.
    static void Frame<T>(string name, Transform parent) where T : Component
    {
        T frame = Ui.Add<T>(name, parent);
        GameScene.Set(frame, "uiPanel", frame.gameObject);
        GameScene.Set(frame, "nameText", Ui.Text("Name", frame.transform));
        GameScene.Set(frame, "levelText", Ui.Text("Level", frame.transform));
        GameScene.Set(frame, "backHealthBar", Ui.Image("BackHealthBar", frame.transform));
        GameScene.Set(frame, "frontHealthBar", Ui.Image("FrontHealthBar", frame.transform));
        GameScene.Set(frame, "valueText", Ui.Text("Value", frame.transform));
    }

    // An effect's icon with its remaining time, stack count and the mark of a curable effect.
    static GameObject EffectIcon()
    {
        var icon = Ui.Add<EffectPrefabScript>("EffectIcon", null);
        icon.icon = icon.gameObject.AddComponent<Image>();
        icon.durationText = Ui.Text("Duration", icon.transform);
        icon.stackCountText = Ui.Text("Stacks", icon.transform);
        icon.isCurable = Ui.Image("Curable", icon.transform);
        return icon.gameObject;
    }

    // The enemy's live stats, a line each; Esc closes it.
    static GameObject EnemyWindow()
    {
        var stats = Ui.Add<EnemyInspectToolStats>("EnemyWindow", null);
        foreach (var field in typeof(EnemyInspectToolStats).GetFields())
        {
            if (field.FieldType == typeof(Text)) field.SetValue(stats, Ui.Text(field.Name, stats.transform));
        }
        stats.gameObject.AddComponent<CloseScript>().Trader = stats.gameObject;
        return stats.gameObject;
    }
}
