/*
 * A timed networked area, handled on the server, that adds and removes effects on characters
 * entering and leaving its trigger. The lifetime starts from duration at Start, and the server
 * counts it down until it despawns and destroys the object. On entry, the enter additions apply
 * only if the entering object already carries every required effect, the enter removals apply
 * regardless, and the character is then recorded. On exit, the exit removals apply regardless,
 * while the exit additions apply only to characters that had been recorded. statsFromPuddle is
 * passed as the source of every change.
 */
using Unity.Netcode;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Puddle : NetworkBehaviour
{
    private EffectEventManager effectEventManager;
    public float duration = 1f;
    private float remainingDuration;
    List<CharacterStatsBaseClass> charactersWithEffect = new List<CharacterStatsBaseClass>();
    public CharacterStatsBaseClass statsFromPuddle;
    public List<EffectData> effectsRequiredToApplyEffects = new List<EffectData>();
    public List<EffectData> effectsToRemoveOnEnter = new List<EffectData>();
    public List<EffectData> effectsToAddOnEnter = new List<EffectData>();
    public List<EffectData> effectsToRemoveOnExit = new List<EffectData>();
    public List<EffectData> effectsToAddOnExit = new List<EffectData>();

    private void Start()
    {
        effectEventManager = FindObjectOfType<EffectEventManager>();
        // Every peer sets this, but only the server's Update counts it down.
        remainingDuration = duration;
    }

    private void Update()
    {
        if (!IsServer){ return; }

        remainingDuration -= Time.deltaTime;
        if (remainingDuration <= 0)
        {
            GetComponent<NetworkObject>().Despawn();
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!IsServer) { return; }

        NetworkObject networkObject = other.GetComponentInParent<NetworkObject>();
        CharacterStatsBaseClass characterStatsBaseClass = networkObject.GetComponentInChildren<CharacterStatsBaseClass>();

        // All() returns true for an empty list, so with no required effects the enter additions
        // are granted. Both lookups compare effect IDs only.
        bool allRequiredEffectsPresent = effectsRequiredToApplyEffects.All(effectData =>
            networkObject.GetComponentsInChildren<EffectScript>().Any(effectScript => effectScript.defaultEffectData.effectID == effectData.effectID)
        );
        // The requirement is evaluated once per entry, before the loop, so every listed effect is
        // granted together or none are.
        foreach (EffectData effectData in effectsToAddOnEnter)
        {
            if (allRequiredEffectsPresent)
            {
                effectEventManager.AddEffectOnCharacterStatsBaseClass(characterStatsBaseClass, statsFromPuddle, effectData.effectID);
            }
        }
        foreach (EffectData effectData in effectsToRemoveOnEnter)
        {
            effectEventManager.RemoveEffectOnCharacterStatsBaseClass(characterStatsBaseClass, statsFromPuddle, effectData.effectID);
        }
        // This keeps each character in the list at most once, even when it enters through several
        // colliders, though the enter effects above still run again for each collider.
        if(charactersWithEffect.Contains(characterStatsBaseClass))
        {
            return;
        }
        charactersWithEffect.Add(characterStatsBaseClass);

    }
    void OnTriggerExit(Collider other)
    {
        if (!IsServer) { return; }

        CharacterStatsBaseClass characterStatsBaseClass = other.GetComponentInParent<NetworkObject>().GetComponentInChildren<CharacterStatsBaseClass>();

        foreach (EffectData effectData in effectsToRemoveOnExit)
        {
            effectEventManager.RemoveEffectOnCharacterStatsBaseClass(characterStatsBaseClass, statsFromPuddle, effectData.effectID);
        }
        // Remove returns false for a character that was never recorded, so that character gets no
        // exit additions.
        if(!charactersWithEffect.Remove(characterStatsBaseClass))
        {
            return;
        }
        foreach (EffectData effectData in effectsToAddOnExit)
        {
            effectEventManager.AddEffectOnCharacterStatsBaseClass(characterStatsBaseClass, statsFromPuddle, effectData.effectID);
        }
    }
}
