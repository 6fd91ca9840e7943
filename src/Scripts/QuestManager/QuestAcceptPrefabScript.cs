/*
 * One entry button in a quest list. SetInfo stores the quest's ID, state and NPC entity ID and
 * shows its label. OnClick then opens the quest window that matches the stored state and hides the
 * selection window.
 */
using Unity.Collections;
using UnityEngine;
using UnityEngine.UI;

public class QuestAcceptPrefabScript : MonoBehaviour
{
    private QuestInfoSO assignedQuest;

    public Text NameAndLevelText;

    private string questId;

    private QuestState currentQuestState;

    private QuestSelectionWindow selectionWindow;

    private int entityID;

    /// <summary>
    /// Must be called before OnClick. For questLevel 5 the label reads "[5] " followed by the
    /// display name. The state is a snapshot taken at this point.
    /// </summary>
    public void SetInfo(Quest quest, int entityID)
    {
        assignedQuest = quest.info;
        this.entityID = entityID;

        NameAndLevelText.text = "[" + assignedQuest.questLevel + "] " + assignedQuest.displayName;

        questId = assignedQuest.id;
        currentQuestState = quest.state;

        selectionWindow = GetComponentInParent<QuestSelectionWindow>(true);
    }

    public void OnClick()
    {
        Player player = GetComponentInParent<Player>();
        QuestManagerPlayer questManager = player.GetComponentInChildren<QuestManagerPlayer>();

        // States other than these three open nothing, and only IN_PROGRESS passes the entity ID.
        if (currentQuestState.Equals(QuestState.CAN_FINISH))
        {
            questManager.OpenQuestWindowWithDataFinishNonRpc(questId);
            selectionWindow.gameObject.SetActive(false);
        }

        if (currentQuestState.Equals(QuestState.CAN_START))
        {
            questManager.OpenQuestWindowWithDataStartNonRpc(questId);
            selectionWindow.gameObject.SetActive(false);
        }
        if (currentQuestState.Equals(QuestState.IN_PROGRESS))
        {
            questManager.OpenQuestWindowWithDataContinueNonRpc(questId, entityID);
            selectionWindow.gameObject.SetActive(false);
        }
    }
}
