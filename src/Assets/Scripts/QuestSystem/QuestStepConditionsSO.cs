/*
 * Defines one quest-step condition both as an editor asset and as the runtime object that counts
 * progress toward requiredAmount. After a QuestStep activates it, the condition listens to the
 * global enemy-death and NPC-interaction events and filters each one by step type, target entity
 * id and owning player. On a match it raises progress by one and asks its step to re-check
 * completion. On the server, every counted event also saves progress through the player's
 * QuestManagerPlayer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Netcode;
using UnityEngine;

[CreateAssetMenu(fileName = "QuestStepConditionSO", menuName = "Quest/QuestStepConditionSO", order = 1)]
public class QuestStepConditionSO : ScriptableObject {
    public QuestStepCondition stepCondition;
}

[Serializable]
public class QuestStepCondition {

    [HideInInspector] public CharacterStatsBaseClass player;

    public QuestStepType type;
    public int requiredAmount;
    [HideInInspector] public int currentProgress;

    [Header("If its a killquest or talk to npc")]
    public int targetEntityID;

    [Header("If you have to collect an Item")]
    public InventoryItemData targetItem;

    [Header("If you have to get to a special location")]
    public Vector3 targetLocation;

    [Header("If you have to Complete a Quest")]
    public QuestInfoSO requiredQuest;

    [Header("If talk to Quest")]
    public string targetDialog;

    [NonSerialized] public QuestStep connectedQuestStep;

    /// <summary>
    /// Progress past requiredAmount still counts as complete, and a requiredAmount of 0 or less is
    /// complete before any event.
    /// </summary>
    public bool IsCompleted() {
        return currentProgress >= requiredAmount;
    }

    /// <summary>
    /// Each call adds another subscription, so registering twice without UnregisterEvents makes
    /// each event count twice.
    /// </summary>
    public void RegisterEvents() {
        GameEventsManager.Instance.onEnemyDead += IfEnemyKillQuest;
        GameEventsManager.Instance.onInteractWithNPC += IfNPCTalkQuest;
    }
    public void UnregisterEvents() {
        GameEventsManager.Instance.onEnemyDead -= IfEnemyKillQuest;
        GameEventsManager.Instance.onInteractWithNPC -= IfNPCTalkQuest;
    }

    public void IfEnemyKillQuest(List<CharacterStatsBaseClass> players, Areas areas, EnemyType enemyType, string enemyName, int entityID) {
        if (type != QuestStepType.KillEnemies)
            return;
        if (entityID != targetEntityID)
            return;
        // Only credits the kill if this condition's owner is among the players the event lists for
        // the dead enemy.
        if (!players.Contains(player))
            return;

        currentProgress++;
        CheckIfCompleted();
    }

    private void IfNPCTalkQuest(CharacterStatsBaseClass player, int entityID, string questid) {
        if (type != QuestStepType.TalkToNPC)
            return;
        if (entityID != targetEntityID)
            return;
        // Players are matched by BaseClassID, not by object reference.
        if (player.BaseClassID != this.player.BaseClassID)
            return;
        // Keeps a talk made for one quest from advancing another quest that targets the same NPC.
        if (questid != connectedQuestStep.quest.info.id)
            return;

        currentProgress++;
        CheckIfCompleted();
    }

    public void CheckIfCompleted() {
        if (IsCompleted()) {
            connectedQuestStep.UpdateQuest();
        }
        if (NetworkManager.Singleton.IsServer) // the progress is kept in the database
            player.GetComponent<QuestManagerPlayer>().SaveProgressWithDatabase();
    }
}
