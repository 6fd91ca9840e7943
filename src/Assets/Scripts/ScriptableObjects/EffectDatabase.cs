/*
 * Asset holding a list of EffectData entries, created from the Custom/Effects/Database menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewEffectData", menuName = "Custom/Effects/Database")]
public class EffectDatabase : ScriptableObject {
    public List<EffectData> effects = new List<EffectData>();
}
