/// <summary>
/// Serializable entry holding one Item given as a quest reward.
/// </summary>
[System.Serializable]
public class QuestReward
{
    public Item item;
}
