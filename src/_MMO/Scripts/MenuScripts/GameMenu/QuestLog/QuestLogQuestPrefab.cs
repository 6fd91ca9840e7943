/*
 * One quest entry in the quest log list. CreateQuestPrefab stores the quest and shows "[level]
 * name". SetQuestInfoData fills the QuestLog's shared detail panel, replaces its reward rows and
 * computes the shown XP from the player's and the quest's levels. Update keeps the target text
 * current only while this entry's quest is the selected one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestLogQuestPrefab : MonoBehaviour
{
    public Text QuestName;
    private Quest quest;


    private PlayerLevel playerLevel;
    private QuestLog questLog;
    /// <summary>
    /// Keyed by reward item, so Add throws if two rewards of one quest share the same Item.
    /// </summary>
    Dictionary<Item, ItemPrefabQuestLog> instantiatedPrefabs = new Dictionary<Item, ItemPrefabQuestLog>();
    public void CreateQuestPrefab(Quest quest)
    {
        QuestName.text = string.Format("[{0}] {1}", quest.info.questLevel, quest.info.displayName);
        this.quest = quest;
    }

    private void Start()
    {
        // includeInactive is true, so the components are found even under inactive parents.
        playerLevel = GetComponentInParent<PlayerLevel>(true);
        questLog = GetComponentInParent<QuestLog>(true);

    }

    public void SetQuestInfoData()
    {
        if (quest.state != QuestState.CAN_FINISH)
        {
            questLog.QuestTarget.text = quest.activeStep.GetTarget();
        }
        else
        {
            questLog.QuestTarget.text = quest.info.questTargetAfterAllCompleted;
        }
        questLog.selectedQuest = quest;
        questLog.QuestName.text = quest.info.displayName;
        questLog.QuestDifficulty.text = "Quest Difficulty: " + quest.info.questDifficulty.ToString();
        questLog.QuestLevel.text = "Questlevel: " + quest.info.questLevel.ToString();
        questLog.QuestLogQuestInfo.SetActive(true);
        // Old reward rows are destroyed before the new ones are made; Destroy takes effect at the
        // end of the frame.
        questLog.ClearAndDestroyQuestLogPrefabs();
        instantiatedPrefabs.Clear();
        //Rewards
        foreach (QuestReward reward in quest.info.questRewards)
        {
            GameObject rewardObject = Instantiate(questLog.itemRewards, questLog.rewardsPanel);
            ItemPrefabQuestLog itemPrefabQL = rewardObject.GetComponent<ItemPrefabQuestLog>();
            instantiatedPrefabs.Add(reward.item, itemPrefabQL);
            itemPrefabQL.SetItemReward(reward);
        }



        // Each level the player is above the quest multiplies by 0.92, each level below by 1.12;
        // player 12 on a level 10 quest gives 0.92² ≈ 0.846, player 8 gives 1.12² ≈ 1.254.
        float xpModifier = 1f;
        int levelDifference = playerLevel.GetCurrentLevel() - quest.info.questLevel;

        while (levelDifference > 0) { levelDifference--; xpModifier *= 0.92f; }
        while (levelDifference < 0) { levelDifference++; xpModifier *= 1.12f; }

        // Difficulty 1, quest level 10, 1000 XP to next level, cap 50 and modifier 1: 0.7×1000/50
        // = 14, 1500^0.2 ≈ 4.32, so 1 × (30 + 14×4.32) ≈ 90.4, shown as 90 XP.
        float xpRewarded = quest.info.questDifficulty * (30 + 0.7f * playerLevel.GetXpToNextLevel() / playerLevel.GetLevelCap() * Mathf.Pow((150 * quest.info.questLevel), 0.2f)) * xpModifier;
        questLog.XpReward.text = string.Format($"<color=#00FF00>{Mathf.Round(xpRewarded)} XP</color>");
    }

    private void Update()
    {
        // Only the selected entry writes, so entries do not overwrite each other's target text.
        if (quest == null || questLog.selectedQuest != quest)
        {
            return;
        }
        if (quest.state == QuestState.CAN_FINISH)
        {
            questLog.QuestTarget.text = quest.info.questTargetAfterAllCompleted;
            return;
        }
        questLog.QuestTarget.text = quest.activeStep.GetTarget();
        

    }
}
