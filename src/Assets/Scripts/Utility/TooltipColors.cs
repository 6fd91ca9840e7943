/// <summary>
/// Rich-text colour tags for tooltip text; each colour string opens a tag that endColor closes.
/// </summary>
public static class EffectColors
{
    public static string damageColor = "<color=#FF0000>";
    public static string healColor = "<color=#00FF00>";
    public static string effectColor = "<color=#00FF00>";
    public static string neutralColor = "<color=#FFFFFF>";
    public static string endColor = "</color>";
    public static string errorColor = "<color=#FF0000>";
    public static string durationColor = "<color=#00FF00>";
}
