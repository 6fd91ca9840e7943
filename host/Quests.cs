// The quests as the editor's scene and player prefab held them: the quest givers of the game scene (NPCs with a
// QuestPoint whose entity IDs the quest data in Resources/Quests names), and in the player's canvas the quest window,
// the selection window for an NPC with several quests, and the quest log (key L).
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

static class Quests
{
    // The Elder gives the quests and takes them back; the Scout is the one to talk to. The bears are entity 1.
    public static void Givers()
    {
        Giver("Elder", 101, new Vector3(-1.5f, 0, 3.5f));
        Giver("Scout", 102, new Vector3(2, 0, -3));
    }

    static void Giver(string name, int entityID, Vector3 position)
    {
        var body = new GameObject(name).AddComponent<BoxCollider>();
        body.center = new Vector3(0, 1, 0);
        body.size = new Vector3(1, 2, 1);
        body.transform.position = position;
        body.gameObject.AddComponent<NetworkObject>();
        var npc = body.gameObject.AddComponent<NPC>();
        npc.npcType = NPCType.QuestNPC;
        npc.npcName = name;
        body.gameObject.AddComponent<QuestPoint>().entityID = entityID;
        Ambience.NamePlate(body.gameObject);
    }

    public static void Windows(Transform canvas)
    {
        GameObject rewardItem = EngineLoop.Prefab(() =>
        {
            var item = Ui.Add<ItemPrefabQuestLog>("RewardItem", null);
            item.itemIcon = Ui.Image("Icon", item.transform);
            item.itemName = Ui.Text("Name", item.transform);
            item.itemAmount = Ui.Text("Amount", item.transform);
            return item.gameObject;
        });

        // The window's script stays active (its Start finds the player); its panel shows one quest.
        var window = Ui.Add<QuestWindow>("QuestWindow", canvas);
        Transform panel = (window.questWindow = Ui.Inactive(Ui.Make("QuestPanel", window.transform))).transform;
        window.QuestName = Ui.Text("QuestName", panel);
        window.QuestLevel = Ui.Text("QuestLevel", panel);
        window.QuestDifficulty = Ui.Text("QuestDifficulty", panel);
        window.QuestTarget = Ui.Text("QuestTarget", panel);
        window.QuestStory = Ui.Text("QuestStory", panel);
        window.questRewardPanel = Ui.Make("Rewards", panel);
        window.XPReward = Ui.Text("XPReward", window.questRewardPanel.transform);
        window.rewardPanel = Ui.Make("RewardItems", window.questRewardPanel.transform).transform;
        window.rewardPanelItemPrefab = rewardItem;
        window.AcceptButton = Ui.Button("AcceptButton", panel, "Accept", window.AcceptQuest);
        window.DeclineButton = Ui.Button("DeclineButton", panel, "Decline", window.DeclineQuest);
        window.Continue = Ui.Button("ContinueButton", panel, "Continue", window.ContinueQuest);
        window.Complete = Ui.Button("CompleteButton", panel, "Complete", window.CompleteQuest);

        var selection = Ui.Add<QuestSelectionWindow>("QuestSelectionWindow", canvas);
        Ui.Inactive(selection.gameObject);
        selection.QuestPrefab = EngineLoop.Prefab(() =>
        {
            var row = Ui.Button<QuestAcceptPrefabScript>("QuestRow", null, "", r => r.OnClick);
            row.NameAndLevelText = row.GetComponentInChildren<Text>();
            return row.gameObject;
        });
        selection.StartText = Ui.Text("StartText", selection.transform, "New quests").gameObject;
        selection.QuestCanStart = Ui.Make("CanStart", selection.transform).GetComponent<RectTransform>();
        selection.ContinueText = Ui.Text("ContinueText", selection.transform, "Quests in progress").gameObject;
        selection.QuestCanContinue = Ui.Make("CanContinue", selection.transform).GetComponent<RectTransform>();
        selection.EndText = Ui.Text("EndText", selection.transform, "Quests to finish").gameObject;
        selection.QuestCanEnd = Ui.Make("CanEnd", selection.transform).GetComponent<RectTransform>();

        // The log: a row per quest in progress or to finish; a row's click shows its details.
        var toggle = Ui.Add<HideShowPanel>("QuestLog", canvas);
        var log = Ui.Add<QuestLog>("QuestLogWindow", toggle.transform);
        toggle.panel = Ui.Inactive(log.gameObject);
        toggle.defaultSecondary = KeyCode.L;
        log.QuestCount = Ui.Text("QuestCount", log.transform);
        log.targetPanel = Ui.Add<ScrollRect>("QuestList", log.transform).transform;
        log.activeQuestPrefab = EngineLoop.Prefab(() =>
        {
            var row = Ui.Button<QuestLogQuestPrefab>("QuestLogRow", null, "", r => r.SetQuestInfoData);
            row.QuestName = row.GetComponentInChildren<Text>();
            return row.gameObject;
        });
        Transform info = (log.QuestLogQuestInfo = Ui.Make("QuestInfo", log.transform)).transform;
        log.QuestName = Ui.Text("QuestName", info);
        log.QuestLevel = Ui.Text("QuestLevel", info);
        log.QuestDifficulty = Ui.Text("QuestDifficulty", info);
        log.QuestTarget = Ui.Text("QuestTarget", info);
        log.XpReward = Ui.Text("XPReward", info);
        log.rewardsPanel = Ui.Make("RewardItems", info).transform;
        log.itemRewards = rewardItem;
    }
}
