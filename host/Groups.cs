// Groups and the instance finder as the "Game" scene and the player prefab held them: the group invite and instance invite
// prefabs of the grouping manager, its instance list; the group window (key G) listing the players online, the group's
// organisation panel (key O), the party frames in the HUD, and the instance finder (key J).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class Groups
{
    public static void Managers(GameObject managers)
    {
        managers.GetComponent<GroupingManager>().groupInvitePrefab = EngineLoop.Prefab(() =>
        {
            var invite = Ui.Add<GroupInvitePanel>("GroupInvite", null);
            invite.text = Ui.Text("Message", invite.transform);
            Ui.Button("AcceptButton", invite.transform, "Accept", invite.AcceptButtonClicked);
            Ui.Button("DeclineButton", invite.transform, "Decline", invite.DeclineButtonClicked);
            return invite.gameObject;
        });
        var instancing = managers.GetComponent<InstancingManager>();
        instancing.instanceDatabase = Resources.Load<InstanceDatabaseSO>("InstanceDatabase");
        instancing.instanceInvite = EngineLoop.Prefab(() =>
        {
            var invite = Ui.Add<InstancePanelPrefabScript>("InstanceInvite", null);
            invite.instanceNameText = Ui.Text("Name", invite.transform);
            invite.instanceDescriptionText = Ui.Text("Description", invite.transform);
            invite.InstanceGroupSizeText = Ui.Text("GroupSize", invite.transform);
            invite.InstanceDifficultyText = Ui.Text("Tier", invite.transform);
            Ui.Button("TravelButton", invite.transform, "Travel", invite.OnButtonClick);
            return invite.gameObject;
        });
    }

    public static void Windows(Transform canvas)
    {
        var window = Window<GroupWindow>("Group", canvas, KeyCode.G);
        window.contentTransform = Ui.Make("Players", window.transform).transform;
        window.PlayerPrefab = EngineLoop.Prefab(() =>
        {
            var row = Ui.Button<PlayerInGroupWindowPrefab>("PlayerRow", null, "", r => r.OnPrefabClicked);
            row.button = row.GetComponent<Button>();
            row.playerName = row.GetComponentInChildren<Text>();
            row.classPicture = Ui.Image("ClassPicture", row.transform);
            return row.gameObject;
        });
        Ui.Button("InviteButton", window.transform, "Invite", window.InviteClicked);

        var orga = Window<GroupOrgaPanel>("GroupOrga", canvas, KeyCode.O);
        Ui.Button("LeaveButton", orga.transform, "Leave group", orga.LeaveGroup);
        orga.orgaPlayerPanel = EngineLoop.Prefab(() =>
        {
            var row = Ui.Add<GroupPlayerOrgaPrefab>("OrgaRow", null);
            row.PlayerName = Ui.Text("Name", row.transform);
            row.ClassIcon = Ui.Image("ClassIcon", row.transform);
            row.MakeGroupLeadButton = Ui.Button("MakeLeadButton", row.transform, "Make lead", row.MakeGroupLead);
            row.MakeGroupAssistButton = Ui.Button("MakeAssistButton", row.transform, "Make assist", row.MakeGroupAssist);
            row.MakeTargetAssistButton = Ui.Button("MakeTargetAssistButton", row.transform, "Make target assist", row.MakeTargetAssist);
            return row.gameObject;
        });

        // A frame per member with their name, health and the mark of the lead, the assist or the target assist.
        var frames = Ui.Add<GroupUIManager>("PartyFrames", canvas.Find("HUD"));
        frames.groupPanel = orga;
        frames.PlayerUIPrefab = EngineLoop.Prefab(() =>
        {
            var frame = Ui.Add<GroupMemberHealthPrefab>("PartyFrame", null);
            frame.gameObject.AddComponent<Button>().onClick.AddListener(frame.SetTarget);
            frame.playerNameText = Ui.Text("Name", frame.transform);
            frame.classImage = Ui.Image("ClassImage", frame.transform);
            frame.leadImage = Ui.Image("Mark", frame.transform);
            frame.HealthBar = Ui.Image("HealthBar", frame.transform);
            frame.HealthText = Ui.Text("Health", frame.transform);
            frame.deadText = Ui.Inactive(Ui.Text("Dead", frame.transform, "Dead").gameObject).GetComponent<Text>();
            frame.leadSymbol = new Sprite { name = "Lead" };
            frame.assistSymbol = new Sprite { name = "Assist" };
            frame.targetAssistSymbol = new Sprite { name = "TargetAssist" };
            return frame.gameObject;
        });

        var finder = Window<InstanceFinder>("InstanceFinder", canvas, KeyCode.J);
        finder.parentGameobject = Ui.Make("Instances", finder.transform);
        finder.InstancePrefabGameobject = EngineLoop.Prefab(() =>
        {
            var row = Ui.Button<InstancePrefabPanel>("InstanceRow", null, "", p => p.SelectInstance);
            row.SelectButton = row.GetComponent<Button>();
            row.instanceName = row.GetComponentInChildren<Text>();
            row.selectedIndicator = Ui.Image("SelectedIndicator", row.transform);
            return row.gameObject;
        });
        finder.GroupSizeDropDown = Dropdown("GroupSizeDropDown", finder.transform, typeof(GroupSize));
        finder.TierDropDown = Dropdown("TierDropDown", finder.transform, typeof(GroupContentDifficultyLevel));
        finder.launchButton = Ui.Button("LaunchButton", finder.transform, "Launch", finder.LaunchInstance);
    }

    // A window T named name + "Window", hidden until its key shows it; Esc hides it.
    static T Window<T>(string name, Transform canvas, KeyCode key) where T : Component
    {
        var toggle = Ui.Add<HideShowPanel>(name, canvas);
        T window = Ui.Add<T>(name + "Window", toggle.transform);
        toggle.panel = Ui.Inactive(window.gameObject);
        toggle.hideShowEscMenu = canvas.GetComponent<HideShowEscMenu>();
        toggle.hideShowEscMenu.panels = toggle.hideShowEscMenu.panels.Append(toggle).ToArray();
        toggle.defaultSecondary = key;
        return window;
    }

    // A dropdown of an enum's values in their order: its caption "Label" and an item per option, named for it.
    static Dropdown Dropdown(string name, Transform parent, Type options)
    {
        var dropdown = Ui.Add<Dropdown>(name, parent);
        string[] names = Enum.GetNames(options);
        Ui.Text("Label", dropdown.transform, names[0]);
        for (int i = 0; i < names.Length; i++)
        {
            var item = Ui.Button<DropdownItem>(names[i], dropdown.transform, names[i], d => d.OnClick);
            item.dropdown = dropdown;
            item.value = i;
        }
        return dropdown;
    }

    // An item of a dropdown's list, as Unity's dropdown makes one per option: a click picks its option.
    class DropdownItem : MonoBehaviour
    {
        public Dropdown dropdown;
        public int value;

        public void OnClick()
        {
            dropdown.value = value;
            dropdown.GetComponentInChildren<Text>().text = name;
        }
    }
}
