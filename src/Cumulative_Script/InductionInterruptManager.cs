/*
 * Relays interrupts for a character to every subscriber of a static event. A singleton instance is
 * used: the first one awakened is kept, and later copies destroy their GameObject.
 */
using System;
using Unity.Netcode;
using UnityEngine;

public class InductionInterruptManager : NetworkBehaviour
{
    public static event Action<CharacterStatsBaseClass> characterClassInterrupted;
    public static InductionInterruptManager instance;

    public void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }

    public void InvokeInterruptOnCharacterStatsBaseClass(CharacterStatsBaseClass characterStatsBaseClass)
    {
        characterClassInterrupted?.Invoke(characterStatsBaseClass);
    }
}
