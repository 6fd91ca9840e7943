/*
 * Builds the server's lookup from quest id to a new Quest for each QuestInfoSO asset found under a
 * Resources folder named Quests, filled once in Awake.
 */
using Unity.Netcode;
using System.Collections.Generic;
using UnityEngine;
using Unity.Collections;

public class QuestManagerServer : NetworkBehaviour {
    public Dictionary<string, Quest> questMap;

    public override void OnNetworkSpawn() { 
        base.OnNetworkSpawn();
    }
    public void Awake() {
        questMap = CreateQuestMap();
    } 
    private Dictionary<string, Quest> CreateQuestMap() {
        QuestInfoSO[] allQuests = Resources.LoadAll<QuestInfoSO>("Quests");

        Dictionary<string, Quest> idToQuestMap = new Dictionary<string, Quest>();
        foreach (QuestInfoSO questInfo in allQuests) {
            // Dictionary.Add throws on a repeated key, so two quest assets sharing one id stop the
            // map from being built.
            idToQuestMap.Add(questInfo.id, LoadQuest(questInfo));
        }
        return idToQuestMap;
    }

    private Quest LoadQuest(QuestInfoSO questInfo) {
            return new Quest(questInfo);
        
    }
}
