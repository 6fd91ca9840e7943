/*
 * Builds effect icons in the UI for the locally owned player. When EffectManagerServer reports an
 * effect on a player whose id matches this one, it waits 0.1 seconds and gathers every
 * EffectScript under the player, inactive ones included. It then creates one icon, under the
 * debuff or buff container, for each effect not yet shown. A key of effect name plus instance ID
 * stops an effect from being shown twice, and ClearEffects resets both the icons and the keys.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerEffectManager : MonoBehaviour
{
    public GameObject effectPrefab;
    public Transform Effects;
    public Transform Debuffs;

    public EffectManagerServer server;

    public CharacterStatsBaseClass player;

    private List<EffectPrefabScript> effectInstances = new List<EffectPrefabScript>();
    private HashSet<string> activeEffectIds = new HashSet<string>();

    public void Start()
    {
        server = FindObjectOfType<EffectManagerServer>();
        player = GetComponentInParent<PlayerStats>();
        server.effectAppliedOnPlayer += UpdateEffects;
    }

    public void OnDestroy() {
        server.effectAppliedOnPlayer -= UpdateEffects;
    }

    public void UpdateEffects(int id)
    {
        if (!player.IsOwner) return;

        if (id != player.BaseClassID) return;

        StartCoroutine(WaitSomeTimeBeforeCreation());
    }

    public IEnumerator WaitSomeTimeBeforeCreation()
    {
        // The short wait lets newly added effect objects appear under the player before the scan.
        yield return new WaitForSeconds(.1f);
        EffectScript[] effectScripts = player.GetComponentsInChildren<EffectScript>(true);
        CreateEffect(effectScripts);
    }

    private void CreateEffectInstance(EffectScript effectScript, EffectData effectData)
    {
        GameObject effectInstance = Instantiate(effectPrefab, effectData.Debuff ? Debuffs : Effects);

        EffectPrefabScript instanceRef = effectInstance.GetComponent<EffectPrefabScript>();
        effectInstances.Add(instanceRef);
        instanceRef.Initialize(effectScript, effectData);
        RebuildLayouts();
    }

    public void ClearEffects()
    {
        foreach (var instance in effectInstances)
        {
            // Only active icons are destroyed, but the list and keys are cleared either way.
            if (instance.gameObject.activeSelf)
            {
                Destroy(instance.gameObject);
            }
        }
        effectInstances.Clear();
        activeEffectIds.Clear();
    }

    public void CreateEffect(EffectScript[] effectScripts)
    {
        foreach (var effectScript in effectScripts)
        {
            if (effectScript.defaultEffectData != null)
            {
                // Two copies of one effect get distinct keys from their instance IDs, so each gets
                // its own icon, while the same instance found again is skipped.
                string effectID = $"{effectScript.defaultEffectData.effectName}_{effectScript.GetInstanceID()}";

                if (!activeEffectIds.Contains(effectID))
                {
                    activeEffectIds.Add(effectID);

                    CreateEffectInstance(effectScript, effectScript.defaultEffectData);
                }
            }
        }
    }
    public void RebuildLayouts()
    {
        // Forces both containers to lay out at once so a new icon is placed in the same frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(Debuffs.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(Effects.GetComponent<RectTransform>());
    }

    public void UpdateLayout()
    {
        StartCoroutine(UpdateLayoutAfterDelay());
    }

    public IEnumerator UpdateLayoutAfterDelay()
    {
        yield return new WaitForSeconds(0.1f);
        RebuildLayouts();
    }
}
