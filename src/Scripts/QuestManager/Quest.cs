using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runtime progress for one quest, holding the state, the current step index and a live copy of
/// that step.
/// </summary>
public class Quest
{
    public QuestInfoSO info;
    public QuestState state;

    public int currentQuestStepIndex;

    public QuestStep activeStep;

    public CharacterStatsBaseClass player;

    /// <summary>
    /// No step is active until StartInitialQuestStep or LoadActiveState runs.
    /// </summary>
    public Quest(QuestInfoSO questInfo)
    {
        this.info = questInfo;
        this.state = QuestState.REQUIREMENTS_NOT_MET;
        this.currentQuestStepIndex = 0;
    }

    /// <summary>
    /// There is no bounds check here. CurrentStepExists decides whether the new index is valid.
    /// </summary>
    public void MoveToNextStep()
    {
        currentQuestStepIndex++;
    }

    public bool CurrentStepExists()
    {
        return (currentQuestStepIndex < info.questStepSOPrefabs.Length);
    }

    /// <summary>
    /// This only advances when no step is active or the active step is completed. Once the index
    /// passes the last step, the state becomes CAN_FINISH and the old step is deactivated.
    /// </summary>
    public void GoToNextStep()
    {
        if (activeStep == null || (activeStep != null && activeStep.IsCompleted()))
        {
            MoveToNextStep();
            if (CurrentStepExists())
            {
                if (activeStep != null)
                {
                    activeStep.Deactivate();
                }
                // Each step is a copy, so runtime state never touches the shared asset.
                activeStep = info.questStepSOPrefabs[currentQuestStepIndex].questStep.Copy();

                activeStep.CopyStartConditionsIntoConditions();    //copied here (into a new list instead of just setting it on the SO!) to be able to set the player into it + to have updated information all the time

                activeStep.player = player;
                activeStep.quest = this;
                activeStep.Activate();
            }
            else
            {
                state = QuestState.CAN_FINISH;
                if (activeStep != null)
                {
                    activeStep.Deactivate();
                }
            }
        }
    }

    /// <summary>
    /// A quest with no steps goes straight to CAN_FINISH.
    /// </summary>
    public void StartInitialQuestStep()
    {
        if (info.questStepSOPrefabs.Length > 0)
        {
            activeStep = info.questStepSOPrefabs.First().questStep.Copy();

            activeStep.CopyStartConditionsIntoConditions();    //copied here (into a new list instead of just setting it on the SO!) to be able to set the player into it + to have updated information all the time
            
            activeStep.player = player;
            activeStep.quest = this;
            activeStep.Activate();
        }
        else
        {
            state = QuestState.CAN_FINISH;
        }
    }

    public void UpdateQuestProgress()
    {
        if (activeStep != null && activeStep.IsCompleted())     //If the step is completed, go to the next one. Since fail-states are not implemented yet, CAN_FINISH is true after the last step is completed.
        {
            GoToNextStep();
        }
    }

    /// <summary>
    /// If the saved index is past the last step, no new step is created.
    /// </summary>
    public void LoadActiveState(QuestData questData)
    {
        state = questData.currentQuestState;
        currentQuestStepIndex = questData.currentQuestStepIndex;

        if (currentQuestStepIndex < info.questStepSOPrefabs.Length)
        {
            activeStep = info.questStepSOPrefabs[currentQuestStepIndex].questStep.Copy();
        }

        if (activeStep != null)
        {
            activeStep.CopyStartConditionsIntoConditions();    //copied here (into a new list instead of just setting it on the SO!) to be able to set the player into it + to have updated information all the time
            activeStep.player = player;
            activeStep.quest = this;
            activeStep.Activate();


            // Saved progress is applied after Activate so it overrides whatever Activate set.
            // Entries with an out-of-range conditionIndex are ignored.
            foreach (var progress in questData.conditionProgressList)
            {
                if (progress.conditionIndex >= 0 && progress.conditionIndex < activeStep.conditions.Count)
                {
                    activeStep.conditions[progress.conditionIndex].player = player;
                    activeStep.conditions[progress.conditionIndex].currentProgress = progress.currentProgress;
                }
            }
        }
    }
}
