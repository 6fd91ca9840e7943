/*
 * Editor-created asset holding one trait's tooltip title, description, effect text and image,
 * keyed by a trait ID.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewTooltipData", menuName = "Custom/TraitToolTipData")]
public class TraitTooltipData : ScriptableObject
{
    public int traitID;

    [Header("Tooltip Information")]
    public string title;
    [TextArea(3, 10)]
    public string description;
    [TextArea(3, 10)]
    public string Effect;
    public Sprite image;
}
