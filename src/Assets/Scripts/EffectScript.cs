/*
 * Networked base class for effects attached beneath a character's network object. Initialize
 * resolves source by sourceID and target from the nearest parent NetworkObject, then registers
 * with the target's CharacterEffectManager. Only the server sets the duration and stacks, once;
 * clients reach Initialize through InitializeClientRpc after sourceID has synced. On the server,
 * Update counts the duration down, and RemoveEffect marks the effect destroyed, tells clients to
 * unregister it, then after half a second runs DoBeforeDestroy, despawns and destroys the object.
 * Stack changes go through AddStack, RemoveStack and RemoveFullStack, which call virtual hooks.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;

public abstract class EffectScript : NetworkBehaviour
{
    public EffectData defaultEffectData;

    public CharacterStatsBaseClass source;
    public CharacterStatsBaseClass target;

    public NetworkVariable<int> sourceID = new NetworkVariable<int>(0);

    public NetworkVariable<float> duration = new NetworkVariable<float>(0f);
    public NetworkVariable<float> remainingDuration = new NetworkVariable<float>(0f);

    public NetworkVariable<bool> initialized = new NetworkVariable<bool>(false);
    public NetworkVariable<bool> destroyed = new NetworkVariable<bool>(false);

    public NetworkVariable<int> stackCount = new NetworkVariable<int>(0);
    public NetworkVariable<int> maxStackCount = new NetworkVariable<int>(0);

    /// <summary>
    /// Listeners receive the removed effect's NetworkObjectId; EmptyMethod is subscribed so the
    /// delegate is not null when invoked.
    /// </summary>
    public System.Action<int> effectRemoved;

    public abstract string GetEffectEffect();

    public virtual void Initialize()
    {
        effectRemoved += EmptyMethod;
        SetSource();
        target = ReturnTarget();

        target.GetComponent<CharacterEffectManager>().AddEffectToList(this);

        if (!IsServer || initialized.Value) return;

        if (defaultEffectData.hasDuration) SetRemainingDuration();

        // Stackable effects start at zero stacks and AddStack raises them to one, which also
        // refreshes the duration if the effect has one.
        if (defaultEffectData.isStackable) SetStackCount(0);
        if (defaultEffectData.isStackable) SetMaxStackCount(defaultEffectData.maxStackCount);

        if (defaultEffectData.isStackable) AddStack();

        initialized.Value = true;
    }

    public void SetMaxStackCount(int amount)
    {
        maxStackCount.Value = amount;
    }

    public void SetStackCount(int amount)
    {
        stackCount.Value = amount;
    }

    public virtual void Update()
    {
        if (!initialized.Value || !IsServer) return;

        if (defaultEffectData.hasDuration)
        {
            remainingDuration.Value -= Time.deltaTime;

            // The destroyed flag makes RemoveEffect fire once; if the object still exists more
            // than three seconds past expiry, it is despawned and destroyed directly.
            if (remainingDuration.Value < 0 && !destroyed.Value)
            {
                RemoveEffect();
            }

            if(remainingDuration.Value < -3f)
            {
                GetComponent<NetworkObject>().Despawn(true);
                Destroy(gameObject);
            }
        }

        if(source == null && target == null)
        {
            Destroy(gameObject);    
        }

        // An effect detached from its character is destroyed at once.
        if(transform.parent == null)
        {
            Destroy(gameObject);
        }
    }

    public float GetRemainingDuration()
    {
        return remainingDuration.Value;
    }

    public EffectData GetEffectData()
    {
        return defaultEffectData;
    }
    public void SetEffectData(EffectData data)
    {
        defaultEffectData = data;
    }

    public void RemoveEffect()
    {
        // Set first so Update does not call RemoveEffect again during the half-second wait.
        destroyed.Value = true;

        GameObject effectToDestroy = gameObject;

        if (effectToDestroy != null)
        {
            EffectRemovedClientRpc((int)effectToDestroy.GetComponent<NetworkObject>().NetworkObjectId);
        }

        target.GetComponent<CharacterEffectManager>().RemoveEffectFromList(this);
        StartCoroutine(WaitTillDestroy());
    }

    public IEnumerator WaitTillDestroy()
    {
        yield return new WaitForSeconds(0.5f);
        DoBeforeDestroy();

        if (gameObject.GetComponent<NetworkObject>().IsSpawned)
        {
            gameObject.GetComponent<NetworkObject>().Despawn();
        }
        Destroy(gameObject);
    }

    public virtual void DoBeforeDestroy()
    {
        // Stackable timed effects undo their whole stack here, while other effects undo it in
        // RemoveFullStack, so going through RemoveFullStack runs the action exactly once.
        if(defaultEffectData.isStackable && defaultEffectData.hasDuration)
        {
            RemoveFullStackAction();
        }
    }
    [ClientRpc]
    public void EffectRemovedClientRpc(int id)
    {
        effectRemoved += EmptyMethod;
        target = ReturnTarget();
        target.GetComponent<CharacterEffectManager>().RemoveEffectFromList(this);

        // Only non-server peers invoke the effectRemoved listeners.
        if (!IsServer)
        {
            effectRemoved.Invoke(id);
        }

        effectRemoved -= EmptyMethod;
    }

    public void SetSource()
    {
        source = Utility.FindCharacterStatsBaseClassByID(sourceID.Value);
    }
    [ClientRpc]
    public void InitializeClientRpc(ClientRpcParams rpcParams = default)
    {
        StartCoroutine(WaitTillValueChanged());
    }

    public IEnumerator WaitTillValueChanged()
    {
        // Waits for a non-zero synced sourceID so SetSource can find the source character.
        yield return new WaitUntil(() => sourceID.Value != 0);
        Initialize();
    }

    public virtual void SetRemainingDuration()
    {
        remainingDuration.Value = duration.Value;
    }

    public virtual void AddStack()
    {
        // zorgen dat hier in geval dat soort effect wel kan stacken maar geen duration heeft, crasht hij niet
        if(defaultEffectData.hasDuration)
        {
            // Adding a stack refreshes the duration even when the stack count is already at its
            // maximum.
            RefreshRemainingDuration(sourceID.Value);
        }

        // With maxStackCount 3 and stackCount 3, the call only refreshes the timer and
        // AddStackAction does not run.
        if (stackCount.Value >= maxStackCount.Value)
            return;

        stackCount.Value++;
        AddStackAction();
    }

    public virtual void RemoveStack()
    {
        RemoveStackAction();

        // RemoveStackAction runs before the decrement; reaching zero removes the whole effect.
        stackCount.Value--;

        if (stackCount.Value <= 0)
            RemoveEffect();
    }

    public virtual void RemoveFullStack()
    {
        if (!defaultEffectData.isStackable || !defaultEffectData.hasDuration)
        {
            RemoveFullStackAction();
        }

        RemoveEffect();
    }

    public virtual void AddStackAction()
    {

    }

    public virtual void RemoveStackAction() {

    }

    public virtual void RemoveFullStackAction()
    {

    }

    public virtual void RefreshRemainingDuration(int playerID)
    {
        if (playerID != 0)
        {
            sourceID.Value = playerID;
        }
        SetRemainingDuration();
    }

    public void GetTarget()
    {
        // The array includes this object's own NetworkObject, which the loop skips.
        NetworkObject[] objects = GetComponentsInParent<NetworkObject>();

        // GetTarget keeps the last match, the outermost parent, whereas ReturnTarget returns the
        // first match, the nearest parent.
        foreach (var networkObject in objects)
        {
            if (networkObject == gameObject.GetComponent<NetworkObject>()) continue;

            target = networkObject.GetComponentInChildren<CharacterStatsBaseClass>();
        }
    }

    public CharacterStatsBaseClass ReturnTarget()
    {
        NetworkObject[] objects = GetComponentsInParent<NetworkObject>();

        foreach (var networkObject in objects)
        {
            if (networkObject == gameObject.GetComponent<NetworkObject>()) continue;

            return target = networkObject.GetComponentInChildren<CharacterStatsBaseClass>();
        }
        return null;
    }

    public void EmptyMethod(int id)
    {

    }
}
