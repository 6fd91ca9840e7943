// Combat as the editor's prefabs and game scene held it: a prefab per effect of the EffectDatabase, with its script and
// (where the script leaves it to the inspector) its duration; a brute to fight in the scene; in the player's
// canvas the skills window (key K), the skill on the cursor, the cast bar and the player's own effect bars.
using System.Collections.Generic;
using System.Linq;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Combat
{
    // The durations set on the effect prefabs whose scripts do not set their own, by effect ID.
    static readonly Dictionary<int, float> durations = new Dictionary<int, float>
    {
        [100018] = 120, [101005] = 10, [102001] = 10, [201011] = 20, [201012] = 11, [201015] = 10, [201023] = 300, [300001] = 3,
    };

    // Each effect of the EffectDatabase on a prefab of its own that knows its data; the data asset and the prefab are
    // named for the effect's script. Made once, before the scene's objects use them.
    public static void Effects()
    {
        foreach (EffectData data in Resources.Load<EffectDatabase>("EffectDatabase").effects)
        {
            if (data.effect != null) continue;
            data.effect = Resources.prefabs[data.name] = EngineLoop.Prefab(() =>
            {
                var effect = new GameObject(data.name);
                effect.AddComponent<NetworkObject>();
                var script = (EffectScript)effect.AddComponent(typeof(EffectScript).Assembly.GetType(data.name));
                script.defaultEffectData = data;
                if (durations.TryGetValue(data.effectID, out float duration)) script.duration.Value = duration;
                return effect;
            });
        }
    }

    static GameObject brute;

    // West of the spawn a brute whose crushing blow is a cast that an interrupt breaks, and that stuns, and that heals itself when
    // hurt; its cast shows over it.
    public static void Scene()
    {
        brute ??= EngineLoop.Prefab(() =>
        {
            GameObject enemy = Enemies.Prefab("Brute", new Vector3(1.5f, 2.5f, 1.5f));
            CastBar(enemy.transform.Find("Enemy"));
            enemy.GetComponentInChildren<Enemy>().healIncrease.Value = 1; // its heal stat: Lick Wounds heals its base stat
            return enemy;
        });
        UnityEngine.Object.Instantiate(brute, new Vector3(-30, 0, 0), Quaternion.identity).name = "Brute";
    }

    // The bar that fills while its character casts, with the cast's name; yellow while damage or an interrupt can break it.
    static void CastBar(Transform parent)
    {
        var cast = Ui.Add<SelfInductionDisplay>("CastBar", parent);
        cast.inductionPanel = Ui.Inactive(Ui.Make("Cast", cast.transform));
        cast.inductionBar = Ui.Image("Bar", cast.inductionPanel.transform);
        cast.inductionName = Ui.Text("Name", cast.inductionPanel.transform);
    }

    public static void Player(GameObject root)
    {
        Transform canvas = root.GetComponentInChildren<Canvas>().transform;
        Transform hud = canvas.Find("HUD");

        var bars = Ui.Add<PlayerEffectManager>("EffectBars", hud);
        bars.Effects = Ui.Make("Buffs", bars.transform).transform;
        bars.Debuffs = Ui.Make("Debuffs", bars.transform).transform;
        bars.effectPrefab = root.GetComponentInChildren<TargetEffectManager>(true).effectPrefab; // the target frame's icon

        CastBar(hud);

        var mouse = Ui.Add<MouseQuickSlotData>("MouseSkill", canvas);
        mouse.ItemSprite = mouse.gameObject.AddComponent<Image>();
        mouse.ItemCount = Ui.Text("Count", mouse.transform);
        root.GetComponentInChildren<QuickslotManager>(true).mouseQuickSlotData = mouse;

        // The skills window: a category per skill type, a skill in it that a held press picks up for the quick bar.
        var panel = Ui.Add<SkillsPanel>("Skills", canvas);
        var toggle = panel.gameObject.AddComponent<HideShowPanel>();
        panel.skillContainer = (toggle.panel = Ui.Inactive(Ui.Make("SkillsWindow", panel.transform))).transform;
        toggle.hideShowEscMenu = canvas.GetComponent<HideShowEscMenu>();
        toggle.hideShowEscMenu.panels = toggle.hideShowEscMenu.panels.Append(toggle).ToArray();
        toggle.defaultSecondary = KeyCode.K;
        panel.skillCategoryPrefab = EngineLoop.Prefab(() =>
        {
            var category = Ui.Add<SkillCategoryUI>("SkillCategory", null);
            category.skillPanel = category.gameObject;
            Transform header = Ui.Make("Header", category.transform).transform;
            category.categoryNameText = Ui.Text("Name", header);
            category.toggle = Ui.Add<Toggle>("Toggle", header);
            category.toggle.isOn = true;
            return category.gameObject;
        });
        panel.skillUIPrefab = EngineLoop.Prefab(() =>
        {
            var skill = Ui.Add<SkillUI>("Skill", null);
            skill.iconImage = skill.gameObject.AddComponent<Image>();
            skill.nameText = Ui.Text("Name", skill.transform);
            var down = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
            down.callback.AddListener(skill.PointerDown);
            skill.gameObject.AddComponent<EventTrigger>().triggers.Add(down);
            return skill.gameObject;
        });
    }

    // The skill's EventTrigger calls OnPointerDownHold on a press (a listener bound to the skill, as the editor's).
    static void PointerDown(this SkillUI skill, BaseEventData data) => skill.OnPointerDownHold();
}
