/*
 * Applies and removes status effects on the server in response to events raised by an
 * EffectEventManager, and tells clients through two ClientRpc callbacks. Apply requests first
 * check the effect's exclusion list against effects already on the target. Then they either stack
 * or refresh an existing copy or spawn a new networked effect object under the target's
 * NetworkObject. Remove requests take one stack or the whole stack off the first matching effect.
 * Every handler exits at once on non-server instances and logs exceptions instead of rethrowing
 * them.
 */
using Unity.Netcode;
using UnityEngine;

public class EffectManagerServer : NetworkBehaviour
{
    /// <summary>
    /// Resolved in OnEnable; every handler and OnDisable assume it was found.
    /// </summary>
    private EffectEventManager effectEventManager;

    /// <summary>
    /// Raised on clients with a BaseClassID by SendEventToPlayerClientRpc.
    /// </summary>
    public System.Action<int> effectAppliedOnPlayer;
    /// <summary>
    /// Raised on clients with the target's BaseClassID by SentEventToPlayerFromTargetClientRpc.
    /// </summary>
    public System.Action<int> effectAppliedOnTarget;
    void OnEnable()
    {

        effectEventManager = FindObjectOfType<EffectEventManager>();

        // The subscriptions are paired with the unsubscriptions in OnDisable so a disabled manager
        // stops handling events.
        effectEventManager.onEffectApply += OnEffectAppliedToCharacterStatsBaseClass;
        effectEventManager.onEffectRemove += OnEffectRemovedFromCharacterStatsBaseClass;
        effectEventManager.onEffectFullStackRemove += OnEffectRemovedFullStackFromCharacterStatsBaseClass;

    }

    void OnDisable()
    {
        effectEventManager.onEffectApply -= OnEffectAppliedToCharacterStatsBaseClass;
        effectEventManager.onEffectRemove -= OnEffectRemovedFromCharacterStatsBaseClass;
        effectEventManager.onEffectFullStackRemove -= OnEffectRemovedFullStackFromCharacterStatsBaseClass;
    }

