using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the effects a character carries, so skills that need or are blocked by effects can be enabled or disabled.
/// </summary>
public class CharacterEffectManager : MonoBehaviour
{
    public HashSet<(EffectData, int)> activeEffects = new HashSet<(EffectData, int)>();

    public event Action<HashSet<(EffectData, int)>> EffectsChanged;

    public void AddEffectToList(EffectScript effect)
    {
        if (activeEffects.Add((effect.defaultEffectData, effect.GetInstanceID())))
        {
            EffectsChanged?.Invoke(activeEffects);
        }
    }

    public void RemoveEffectFromList(EffectScript effect)
    {
        if (activeEffects.Remove((effect.defaultEffectData, effect.GetInstanceID())))
        {
            EffectsChanged?.Invoke(activeEffects);
        }
    }
}
