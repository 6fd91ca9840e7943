/*
 * Defines a quest step as an editor asset and as per-player runtime state. Copy gives a step that
 * shares the asset's condition list. CopyStartConditionsIntoConditions builds fresh runtime
 * conditions from that list with progress reset to 0. Activate then ties each condition to this
 * step's player and to the step, and subscribes it to game events. A completed condition calls
 * UpdateQuest, which advances the quest only once every condition is complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "QuestStepSO", menuName = "Quest/QuestStepSO", order = 1)]
public class QuestStepSO : ScriptableObject {
    public QuestStep questStep;
}

[Serializable]
public class QuestStep {
    public string description;

    public List<QuestStepConditionSO> soConditions = new List<QuestStepConditionSO>();
    [NonSerialized]public List<QuestStepCondition> conditions = new List<QuestStepCondition>();

    [NonSerialized] public CharacterStatsBaseClass player;
    [NonSerialized] public Quest quest;

    public QuestStep Copy() { // each player's quest holds its own step; the SO's is shared by all
        // The soConditions list is shared by reference; only the runtime conditions list is new to
        // the copy.
        return new QuestStep { description = description, soConditions = soConditions };
    }

    public void CopyStartConditionsIntoConditions() { 
        // Clearing first means a second call replaces the runtime conditions rather than appending
        // to them.
        conditions.Clear();
        foreach (QuestStepConditionSO soCondition in soConditions) {
            // Null entries are skipped, so conditions can hold fewer items than soConditions.
            if (soCondition==null || soCondition.stepCondition == null) {
                continue;
            }
            // Progress starts at 0 no matter what the asset holds, and player and
            // connectedQuestStep stay unset until Activate.
            QuestStepCondition tempCond = new QuestStepCondition {
                type = soCondition.stepCondition.type,
                requiredAmount = soCondition.stepCondition.requiredAmount,
                currentProgress = 0,
                targetEntityID = soCondition.stepCondition.targetEntityID,
                targetItem = soCondition.stepCondition.targetItem,
                targetLocation = soCondition.stepCondition.targetLocation,
                requiredQuest = soCondition.stepCondition.requiredQuest,
                targetDialog = soCondition.stepCondition.targetDialog,
            };
            conditions.Add(tempCond);
        }
        
    }

    public void Activate() {
        // Conditions must be built before this call; with an empty list the step subscribes to
        // nothing.
        foreach (var condition in conditions) {
            condition.RegisterEvents();
            condition.player = player;
            condition.connectedQuestStep = this;
        }
    }
    public void Deactivate() {
        foreach (var condition in conditions) {
            condition.UnregisterEvents();
        }
    }

    public bool IsCompleted() {
        // All returns true for an empty list, so a step with no conditions counts as complete.
        return conditions.All(c => c.IsCompleted()); // Nur wenn alle Steps completed sind, kann Quest fortschritt gehen
    }

    public void UpdateQuest() {
        if (IsCompleted()) {
            quest.UpdateQuestProgress();
        }
    }

    public string GetTarget() {
        return "Test target";
    }
}
