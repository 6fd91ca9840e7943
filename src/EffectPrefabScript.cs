/*
 * Drives one effect icon in the player's effect bar. Initialize binds it to a networked
 * EffectScript and its data, then finds the tooltip builder and PlayerEffectManager among the
 * parents. Each frame, Update copies duration and stack count into the texts. It destroys the icon
 * when a timed effect runs out or the effect's destroyed flag is set, and asks PlayerEffectManager
 * to relayout first. A coroutine acts as a second timeout when the duration text stays at "0".
 * Pointer enter and exit show and hide the tooltip.
 */
using System.Collections;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EffectPrefabScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public EffectData effectData;
    /// <summary>
    /// Refreshed every frame from GetEffectId and cleared in OnDisable.
    /// </summary>
    private string effectId;

    public EffectScript effectScript;
    private ToolTipManagerUIBuilder tooltipManager;
    /// <summary>
    /// The effect's NetworkObjectId cast to int, compared against IDs passed to effectRemoved.
    /// </summary>
    private int effectScriptID;
    /// <summary>
    /// Polled from effectScript each Update; it stays 0 until the first poll.
    /// </summary>
    public float remainingDuration;
    public bool hasDuration;
    private PlayerEffectManager playerEffectManager;

    public Image icon;
    public Text durationText;
    public Text stackCountText;
    public Image isCurable;

    /// <summary>
    /// The tooltip builder and PlayerEffectManager are found in parents, so this icon must already
    /// sit under them when it is called.
    /// </summary>
    public void Initialize(EffectScript effectScript, EffectData effectData)
    {

        this.effectData = effectData;

        this.effectScript = effectScript;
        hasDuration = effectData.hasDuration;

        tooltipManager = GetComponentInParent<ToolTipManagerUIBuilder>();

        if (icon != null && effectData != null)
        {
            icon.sprite = effectData.icon;
        }

        effectScriptID = (int)effectScript.GetComponent<NetworkObject>().NetworkObjectId;
        // Paired with the unsubscriptions in Update and RemoveEffect.
        effectScript.effectRemoved += RemoveEffect;
        

        playerEffectManager = GetComponentInParent<PlayerEffectManager>();
        UpdateUI();

        if (effectData.isCurable)
        {
            isCurable.gameObject.SetActive(true);
        }
        else
        {
            isCurable.gameObject.SetActive(false);
        }


        icon.sprite = effectData.icon;
    }

    void Update()
    {
        UpdateUI();

        effectId = GetEffectId();

        if (effectScript != null)
        {
            remainingDuration = effectScript.GetRemainingDuration();
        }
        // Destroy is deferred to the end of the frame, so the rest of this Update still runs after
        // it.
        if (remainingDuration <= 0 && hasDuration)
        {
            if (effectScript != null)
            {
                effectScript.effectRemoved -= RemoveEffect;
            }

            if (playerEffectManager != null)
            {
                playerEffectManager.UpdateLayout();
            }
            Destroy(this.gameObject);

        }

        if(hasDuration && remainingDuration > 0)
        {
            durationText.gameObject.SetActive(true);
        }
        else
        {
            durationText.gameObject.SetActive(false);
        }

        if(effectScript.defaultEffectData.isStackable && effectScript.stackCount.Value > 0)
        {
            stackCountText.gameObject.SetActive(true);
        }
        else
        {
            stackCountText.gameObject.SetActive(false);
        }

        // Covers effects removed by the server, including ones without a duration.
        if(effectScript.destroyed.Value)
        {
            if (playerEffectManager != null)
            {
                playerEffectManager.UpdateLayout();
            }
            Destroy(this.gameObject);
        }

    }

    /// <summary>
    /// Ignored for timed effects, which Update removes when their time is up. For untimed ones it
    /// unsubscribes and destroys the icon only if the destroyed flag is already set; otherwise
    /// Update's destroyed check removes it later.
    /// </summary>
    public void RemoveEffect(int id)
    {
        if(id == effectScriptID)
        {
            if (hasDuration)
            {
                return;
            }
            effectScript.effectRemoved -= RemoveEffect;

            if (effectScript.destroyed.Value)
            {
                if (playerEffectManager != null)
                {
                    playerEffectManager.UpdateLayout();
                }
                Destroy(this.gameObject);
            }
        }


    }

    private void UpdateUI()
    {

        // Checked before the text is refreshed below, so the coroutine starts on the frame after
        // the display first shows "0".
        if (durationText != null && durationText.text == "0")
        {
            StartCoroutine(CheckTextValue()); // Start coroutine when value changes to 0
        }

        if (durationText != null)
        {
            if (effectScript.defaultEffectData.hasDuration)
            {
                // Rounded to whole seconds; for example, 0.4 seconds left rounds to 0 and shows
                // "0".
                durationText.text = Mathf.Round(GetRemainingDurationFromEffectScript()).ToString();
            }
            else
            {
                durationText.text = "";
            }

            // Stack text is updated only when durationText is assigned.
            if (effectScript.defaultEffectData.isStackable)
            {
                stackCountText.text = effectScript.stackCount.Value.ToString();
            }
            else
            {
                stackCountText.text = "";
            }
        }
    }

    /// <summary>
    /// Destroys the icon once the duration text has read "0" for 0.8 seconds in a row, about 48
    /// frames at 60 fps. Any other value resets the count.
    /// </summary>
    IEnumerator CheckTextValue()
    {
        float timeAtZero = 0f;
        float threshold = 0.8f;

        while (true)
        {
            if (durationText.text == "0")
            {
                timeAtZero += Time.deltaTime;

                if (timeAtZero >= threshold)
                {
                    // The text has been "0" for the threshold time, trigger the action
                    if (playerEffectManager != null)
                    {
                        playerEffectManager.UpdateLayout();
                    }
                    Destroy(gameObject);

                    yield break; // Exit the coroutine
                }
            }
            else
            {
                timeAtZero = 0f; // Reset the timer if the value is no longer "0"
            }

            yield return null; // Wait for the next frame
        }
    }

    public void OnDisable()
    {
        if(tooltipManager != null) tooltipManager.StopToolTipBuilding();
        if(effectId != null) effectId = null;
    }

    /// <summary>
    /// Unique per icon because it combines the effect name with this component's instance ID.
    /// </summary>
    public string GetEffectId()
    {
        return $"{effectData.effectName}_{GetInstanceID()}";
    }

    /// <summary>
    /// Returns 0 once the EffectScript is gone.
    /// </summary>
    public float GetRemainingDurationFromEffectScript()
    {
        if (effectScript != null)
        {
            return effectScript.GetRemainingDuration();
        }
        return 0;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        tooltipManager.ShowEffectTooltip(effectScript);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        tooltipManager.StopToolTipBuilding();
    }

    /// <summary>
    /// Stops the zero-duration watchdog so it cannot run on a destroyed icon.
    /// </summary>
    public void OnDestroy()
    {
        if(tooltipManager != null) tooltipManager.StopToolTipBuilding();

        StopAllCoroutines();
    }
}