    public void OnEffectAppliedToCharacterStatsBaseClass(CharacterStatsBaseClass target, CharacterStatsBaseClass source, int EffectID)
    {

        if (!IsServer) return;

        try
        {
            EffectData effectData = effectEventManager.GetEffectDataByID(EffectID);

            if (effectData == null)
            {
                return;
            }

            // Effects live as children of the target's NetworkObject, so this array holds every
            // effect currently on that character.
            EffectScript[] targetEffects = target.GetComponentInParent<NetworkObject>().GetComponentsInChildren<EffectScript>();
            foreach (var effect in targetEffects)
            {
                // Any existing effect listed in the new effect's effectsNotAllowed blocks the
                // whole application silently.
                if (effectData.effectsNotAllowed.Contains(effect.defaultEffectData))
                {
                    return;
                }
            }

            if (effectData.onlyOneFromEachPlayer || effectData.onlyOnePerTarget)
            {
                // onlyOneFromEachPlayer takes precedence: when both flags are set, only copies
                // from the same source count as duplicates.
                if(effectData.onlyOneFromEachPlayer)
                {
                    foreach (var effect in targetEffects)
                    {
                        // A copy counts as the same only if both effect ID and caster ID match, so
                        // different casters can each keep their own copy.
                        if (effect.defaultEffectData.effectID == effectData.effectID && effect.sourceID.Value == source.BaseClassID)
                        {
                            if (effectData.isStackable)
                            {
                                effect.AddStack();
                            }
                            else
                            {
                                effect.RefreshRemainingDuration(source.BaseClassID);
                            }
                            SentEventToPlayerFromTargetClientRpc(target.BaseClassID);
                            return; // Skip the rest of OnEffectApplied logic
                        }
                    }
                }
                else if (effectData.onlyOnePerTarget)
                {
                    // Any copy with this effect ID counts, whoever cast it.
                    foreach (var effect in targetEffects)
                    {
                        if (effect.defaultEffectData.effectID == effectData.effectID)
                        {
                            if (effectData.isStackable)
                            {
                                effect.AddStack();
                            }
                            else
                            {
                                effect.RefreshRemainingDuration(source.BaseClassID);
                            }
                            SentEventToPlayerFromTargetClientRpc(target.BaseClassID);
                            return; // Skip the rest of OnEffectApplied logic
                        }
                    }
                }                
            }

            // Reached when no uniqueness flag is set or no matching copy was found.
            if (effectData.isStackable)
            {
                AddWhenStackableOnCharacterStatsBaseClass(target, source, effectData);
            }
            else
            {
                AddEffectOnCharacterStatsBaseClass(target, source, effectData);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }

    }

    /// <summary>
    /// Builds the effect on the server. Data and source are assigned before Spawn, and the object
    /// is moved under the target only after Spawn. It is then initialized locally and on clients,
    /// and both client events fire with the target's ID.
    /// </summary>
    public void AddEffectOnCharacterStatsBaseClass(CharacterStatsBaseClass target, CharacterStatsBaseClass source, EffectData effectData)
    {
        GameObject effect = Instantiate(effectData.effect);
        EffectScript effectScript = effect.GetComponent<EffectScript>();
        effectScript.defaultEffectData = effectData;
        effectScript.source = source;
        effect.GetComponent<NetworkObject>().Spawn();
        Utility.MoveGameobject(effect, target.GetComponentInParent<NetworkObject>().gameObject);
        effectScript.sourceID.Value = source.BaseClassID;
        effectScript.Initialize();
        effectScript.InitializeClientRpc();

        SendEventToPlayerClientRpc(target.BaseClassID);
        SentEventToPlayerFromTargetClientRpc(target.BaseClassID);
    }

    /// <summary>
    /// Stacks onto the first copy of the same effect ID on the target, whoever cast it, and falls
    /// back to spawning a new copy. Here the player event carries the source's ID, not the
    /// target's.
    /// </summary>
    public void AddWhenStackableOnCharacterStatsBaseClass(CharacterStatsBaseClass target, CharacterStatsBaseClass source, EffectData effectData)
    {
        EffectScript effectScript = GetEffect(effectData, target);

        if (effectScript != null && effectScript.defaultEffectData.isStackable)
        {
            effectScript.AddStack();
            SendEventToPlayerClientRpc(source.BaseClassID);
        }
        else
        {
            AddEffectOnCharacterStatsBaseClass(target, source, effectData);
        }
    }


    [ClientRpc]
    public void SendEventToPlayerClientRpc(int id)
    {

        // Skips the callback when networking is not running, such as during shutdown.
        if (NetworkManager == null || !NetworkManager.IsListening) return;

        // A host is also a client, so the host's local player receives these events too.
        if (IsClient || IsHost)
        {
            effectAppliedOnPlayer?.Invoke(id);
        }

    }

    [ClientRpc]
    public void SentEventToPlayerFromTargetClientRpc(int id)
    {

        if (NetworkManager == null || !NetworkManager.IsListening) return;



        if (IsClient || IsHost)
        {
            effectAppliedOnTarget?.Invoke(id);
        }

    }

    /// <summary>
    /// Returns the first effect on the target with a matching effect ID, or null when none exists.
    /// </summary>
    public EffectScript GetEffect(EffectData effectData, CharacterStatsBaseClass target)
    {
        
        EffectScript[] effectScripts = target.GetComponentInParent<NetworkObject>().GetComponentsInChildren<EffectScript>();
        foreach (var effect in effectScripts)
        {
            if (effect.defaultEffectData.effectID == effectData.effectID)
            {
                return effect;
            }
        }
        return null;
    }

    public void OnEffectRemovedFromCharacterStatsBaseClass(CharacterStatsBaseClass target, CharacterStatsBaseClass source, int ID)
    {
        if (!IsServer) return;

        try
        {
            // Only the first matching effect is touched, so one event removes one stack or one
            // non-stackable instance.
            EffectScript[] effectScripts = target.GetComponentInParent<NetworkObject>().GetComponentsInChildren<EffectScript>();
            foreach (var effect in effectScripts)
            {
                if (effect.defaultEffectData.effectID == ID)
                {
                    if (effect.defaultEffectData.isStackable)
                    {
                        effect.RemoveStack();
                    }
                    else
                    {
                        effect.RemoveEffect();
                    }
                    return;

                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }

    }

    public void OnEffectRemovedFullStackFromCharacterStatsBaseClass(CharacterStatsBaseClass target, CharacterStatsBaseClass source, int ID)
    {
        if (!IsServer) return;

        try
        {
            // Same lookup as single removal, but a stackable effect loses all its stacks at once.
            EffectScript[] effectScripts = target.GetComponentInParent<NetworkObject>().GetComponentsInChildren<EffectScript>();
            foreach (var effect in effectScripts)
            {
                if (effect.defaultEffectData.effectID == ID)
                {
                    if (effect.defaultEffectData.isStackable)
                    {
                        effect.RemoveFullStack();
                    }
                    else
                    {
                        effect.RemoveEffect();
                    }
                    return;

                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }

    }
}
