// The interface parts of the player prefab as its prefab file held them: the tooltip and the snapshot that the pin key
// keeps, the move mode with every window and HUD part draggable, the options window's key rows (a quick-bar slot or a
// window each) and scale rows (a HUD part each), and the HUD's money. Built last, once every window is in the canvas.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Interface
{
    public static void Build(GameObject root)
    {
        Transform canvas = root.GetComponentInChildren<Canvas>(true).transform;
        canvas.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0); // the overlay canvas covers the screen
        canvas.gameObject.AddComponent<UiToggleMode>();
        var tooltips = canvas.gameObject.AddComponent<ToolTipManagerUIBuilder>();
        tooltips.tooltipHolder = Ui.Make("Tooltips", canvas);
        tooltips.tooltipPrefab = EngineLoop.Prefab(Tooltip);
        tooltips.snapShotObject = EngineLoop.Prefab(Snapshot);

        Transform hud = canvas.Find("HUD");
        var money = Ui.Add<CurrentCurrencyValues>("Currency", hud);
        money.goldValue = Ui.Text("Gold", money.transform);
        money.silverValue = Ui.Text("Silver", money.transform);
        money.copperValue = Ui.Text("Copper", money.transform);

        foreach (InventorySlot_UI slot in canvas.GetComponentsInChildren<InventorySlot_UI>(true))
        {
            var trigger = slot.gameObject.AddComponent<EventTrigger>();
            trigger.triggers.Add(Entry(EventTriggerType.PointerEnter, slot.Enter));
            trigger.triggers.Add(Entry(EventTriggerType.PointerExit, slot.Exit));
        }

        // Esc hides every window; each window is dragged in move mode and has its key row.
        Transform options = canvas.Find("OptionsPanel");
        var escHandler = canvas.GetComponent<HideShowEscMenu>();
        escHandler.panels = canvas.GetComponentsInChildren<HideShowPanel>(true);
        foreach (Quickslot slot in hud.GetComponentsInChildren<Quickslot>(true))
        {
            KeyRow<Keybind>(slot.name, options, slot.primaryHotkey, slot.secondaryHotkey).quickslotSlot = slot.gameObject;
        }
        foreach (HideShowPanel window in escHandler.panels)
        {
            window.hideShowEscMenu = escHandler;
            Draggable(window.panel).GetComponent<RectTransform>().sizeDelta = new Vector2(400, 300);
            KeyRow<PanelKeybind>(window.panel.name, options, window.defaultPrimary, window.defaultSecondary).PanelName = window.panel.name;
        }
        foreach (Transform part in hud)
        {
            var scale = Ui.Add<ScaleScript>(part.name + "Scale", options);
            scale.PanelToScale = Draggable(part.gameObject);
            scale.ScaleValue = Ui.Text("Value", scale.transform);
            Ui.Button("Decrease", scale.transform, "-", scale.Decrease);
            Ui.Button("Increase", scale.transform, "+", scale.Increase);
        }
    }

    // An inventory slot's EventTrigger shows its item's tooltip while the pointer is over it (listeners bound to the slot).
    static EventTrigger.Entry Entry(EventTriggerType id, UnityAction<BaseEventData> call)
    {
        var entry = new EventTrigger.Entry { eventID = id };
        entry.callback.AddListener(call);
        return entry;
    }

    static void Enter(this InventorySlot_UI slot, BaseEventData data) => slot.OnPointerEnter();
    static void Exit(this InventorySlot_UI slot, BaseEventData data) => slot.OnPointerExit();

    static GameObject Draggable(GameObject panel)
    {
        panel.AddComponent<DraggableUiPanelWithToggleMode>();
        return panel;
    }

    // A row of the options window: the keys of a quick-bar slot or a window; a button's click records the next key.
    static T KeyRow<T>(string name, Transform options, KeyCode primary, KeyCode secondary) where T : Keybind
    {
        var row = Ui.Add<T>(name + "Keys", options);
        row.buttonPrimary = Ui.Button("Primary", row.transform, "", row.OnClickButtonPrimary);
        row.buttonSecondary = Ui.Button("Secondary", row.transform, "", row.OnClickButtonSecondary);
        row.buttonPrimaryText = row.buttonPrimary.GetComponentInChildren<Text>();
        row.buttonSecondaryText = row.buttonSecondary.GetComponentInChildren<Text>();
        row.defaultPrimary = primary;
        row.defaultSecondary = secondary;
        return row;
    }

    static GameObject Tooltip()
    {
        var tooltip = Ui.Add<ToolTipHolder>("Tooltip", null);
        tooltip.icon = Ui.Image("Icon", tooltip.transform);
        tooltip.infoTextArray = Lines(tooltip.transform);
        return tooltip.gameObject;
    }

    // The pinned copy of a tooltip, with its close button.
    static GameObject Snapshot()
    {
        var snapshot = Ui.Add<ToolTipReferenceSnapShot>("Snapshot", null);
        snapshot.icon = Ui.Image("Icon", snapshot.transform);
        snapshot.infoTextSpaces = Lines(snapshot.transform);
        snapshot.CloseButton = Ui.Button("CloseButton", snapshot.transform, "X", snapshot.OnCloseButtonClick);
        return snapshot.gameObject;
    }

    // A tooltip's lines: the most a tooltip fills, the last one for a cooldown or the time left.
    static Text[] Lines(Transform tooltip) => Enumerable.Range(1, 10).Select(i => Ui.Text("Line" + i, tooltip)).ToArray();
}
