/*
 * Save and network forms of quests: AllQuestData wraps a list of QuestData, each holding a quest's
 * ID, state, step index and per-condition progress, which QuestData also writes to and reads from
 * a Netcode buffer by hand.
 */
using System;
using System.Collections.Generic;
using Unity.Netcode;

[Serializable]
public class AllQuestData
{
    public List<QuestData> questData;

    public AllQuestData(List<QuestData> questData)
    {
        this.questData = questData;
    }
}

// The saved state of one quest; also sent to the owning client when the quests load
[Serializable]
public class QuestData : INetworkSerializable
{
    public string id;
    public QuestState currentQuestState;
    public int currentQuestStepIndex;
    public List<QuestStepConditionProgress> conditionProgressList = new List<QuestStepConditionProgress>();

    public QuestData()
    {
    }

    public QuestData(string id, QuestState currentQuestState)
    {
        this.id = id;
        this.currentQuestState = currentQuestState;
    }

    public QuestData(string id, QuestState currentQuestState, int currentQuestStepIndex, List<QuestStepConditionProgress> conditionProgressList)
    {
        this.id = id;
        this.currentQuestState = currentQuestState;
        this.currentQuestStepIndex = currentQuestStepIndex;
        this.conditionProgressList = conditionProgressList;
    }

    /// <summary>
    /// The same method writes and reads, so the order id, state, step index, count, then each
    /// condition's index and progress must stay the same on both sides.
    /// </summary>
    public void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter
    {
        serializer.SerializeValue(ref id);
        serializer.SerializeValue(ref currentQuestState);
        serializer.SerializeValue(ref currentQuestStepIndex);

        // When writing, the count comes from the list; when reading, SerializeValue overwrites it
        // with the sent count, so a count of 2 gives a new list of capacity 2 that the loop fills
        // with two entries.
        int count = conditionProgressList.Count;
        serializer.SerializeValue(ref count);

        if (serializer.IsReader)
        {
            conditionProgressList = new List<QuestStepConditionProgress>(count);
        }

        for (int i = 0; i < count; i++)
        {
            // A reader fills a fresh entry through its fields by ref and then adds it; a writer
            // sends the existing entry.
            QuestStepConditionProgress progress = serializer.IsReader ? new QuestStepConditionProgress(0, 0) : conditionProgressList[i];
            serializer.SerializeValue(ref progress.conditionIndex);
            serializer.SerializeValue(ref progress.currentProgress);

            if (serializer.IsReader)
            {
                conditionProgressList.Add(progress);
            }
        }
    }
}

[Serializable]
public class QuestStepConditionProgress
{
    public int conditionIndex;
    public int currentProgress;

    public QuestStepConditionProgress(int conditionIndex, int currentProgress)
    {
        this.conditionIndex = conditionIndex;
        this.currentProgress = currentProgress;
    }
}
