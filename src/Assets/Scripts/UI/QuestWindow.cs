/*
 * Drives the quest detail window in three modes. Start mode shows level, difficulty, target,
 * story, rewards and a start XP estimate. Finish mode shows the finish story, rewards and a finish
 * XP estimate. Continue mode shows the next target and the current step text. Each Open method
 * stores the quest id, sets which buttons and panels are visible, and shows the window. The button
 * handlers send that id to the server through QuestManagerPlayer RPCs or a GameEventsManager RPC,
 * then close the window. Player references are looked up again if still null, so opening works
 * even before Start has run.
 */
using System.Linq;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public class QuestWindow : MonoBehaviour {
    public GameObject questWindow;
    public Text QuestName, QuestLevel, QuestDifficulty, QuestTarget, QuestStory;
    public Text QuestAcceptButton, QuestDeclineButton;
    public Button AcceptButton, DeclineButton, Continue, Complete;
    public Transform rewardPanel;
    public GameObject rewardPanelItemPrefab;
    /// <summary>
    /// Set by every Open method and read by the Accept, Continue and Complete handlers, so a
    /// handler acts on the quest opened most recently.
    /// </summary>
    string currentQuestId;
    public GameObject questRewardPanel;
    public Text XPReward;
    PlayerLevel playerLevel;
    /// <summary>
    /// Only OpenQuestContinueWindow sets this; ContinueQuest sends it as the NPC the player talked
    /// to.
    /// </summary>
    int entityID;
    HideShowEscMenu hideEscMenu;//Nur um Esc Menu ausblenden zu können
    QuestManagerPlayer questManager;


   
    void Start() {
        playerLevel = GetComponentInParent<PlayerLevel>();
        questManager = playerLevel.GetComponentInChildren<QuestManagerPlayer>();
    }

    public void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            questWindow.SetActive(false);
        }
    }

    public void OpenQuestStartWindow(QuestInfoSO info) {
        currentQuestId = info.id;
        if (playerLevel == null) {
            playerLevel = GetComponentInParent<PlayerLevel>();
        }
        if (questManager == null) {
            questManager = playerLevel.GetComponentInChildren<QuestManagerPlayer>();
        }

        // At or above the cap the Accept button is disabled, but the window still opens so the
        // quest can be read.
        if (questManager.QuestCount >= questManager.QuestCountCap) {
            AcceptButton.interactable = false;
        } else {
            AcceptButton.interactable = true;
        }

        QuestName.text = info.name;
        QuestLevel.text = "Level: " + info.questLevel.ToString();
        QuestDifficulty.text = "Difficulty: " + info.questDifficulty.ToString();
        QuestTarget.text = info.questTargetForStart;
        QuestStory.text = info.StartStory;
        questRewardPanel.SetActive(true);
        rewardPanel.gameObject.SetActive(true);
        AcceptButton.gameObject.SetActive(true);
        DeclineButton.gameObject.SetActive(true);
        Complete.gameObject.SetActive(false);
        Continue.gameObject.SetActive(false);

        // Old reward entries are removed before new ones are added; otherwise the previous quest's
        // rewards would stay in the panel.
        ClearAndDestroyQuestLogPrefabs();

        foreach (QuestReward reward in info.questRewards) {
            GameObject rewardPanelItem = Instantiate(rewardPanelItemPrefab, rewardPanel);
            rewardPanelItem.GetComponent<ItemPrefabQuestLog>().SetItemReward(reward);
        }

        // Each level the player is above the quest multiplies XP by 0.92, each level below by
        // 1.12; player 12 on a level 10 quest gives 0.92² ≈ 0.846, player 8 gives 1.12² ≈ 1.254,
        // equal levels keep 1.
        float percentMulti = 1;
        int levelDifference = playerLevel.GetCurrentLevel() - info.questLevel;
        while (levelDifference>0) {
            levelDifference--;
            percentMulti *= 0.92f;
        }
        while(levelDifference<0) {
            levelDifference++;
            percentMulti *= 1.12f;
        }
        // Example: difficulty 2, player and quest both level 4: 100·4^1.5 = 800, 4^0.2 ≈ 1.3195,
        // 800·1.3195 ≈ 1055.6, times 2 ≈ 2111 XP.
        float rewardXP = info.questDifficulty * ((100f*Mathf.Pow(playerLevel.GetCurrentLevel(), 1.5f))*Mathf.Pow(info.questLevel, 0.2f)) * percentMulti;
        XPReward.text = string.Format("<color=#00FF00>{0} XP</color>", Mathf.Round(rewardXP));

        questWindow.SetActive(true);
    }

    public void OpenQuestFinishWindow(QuestInfoSO info) {
        currentQuestId = info.id;
        if (playerLevel == null) {
            playerLevel = GetComponentInParent<PlayerLevel>();
        }
        QuestName.text = info.name;
        QuestLevel.text = "";
        QuestDifficulty.text = "";
        QuestTarget.text = info.questTargetForStart;
        QuestStory.text = info.finishStory;
        AcceptButton.gameObject.SetActive(false);
        questRewardPanel.SetActive(true);
        DeclineButton.gameObject.SetActive(false);
        Continue.gameObject.SetActive(false);
        Complete.gameObject.SetActive(true);
        rewardPanel.gameObject.SetActive(true);

        ClearAndDestroyQuestLogPrefabs();

        foreach (QuestReward reward in info.questRewards) {
            GameObject rewardPanelItem = Instantiate(rewardPanelItemPrefab, rewardPanel);
            rewardPanelItem.GetComponent<ItemPrefabQuestLog>().SetItemReward(reward);
        }

        float percentMulti = 1;
        // Same level-difference multiplier as the start window.
        int levelDifference = playerLevel.GetCurrentLevel() - info.questLevel;
        while (levelDifference > 0) {
            levelDifference--;
            percentMulti *= 0.92f;
        }
        while (levelDifference < 0) {
            levelDifference++;
            percentMulti *= 1.12f;
        }
        // By precedence, only (0.7·xpToNext / levelCap)·(150·questLevel)^0.2 is added to 30; for
        // example xpToNext 1000, cap 50, quest level 1: 14·2.724 ≈ 38.1, plus 30 ≈ 68 XP at
        // difficulty 1 and multiplier 1.
        float rewardXP = info.questDifficulty * (30f + 0.7f * playerLevel.GetXpToNextLevel() / playerLevel.GetLevelCap() * Mathf.Pow((150 * info.questLevel), 0.2f)) * percentMulti;
        XPReward.text = string.Format("<color=#00FF00>{0} XP</color>", Mathf.Round(rewardXP));

        questWindow.SetActive(true);
    }

    public void OpenQuestContinueWindow(Quest quest, int entityID) {
        currentQuestId = quest.info.id;
        this.entityID = entityID;
        // Shows the target of the step after the active one if it exists, otherwise the after-all
        // text; with 3 step assets and index 2, 3 < 3 fails, so questTargetAfterAllCompleted is
        // used.
        if (quest.currentQuestStepIndex + 1 < quest.info.questStepSOPrefabs.Count()) {
            QuestTarget.text = quest.info.questStepSOPrefabs[quest.currentQuestStepIndex + 1].questStep.GetTarget();
        }else {
            QuestTarget.text = quest.info.questTargetAfterAllCompleted;
        }

        QuestStory.text = quest.activeStep.description;
        QuestName.text = quest.info.name;
        QuestLevel.text = "";
        QuestDifficulty.text = "";
        AcceptButton.gameObject.SetActive(false);
        DeclineButton.gameObject.SetActive(false);
        Continue.gameObject.SetActive(true);
        Complete.gameObject.SetActive(false);
        // Continue mode shows no rewards, so both reward panels are hidden.
        questRewardPanel.SetActive(false);
        rewardPanel.gameObject.SetActive(false);

        questWindow.SetActive(true);
    }

    public void AcceptQuest() {
        // The window closes right after the request is sent, without waiting for the server's
        // answer.
        playerLevel.GetComponentInChildren<QuestManagerPlayer>().AcceptQuestServerRpc(currentQuestId);
        CloseWindow();
    }

    public void DeclineQuest() {
        CloseWindow();
    }

    public void ContinueQuest() {
        // Sends the three values a TalkToNPC condition compares: the player's BaseClassID, the
        // NPC's entity id and the quest id.
        GameEventsManager.Instance.NPCTalkedToServerRpc(playerLevel.GetComponent<CharacterStatsBaseClass>().BaseClassID, entityID, currentQuestId);
        CloseWindow();
    }

    public void CompleteQuest() {
        playerLevel.GetComponentInChildren<QuestManagerPlayer>().CompleteQuestServerRpc(currentQuestId);
        CloseWindow();
    }

    public void CloseWindow() {
        questWindow.SetActive(false);
    }

    public void ClearAndDestroyQuestLogPrefabs() {
        // Passing true also finds reward entries on inactive objects, so hidden ones are removed
        // too.
        ItemPrefabQuestLog[] prefabs = rewardPanel.GetComponentsInChildren<ItemPrefabQuestLog>(true);

        foreach (ItemPrefabQuestLog prefab in prefabs) {
            Destroy(prefab.gameObject);
        }
    }
}
