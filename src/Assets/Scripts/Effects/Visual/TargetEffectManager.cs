/*
 * Shows icons for the effects on the locally owned player's current target. When the server-side
 * effect manager reports an effect applied to a character ID, UpdateEffects checks that the ID
 * belongs to the selected target, collects every EffectScript under that target's network object,
 * and CreateEffect starts one coroutine for each effect not shown yet. activeEffectIds records
 * which effects are shown: CreateEffect adds keys, and RemoveEffect and ClearEffects take them
 * away. Each coroutine waits for its effect to finish initializing, places an icon under Debuffs
 * or Effects, and rebuilds both layouts.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public class TargetEffectManager : NetworkBehaviour
{
    public GameObject effectPrefab;
    public Transform Effects;
    public Transform Debuffs;
    public TargetSelection targetSelection;

    private List<EffectPrefabScript> effectInstances = new List<EffectPrefabScript>();
    private HashSet<string> activeEffectIds = new HashSet<string>();

    public EffectManagerServer effectManagerServer;

    public void Start()
    {
        targetSelection = GetComponentInParent<TargetSelection>(true);
        effectManagerServer = FindObjectOfType<EffectManagerServer>();
        // The event passes the ID of the character the effect landed on, and UpdateEffects filters
        // on that ID.
        effectManagerServer.effectAppliedOnTarget += UpdateEffects;
    }

    // Updates the effects displayed on the target's UI
    public void UpdateEffects(int id)
    {
        // Only the owning client draws the icons; other copies of this object ignore the event.
        if (!IsOwner) return; // Exit if not the object's owner

        // Events for characters other than the selected one are ignored, so an effect landing
        // elsewhere never adds an icon here.
        if (targetSelection.GetSelectedObject() == null)
        {
            return;
        }
        else if (id != targetSelection.GetSelectedObject().BaseClassID)
        {
            return;
        }

        CharacterStatsBaseClass selectedCharacter = targetSelection.GetSelectedObject();

        if (selectedCharacter != null)
        {
            // Searches down from the target's NetworkObject, inactive children included, so
            // effects placed anywhere under the character are found; effects already shown are
            // skipped by CreateEffect.
            EffectScript[] selectedCharacterEffects = selectedCharacter.GetComponentInParent<NetworkObject>().GetComponentsInChildren<EffectScript>(true);
            CreateEffect(selectedCharacterEffects);
        }
        else
        {
            ClearEffects(); // Clear effects if no character is targeted
        }
    }

    // Instantiates an effect UI element for a given effect script
    public IEnumerator CreateEffectInstance(EffectScript effectScript, EffectData effectData, string effectKey)
    {

        // Waits for the effect's networked initialized flag before building the icon. The key is
        // already in activeEffectIds during the wait, so a repeated event does not start a second
        // icon.
        yield return new WaitUntil(() => effectScript.initialized.Value);

        if (effectData.Debuff)
        {
            var instance = Instantiate(effectPrefab, Debuffs).GetComponent<EffectPrefabScript>();
            effectInstances.Add(instance);
            instance.Initialize(effectScript, effectData);
        }
        else
        {

            var instance = Instantiate(effectPrefab, Effects).GetComponent<EffectPrefabScript>();
            effectInstances.Add(instance);
            instance.Initialize(effectScript, effectData);
        }

        RebuildLayouts();
    }

    // Clears all effect UI elements
    public void ClearEffects()
    {
        // Destroys only instances whose GameObject is itself active; inactive ones are dropped
        // from the list without being destroyed. Clearing activeEffectIds lets the next
        // UpdateEffects show every effect again.
        foreach (var instance in effectInstances)
        {
            if (instance == null) continue;

            // Ensure to only destroy active game objects
            if (instance.gameObject.activeSelf && instance != null)
            {
                Destroy(instance.gameObject);
            }
        }
        effectInstances.Clear();
        activeEffectIds.Clear();
    }

    public void CreateEffect(EffectScript[] effectScripts)
    {
        foreach (var effect in effectScripts)
        {
            if (effect.defaultEffectData != null)
            {
                // Generate a unique ID for the effect
                string effectId = $"{effect.defaultEffectData.effectName}_{effect.GetInstanceID()}";

                // Check if this effect is already active
                if (!activeEffectIds.Contains(effectId))
                {
                    activeEffectIds.Add(effectId);
                    StartCoroutine(CreateEffectInstance(effect, effect.defaultEffectData, effectId));
                }
            }
        }
    }

    public void RemoveEffect(EffectPrefabScript effectScript)
    {
        // Frees the key so the effect can be shown again on a later update; the icon object itself
        // is not touched here.
        activeEffectIds.Remove(effectScript.GetEffectId());
    }

    public void RebuildLayouts()
    {
        // Forces both containers to recalculate at once, so a new icon is positioned in the same
        // frame instead of after the next layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(Debuffs.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(Effects.GetComponent<RectTransform>());
    }
}
