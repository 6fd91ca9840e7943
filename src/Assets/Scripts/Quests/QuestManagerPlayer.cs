/*
 * Tracks one player's quest progress on a networked object. Each player holds its own Quest for
 * every entry in the server's quest map, plus lists of quests it can start and quests it is doing.
 * Server code changes this state, then calls a matching ClientRpc that carries the player's
 * BaseClassID, and a client applies the change only on the instance whose player has that ID.
 * Loading from saved player data fills the lists and then runs the requirement check. Accepting or
 * completing a quest saves all progress through the database manager, and talking to an NPC opens
 * a start, continue, finish or selection window on the client.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Unity.Netcode;
using Unity.Collections;

public partial class QuestManagerPlayer : NetworkBehaviour
{
    //References
    private GameEventsManager gameEventsManager;
    private PlayerLevel playerLevel;
    /// <summary>
    /// Keyed by quest id and filled in Awake with a new Quest per server entry, so states changed
    /// here belong to this player alone.
    /// </summary>
    public Dictionary<string, Quest> privateQuestMap;
    public CharacterStatsBaseClass player;

    // List of quests that the player can start or is currently doing
    public List<Quest> canStartQuests = new List<Quest>();
    /// <summary>
    /// Holds both IN_PROGRESS and CAN_FINISH quests, so a quest still waiting to be handed in
    /// counts against QuestCountCap.
    /// </summary>
    public List<Quest> activeQuests = new List<Quest>();

    /// <summary>
    /// AcceptQuestServerRpc refuses once activeQuests.Count reaches this value, so with the default
    /// of 1 only one quest can be active at a time.
    /// </summary>
    public int QuestCountCap = 1;
    /// <summary>
    /// QuestCount is changed only by the client RPCs (up when a quest is added or accepted, down
    /// when one is completed). The server's cap check uses activeQuests.Count instead.
    /// </summary>
    [Header("QuestCap")]
    public int QuestCount;

    /// <summary>
    /// Restores saved quests. Each saved entry whose id is in the map gets its state back and is
    /// mirrored to clients, then sorted into a list by state. Saved ids with no matching quest are
    /// logged and skipped. FINISHED quests stay only in the map.
    /// </summary>
    public void LoadQuestsFromServer()
    {
        player = GetComponentInParent<PlayerStats>();
        // The method treats the save as empty if either the container or its inner list is null.
        if (GetComponentInParent<Player>().playerData.questData == null || GetComponentInParent<Player>().playerData.questData.questData == null)
        {
            CheckRequirements(); // a new character has no saved quests yet
            return;
        }
        foreach (QuestData questData in GetComponentInParent<Player>().playerData.questData.questData)
        {
            if (!privateQuestMap.TryGetValue(questData.id, out Quest quest))
            {
                Debug.LogWarning($"Quest mit ID {questData.id} nicht gefunden.");
                continue;
            }
            quest.player = player;
            quest.LoadActiveState(questData);
            LoadQuestStateOnClientRpc(player.BaseClassID, quest.info.id, questData);

            switch (quest.state)
            {
                case QuestState.IN_PROGRESS:
                    activeQuests.Add(quest);
                    AddQuestToActiveQuestsOverIDClientRpc(player.BaseClassID, quest.info.id);
                    
                    break;
                case QuestState.CAN_START:
                    canStartQuests.Add(quest);
                    AddQuestToCanStartQuestOverIDClientRpc(player.BaseClassID,quest.info.id);
                    break;
                case QuestState.CAN_FINISH:
                    activeQuests.Add(quest);
                    AddQuestToActiveQuestsOverIDClientRpc(player.BaseClassID, quest.info.id);
                    break;
                default:
                    break;
            }
        }
        // Runs after every saved state is restored, so quests whose prerequisites are FINISHED in
        // the save move to CAN_START.
        CheckRequirements();
    }

    /// <summary>
    /// Checks only quests still in REQUIREMENTS_NOT_MET. A quest that passes switches to CAN_START,
    /// so a later call will not add it to canStartQuests a second time.
    /// </summary>
    public void CheckRequirements()
    {
        foreach (Quest quest in privateQuestMap.Values)
        {
            if (quest.state == QuestState.REQUIREMENTS_NOT_MET && CheckRequirementsMet(quest))
            {
                quest.state = QuestState.CAN_START;
                canStartQuests.Add(quest);
                AddQuestToCanStartQuestOverIDClientRpc(player.BaseClassID, quest.info.id);
            }
        }
    }

    public void Awake()
    {
        // FindObjectOfType returns null if no QuestManagerServer exists, so one must be in the
        // scene when this component wakes.
        privateQuestMap = FindObjectOfType<QuestManagerServer>().questMap.ToDictionary(q => q.Key, q => new Quest(q.Value.info)); // the player's own quest states
        player = GetComponentInParent<PlayerStats>();
        playerLevel = GetComponentInParent<PlayerLevel>();
        // The GameEventsManager is looked up under the PlayerLevel's object, not under this
        // component.
        gameEventsManager = playerLevel.GetComponentInChildren<GameEventsManager>();
    }


    /// <summary>
    /// Every client runs this on its copy of the object. If player is still null it is fetched
    /// first, and the ID check then limits the change to the instance whose player matches.
    /// </summary>
    [ClientRpc]
    public void AddQuestToCanStartQuestOverIDClientRpc(int playerID, FixedString128Bytes questID)
    {
        if (player == null)
        {
            player = GetComponentInParent<PlayerStats>();
        }

        if (playerID != player.BaseClassID)
        {
            return;
        }

        // The dictionary indexer throws KeyNotFoundException for an id this client's map does not
        // hold.
        privateQuestMap[questID.ToString()].state = QuestState.CAN_START;
        canStartQuests.Add(privateQuestMap[questID.ToString()]);
    }

    [ClientRpc]
    public void AddQuestToActiveQuestsOverIDClientRpc(int playerID, FixedString128Bytes questID)
    {
        if (player == null)
        {
            player = GetComponentInParent<PlayerStats>();
        }

        if (playerID != player.BaseClassID)
        {
            return;
        }
        activeQuests.Add(privateQuestMap[questID.ToString()]);
        QuestCount++;
    }

    /// <summary>
    /// Every check runs, with no early exit. For example, a level-4 player and a quest requiring
    /// level 5 gives false even if all prerequisites are FINISHED. A prerequisite id missing from
    /// the map makes GetQuestById throw.
    /// </summary>
    private bool CheckRequirementsMet(Quest quest)
    {
        bool meetsRequirements = true;
        if (playerLevel.currentLevel.Value < quest.info.levelRequirement)
        {
            meetsRequirements = false;
        }

        foreach (QuestInfoSO prerequisiteQuestInfo in quest.info.questPrerequisites)
        {
            if (GetQuestById(prerequisiteQuestInfo.id).state != QuestState.FINISHED)
            {
                meetsRequirements = false;
            }
        }
        return meetsRequirements;
    }

    #region Accept/Complete Quest

    public override void OnNetworkDespawn()
    {
        base.OnNetworkDespawn();
    }
    /// <summary>
    /// A default ServerRpc needs ownership, so only the owning client can call this. With the
    /// default cap of 1 and one quest already active, the call returns without change.
    /// </summary>
    [ServerRpc]
    public void AcceptQuestServerRpc(FixedString128Bytes questID)
    {
        Quest quest = GetQuestById(questID.ToString());
        if (quest.state != QuestState.CAN_START || activeQuests.Count >= QuestCountCap)
        {
            return;
        }

        activeQuests.Add(quest);
        canStartQuests.Remove(quest);
        quest.player = player;

        // start the quest
        ChangeQuestState(quest.info.id, QuestState.IN_PROGRESS);
        // The state is set to IN_PROGRESS before the first step starts, and both happen before the
        // client mirror and the save.
        quest.StartInitialQuestStep();
        AcceptQuestClientRpc(player.BaseClassID, questID);
        // Saving after the state change matters because GetAllQuestData skips CAN_START quests and
        // would drop this one.
        SaveProgressWithDatabase();
    }

    /// <summary>
    /// Repeats the server's accept steps on the client's own copy, so the client also starts the
    /// initial step and counts the quest in QuestCount.
    /// </summary>
    [ClientRpc]
    public void AcceptQuestClientRpc(int playerID, FixedString128Bytes questID)
    {
        if (player == null)
        {
            player = GetComponentInParent<PlayerStats>();
        }

        if (playerID != player.BaseClassID)
        {
            return;
        }
        Quest quest = GetQuestById(questID.ToString());

        activeQuests.Add(quest);
        QuestCount++;
        canStartQuests.Remove(quest);
        quest.player = player;
        // start the quest
        ChangeQuestState(quest.info.id, QuestState.IN_PROGRESS);
        quest.StartInitialQuestStep();

    }

    [ServerRpc]
    public void CompleteQuestServerRpc(FixedString128Bytes questID)
    {
        // A quest not in CAN_FINISH is ignored, so repeated calls grant rewards only once.
        Quest quest = GetQuestById(questID.ToString());
        if (quest.state != QuestState.CAN_FINISH)
        {
            return;
        }
        activeQuests.Remove(quest);

        // Rewards are granted while the quest is still CAN_FINISH, before the state changes.
        GetRewards(quest);

        // update the state in case something didnt call nextstep when finishing and update the state so that the quest is saved in the finished state in the database
        ChangeQuestState(quest.info.id, QuestState.FINISHED);
        CompleteQuestClientRpc(player.BaseClassID, questID);
        CheckRequirements(); // quests that needed this one can start now
        SaveProgressWithDatabase();
    }

    [ClientRpc(RequireOwnership = false)]
    public void CompleteQuestClientRpc(int playerID, FixedString128Bytes questID)
    {
        if (player == null)
        {
            player = GetComponentInParent<PlayerStats>();
        }

        if(player.BaseClassID != playerID)
        {
            return;
        }
        // The quest is removed and marked FINISHED on the client without granting rewards; only
        // the server call to GetRewards does that.
        Quest quest = GetQuestById(questID.ToString());
        activeQuests.Remove(quest);
        QuestCount--;
        ChangeQuestState(quest.info.id, QuestState.FINISHED);
    }

    /// <summary>
    /// The XP ratio shrinks by 8% for each level the player is above questLevel and grows by 12%
    /// for each level below it. Player level 12 on a level-10 quest gives 0.92² ≈ 0.846, and player
    /// level 8 gives 1.12² ≈ 1.254.
    /// </summary>
    public void GetRewards(Quest quest)
    {
        // calculate xp
        float xpLevelRatio = 1;
        int playerQuestLevelDefecit = playerLevel.GetCurrentLevel() - quest.info.questLevel;
        while (playerQuestLevelDefecit > 0)
        {
            playerQuestLevelDefecit--;
            xpLevelRatio *= 0.92f;
        }
        while (playerQuestLevelDefecit < 0)
        {
            playerQuestLevelDefecit++;
            xpLevelRatio *= 1.12f;
        }
        // Worked example with difficulty 1, questLevel 10, 1000 XP to the next level, level cap 50
        // and ratio 0.846: 0.7·1000/50 = 14, 1500^0.2 ≈ 4.32, 14·4.32 ≈ 60.5, plus 30 gives 90.5,
        // times 0.846 gives 76.6, rounded to 77.
        playerLevel.AddXP(Mathf.Round(quest.info.questDifficulty * (30 + 0.7f * playerLevel.GetXpToNextLevel() / playerLevel.GetLevelCap() * Mathf.Pow(150 * quest.info.questLevel, 0.2f)) * xpLevelRatio));

        //add rewards
        InventoryHolder inventory = GetComponentInParent<InventoryHolder>();
        // Each reward is added with its item id, item level and stack size, in list order.
        foreach (QuestReward reward in quest.info.questRewards)
        {
            inventory.AddToInventory(reward.item.itemID, reward.item.itemItemLevel, reward.item.stackSize);
        }
    }
    /// <summary>
    /// Unknown ids throw KeyNotFoundException rather than returning null.
    /// </summary>
    public Quest GetQuestById(string id)
    {
        return privateQuestMap[id];
    }
    /// <summary>
    /// Sets only the local state. Callers send their own RPC and save separately.
    /// </summary>
    public void ChangeQuestState(string id, QuestState state)
    {
        Quest quest = GetQuestById(id);
        quest.state = state;
    }
    #endregion

    #region Openquest windows

    /// <summary>
    /// Any client may call this with an NPC entity ID. More than one match opens the selection
    /// window, exactly one opens the window for that quest's state, and zero matches does nothing.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    public void DoSomethingDependingOnHowManyQuestsOpenServerRpc(int entityID)
    {
        Quest[] questArray;
        FixedString128Bytes[] questIDs;
        questArray = GetQuestsWithThisNPC(entityID);
        if (questArray.Length > 1)
        {
            questIDs = questArray
                        .Select(q => (FixedString128Bytes)q.info.id)
                        .ToArray();
            OpenQuestSelectionWindowClientRpc(player.BaseClassID, questIDs, entityID);
        }
        if (questArray.Length == 1 && questArray[0].state == QuestState.CAN_START)
        {
            OpenQuestWindowWithDataStartClientRpc(player.BaseClassID, questArray[0].info.id);
        }
        if (questArray.Length == 1 && questArray[0].state == QuestState.IN_PROGRESS)
        {
            OpenQuestWindowWithDataContinueClientRpc(player.BaseClassID, questArray[0].info.id, entityID);
        }
        if (questArray.Length == 1 && questArray[0].state == QuestState.CAN_FINISH)
        {
            OpenQuestWindowWithDataFinishClientRpc(player.BaseClassID, questArray[0].info.id);
        }
    }

    /// <summary>
    /// Collects can-start quests that begin at this NPC, in-progress quests whose current step has
    /// a TalkToNPC condition aimed at it, and can-finish quests that end at it. The break adds an
    /// in-progress quest once, however many of its conditions match.
    /// </summary>
    public Quest[] GetQuestsWithThisNPC(int entityID)
    {
        List<Quest> questList = new List<Quest>();
        foreach (Quest canStartQuest in canStartQuests)
        {
            if (canStartQuest.info.startNPCEntityID == entityID)
            {
                questList.Add(canStartQuest);
            }
        }
        foreach (Quest activeQuest in activeQuests)
        {
            if (activeQuest.state == QuestState.IN_PROGRESS)
            {
                foreach (QuestStepCondition condition in activeQuest.activeStep.conditions)
                {
                    if (condition.type == QuestStepType.TalkToNPC && condition.targetEntityID == entityID)
                    {
                        questList.Add(activeQuest);
                        break;
                    }
                }
            }
            else if (activeQuest.state == QuestState.CAN_FINISH)
            {
                if (activeQuest.info.endNPCTargetEntityID == entityID)
                {
                    questList.Add(activeQuest);
                }

            }
        }
        return questList.ToArray();
    }

    [ClientRpc]
    public void OpenQuestWindowWithDataStartClientRpc(int playerID, FixedString128Bytes id)
    {
        if (player == null)
        {
            player = GetComponentInParent<PlayerStats>();
        }

        if (playerID != player.BaseClassID)
        {
            return;
        }
        // Because GetQuestById throws on unknown ids, an id this client does not hold raises an
        // exception before the null check.
        Quest quest = GetQuestById(id.ToString());
        if (quest != null)
        {
            // The window opens only if the client's own copy still agrees on the state.
            if (quest.state == QuestState.CAN_START)
            {
                playerLevel.GetComponentInChildren<QuestWindow>(true).OpenQuestStartWindow(quest.info);
            }
        }
    }

    [ClientRpc]
    public void OpenQuestWindowWithDataFinishClientRpc(int playerID, FixedString128Bytes id)
    {
        if (player == null)
        {
            player = GetComponentInParent<PlayerStats>();
        }

        if (playerID != player.BaseClassID)
        {
            return;
        }
        Quest quest = GetQuestById(id.ToString());
        if (quest != null)
        {
            if(quest.state == QuestState.CAN_FINISH)
            {
                playerLevel.GetComponentInChildren<QuestWindow>(true).OpenQuestFinishWindow(quest.info);
            }
        }
    }

    [ClientRpc]
    public void OpenQuestWindowWithDataContinueClientRpc(int playerID, FixedString128Bytes id, int entityID)
    {
        if (player == null)
        {
            player = GetComponentInParent<PlayerStats>();
        }

        if (playerID != player.BaseClassID)
        {
            return;
        }
        Quest quest = GetQuestById(id.ToString());
        if (quest != null)
        {
            if (quest.state == QuestState.IN_PROGRESS)
            {
                playerLevel.GetComponentInChildren<QuestWindow>(true).OpenQuestContinueWindow(quest, entityID);
            }
        }
    }

    /// <summary>
    /// Same checks as the RPC versions on the local copy, with no player ID filter, for use where
    /// the caller is already on the right client.
    /// </summary>
    public void OpenQuestWindowWithDataStartNonRpc(FixedString128Bytes id)
    {
        Quest quest = GetQuestById(id.ToString());
        if (quest != null)
        {
            if (quest.state == QuestState.CAN_START)
            {
                playerLevel.GetComponentInChildren<QuestWindow>(true).OpenQuestStartWindow(quest.info);
            }
        }
    }

    public void OpenQuestWindowWithDataFinishNonRpc(FixedString128Bytes id)
    {
        Quest quest = GetQuestById(id.ToString());
        if (quest != null)
        {
            if (quest.state == QuestState.CAN_FINISH)
            {
                playerLevel.GetComponentInChildren<QuestWindow>(true).OpenQuestFinishWindow(quest.info);
            }
        }
    }

    public void OpenQuestWindowWithDataContinueNonRpc(FixedString128Bytes id, int entityID)
    {
        Quest quest = GetQuestById(id.ToString());
        if (quest != null)
        {
            if (quest.state == QuestState.IN_PROGRESS)
            {
                playerLevel.GetComponentInChildren<QuestWindow>(true).OpenQuestContinueWindow(quest, entityID);
            }
        }
    }

    [ClientRpc]
    public void OpenQuestSelectionWindowClientRpc(int playerID, FixedString128Bytes[] questIDs, int entityID)
    {
        if (player == null)
        {
            player = GetComponentInParent<PlayerStats>();
        }

        if (player.BaseClassID != playerID)
        {
            return;
        }
        // Ids that this client's map does not hold are dropped instead of throwing, so the window
        // gets only known quests.
        Quest[] OpenQuestsArray = questIDs
            .Select(qID => privateQuestMap.TryGetValue(qID.ToString(), out var q) ? q : null)
            .Where(q => q != null)
            .ToArray();
        playerLevel.GetComponentInChildren<QuestSelectionWindow>(true).InitializeQuests(OpenQuestsArray.ToList<Quest>(), entityID);
    }
    #endregion
    #region Save Progress Database

    /// <summary>
    /// FINISHED quests are saved as id and state only. IN_PROGRESS and CAN_FINISH quests also store
    /// the step index and each condition's progress by position. For example, conditions at 3 and 0
    /// give entries (0,3) and (1,0). Other states are not saved because CheckRequirements
    /// recomputes them after loading.
    /// </summary>
    public AllQuestData GetAllQuestData(Dictionary<string, Quest> questDictionary)
    {
        List<QuestData> questsData = new List<QuestData>();
        foreach (KeyValuePair<string, Quest> keyValuePair in questDictionary)
        {
            Quest quest = keyValuePair.Value;
            QuestData questData;
            if (quest.state == QuestState.FINISHED)
            {
                questData = new QuestData(quest.info.id, quest.state);
                questsData.Add(questData);
                continue;
            }
            if (quest.state != QuestState.IN_PROGRESS && quest.state != QuestState.CAN_FINISH)
            {
                continue;
            }
            List<QuestStepConditionProgress> conditionsProgress = new List<QuestStepConditionProgress>();
            // A quest with no active step is saved with an empty progress list.
            if (quest.activeStep != null)
            {

                for (int i = 0; i < quest.activeStep.conditions.Count; ++i)
                {
                    QuestStepCondition condition = quest.activeStep.conditions[i];
                    conditionsProgress.Add(new QuestStepConditionProgress(i, condition.currentProgress));
                }
            }

            questData = new QuestData(quest.info.id, quest.state, quest.currentQuestStepIndex, conditionsProgress);
            questsData.Add(questData);

        }
        return new AllQuestData(questsData);
    }

    /// <summary>
    /// Replaces the player's whole questData with a fresh snapshot of the map, then writes the full
    /// playerData record, not only the quest that changed.
    /// </summary>
    public void SaveProgressWithDatabase()
    {
        Player player = GetComponentInParent<Player>();
        player.playerData.questData = GetAllQuestData(privateQuestMap);
        DatabaseManager.instance.CreateOrUpdateUser(player.playerData);
    }
    #endregion
}
