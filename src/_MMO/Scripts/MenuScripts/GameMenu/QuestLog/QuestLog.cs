/*
 * Keeps the quest log list in sync with the player's QuestManagerPlayer every frame. Update shows
 * the used quest slots and instantiates one list entry, keyed by quest id, for every quest that is
 * in progress or can be finished. When a listed quest moves to any other state, its entry is
 * destroyed and the detail panel hidden. Entries fill this class's shared detail fields, and
 * ClearAndDestroyQuestLogPrefabs removes the old reward rows before a quest's rewards are shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestLog : MonoBehaviour
{
    public GameObject QuestLogQuestInfo;
    public Quest selectedQuest;
    //QuestQuestinfo
    public Text QuestName;
    public Text QuestLevel;
    public Text QuestDifficulty;
    public Text QuestTarget;
    public Text XpReward;
    /// <summary>
    /// Maps quest id to its list entry; the ContainsKey checks keep one entry per id across frames.
    /// </summary>
    private Dictionary<string, GameObject> activeQuestPrefabs = new Dictionary<string, GameObject>();
    public GameObject activeQuestPrefab;
    private QuestManagerPlayer questManager;
    public Transform targetPanel;
    public GameObject itemRewards;
    public Transform rewardsPanel;

    public Text QuestCount;

    private void Start()
    {
        questManager = GetComponentInParent<Player>().GetComponentInChildren<QuestManagerPlayer>();
        QuestLogQuestInfo.SetActive(false);
    }
    private void Update()
    {
        // For example "3/10 Questslots used".
        QuestCount.text = string.Format($"{questManager.QuestCount}/{questManager.QuestCountCap} Questslots used");
        foreach (Quest quest in questManager.privateQuestMap.Values)
        {
            if (quest.state == QuestState.IN_PROGRESS || quest.state == QuestState.CAN_FINISH)
            {
                if (!activeQuestPrefabs.ContainsKey(quest.info.id))
                {
                    // Created only once per id, and CreateQuestPrefab hands the quest to the new
                    // entry.
                    GameObject instatiatedQuest = Instantiate(activeQuestPrefab, targetPanel);
                    activeQuestPrefabs.Add(quest.info.id, instatiatedQuest);
                    instatiatedQuest.GetComponent<QuestLogQuestPrefab>().CreateQuestPrefab(quest);
                }
            }
            else
            {
                if (activeQuestPrefabs.ContainsKey(quest.info.id))
                {
                    GameObject ToDestroy = activeQuestPrefabs[quest.info.id];
                    activeQuestPrefabs.Remove(quest.info.id);
                    Destroy(ToDestroy);
                    // The detail panel is hidden whenever any listed quest leaves, even if another
                    // quest is selected.
                    QuestLogQuestInfo.SetActive(false);
                }
            }
        }
    }

    public void ClearAndDestroyQuestLogPrefabs()
    {
        // Collects every reward row under rewardsPanel, including nested ones.
        ItemPrefabQuestLog[] itemPrefabsQuestLog = rewardsPanel.GetComponentsInChildren<ItemPrefabQuestLog>();
        foreach (var itemQuestLog in itemPrefabsQuestLog)
        {
            Destroy(itemQuestLog.gameObject);
        }

    }
}
