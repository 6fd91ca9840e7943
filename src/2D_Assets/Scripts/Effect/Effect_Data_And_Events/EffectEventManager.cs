/*
 * Hub for effect requests. It looks up EffectData by numeric ID and relays apply, remove and
 * full-stack remove requests as C# events carrying target, source and effect ID. The actual
 * application and removal is done by whatever subscribes to those events. Callers on the server
 * use the direct methods, while clients go through the ServerRpc, which resolves character IDs on
 * the server and raises the same apply event there.
 */
using Unity.Netcode;
using UnityEngine;

public class EffectEventManager : NetworkBehaviour
{
    public EffectDatabase effectDatabase;
    public EffectData GetEffectDataByID(int ID)
    {
        // ID 0 returns null without searching. Otherwise the scan is linear, null database entries
        // are skipped, and for duplicate IDs the first match in list order wins.
        if (ID == 0) return null;
        foreach (EffectData effectData in effectDatabase.effects)
        {
            if (effectData == null) continue;
            if (ID == effectData.effectID)
            {
                return effectData;
            }
        }
        return null;
    }
    public event System.Action<CharacterStatsBaseClass, CharacterStatsBaseClass, int> onEffectApply;
    public void InvokeOnCharacterStatsBaseClass(CharacterStatsBaseClass target, CharacterStatsBaseClass source, int ID)
    {
        // With no subscribers the request is silently dropped.
        onEffectApply?.Invoke(target, source, ID);
    }
    /// <summary>
    /// RequireOwnership false lets any client call this; the body executes on the server, so
    /// subscribers there receive the event.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    public void AddEffectOnPlayerServerRpc(int targetID, int sourceID, int EffectID)
    {
        // Whatever the lookup returns for an unknown ID is passed on to subscribers unchecked.
        var target = Utility.FindCharacterStatsBaseClassByID(targetID);
        var source = Utility.FindCharacterStatsBaseClassByID(sourceID);
        InvokeOnCharacterStatsBaseClass(target, source, EffectID);
    } 
    public void AddEffectOnCharacterStatsBaseClass(CharacterStatsBaseClass target, CharacterStatsBaseClass source, int EffectID)
    {
        InvokeOnCharacterStatsBaseClass(target, source, EffectID);
    }
    public event System.Action<CharacterStatsBaseClass, CharacterStatsBaseClass, int> onEffectRemove;

    /// <summary>
    /// Separate from onEffectRemove so subscribers can tell removing one stack from clearing the
    /// whole stack.
    /// </summary>
    public event System.Action<CharacterStatsBaseClass, CharacterStatsBaseClass, int> onEffectFullStackRemove;

    public void RemoveEffectOnCharacterStatsBaseClass(CharacterStatsBaseClass target, CharacterStatsBaseClass source, int EffectID)
    {
        InvokeRemoveOnCharacterStatsBaseClass(target, source, EffectID);
    }
    public void RemoveEffectFullStackOnCharacterStatsBaseClass(CharacterStatsBaseClass target, CharacterStatsBaseClass source, int EffectID)
    {
        InvokeRemoveFullStackOnCharacterStatsBaseClass(target, source, EffectID);
    }
    public void InvokeRemoveOnCharacterStatsBaseClass(CharacterStatsBaseClass target, CharacterStatsBaseClass source, int ID)
    {
        onEffectRemove?.Invoke(target, source, ID);
    }
    public void InvokeRemoveFullStackOnCharacterStatsBaseClass(CharacterStatsBaseClass target, CharacterStatsBaseClass source, int ID)
    {
        onEffectFullStackRemove?.Invoke(target, source, ID);
    }
}
