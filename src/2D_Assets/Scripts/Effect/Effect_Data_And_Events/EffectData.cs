/*
 * Asset holding the definition of one effect, used by EffectEventManager for lookup by ID.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewEffectData", menuName = "Custom/EffectData")]
public class EffectData : ScriptableObject
{
    /// <summary>
    /// EffectEventManager.GetEffectDataByID treats ID 0 as no effect, so usable entries need a
    /// nonzero, unique ID.
    /// </summary>
    public int effectID;
    public Sprite icon;
    public string effectName;
    [TextArea(4, 4)]
    public string effectDescription;
    public bool isStackable;
    public int maxStackCount;
    public bool hasDuration;
    public bool onlyOneFromEachPlayer;
    public bool onlyOnePerTarget;
    public bool Debuff;

    public GameObject effect;

    public bool isHardCC;
    public bool isCurable;

    public List<EffectData> effectsNotAllowed = new List<EffectData>();
}
