/// <summary>
/// Pairs a stat type with a multiplier and an ID string; these are settable only inside the struct.
/// </summary>
public struct BuffMultiplier
{
    public Stat.StatType Type { get; private set; }
    public float Multiplier { get; private set; }
    public string ID { get; private set; }

    public BuffMultiplier(Stat.StatType type, float multiplier, string id)
    {
        Type = type;
        Multiplier = multiplier;
        ID = id;
    }
}
