/*
 * Editor-created asset describing one quest: display texts, story texts, start and end NPC entity
 * IDs, level and prerequisite requirements, ordered steps and rewards.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "QuestInfoSO", menuName = "Quest/QuestInfoSO", order = 1)]
public class QuestInfoSO : ScriptableObject
{
    [Header("General")]
    public string displayName;

    public int questDifficulty;

    public int questLevel;

    public int startNPCEntityID;

    [TextArea(5, 50)]
    public string StartStory;

    [TextArea(5, 50)]
    public string questTargetForStart;

    [TextArea(5, 50)]
    public string questTargetAfterAllCompleted;


    [Header("Requirements")]
    public int levelRequirement;

    public QuestInfoSO[] questPrerequisites;

    /// <summary>
    /// Quest walks these in array order by index; an empty array sends a quest straight to
    /// CAN_FINISH when its first step would start.
    /// </summary>
    [Header("Steps")]
    public QuestStepSO[] questStepSOPrefabs;

    [Header("Finish Story")]
    public int endNPCTargetEntityID;

    [TextArea(5, 50)]
    public string finishStory;

    [Header("Rewards")]
    public List<QuestReward> questRewards = new List<QuestReward>();

    /// <summary>
    /// The serialized backing field lets the asset set id while other code only reads it.
    /// </summary>
    [field: SerializeField] public string id { get; private set; }

    private void OnValidate()
    {

    }

}
