/*
 * Reuses the Keybind rebinding flow for a HideShowPanel instead of a quickslot. Awake finds, among
 * the HideShowPanel components under the parent Player, the one whose panel object is named
 * PanelName. OnEnable takes that panel's PlayerPrefs keys and current hotkeys. The recording
 * coroutines write the captured key straight to the panel, clear the InputManager flag at once and
 * save, and Escape resaves the unchanged keys.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelKeybind : Keybind
{
    public string PanelName;
    private HideShowPanel hideShowPanel;
    /// <summary>
    /// Awake runs before OnEnable, so hideShowPanel is already set when OnEnable reads it; if
    /// several panels share PanelName, the last match wins.
    /// </summary>
    public void Awake()
    {
        inputManager = GetComponentInParent<InputManager>();
        HideShowPanel[] panels = GetComponentInParent<Player>().GetComponentsInChildren<HideShowPanel>();
        foreach (var p in panels)
        {
            if (p.panel.name == PanelName)
            {
                hideShowPanel = p;
            }
        }
    }

    private void OnEnable()
    {
        primaryKeyPrefsKey = hideShowPanel.GetPrimaryString();
        secondaryKeyPrefsKey = hideShowPanel.GetSecondaryString();
        buttonPrimaryText.text = hideShowPanel.primaryHotkey.ToString();
        buttonSecondaryText.text = hideShowPanel.secondaryHotkey.ToString();
    }




    public override IEnumerator RecordNextKeyPrimary()
    {

        buttonPrimaryText.text = "Press a key...";
        isRecording = true;
        while (!Input.anyKeyDown)
        {
            yield return null;
        }
        hideShowPanel.primaryHotkey = GetPressedKey();
        // Unlike the base coroutine, the flag is cleared at once rather than after a 0.2 s delay.
        inputManager.inputFieldSelected = false;
        buttonPrimaryText.text = hideShowPanel.primaryHotkey.ToString();
        // The inherited save stores the label text under the panel's prefs keys and invokes
        // changed.
        SaveKeybindsToPlayerPrefs();
    }


    /// <summary>
    /// With no Quickslot involved, Escape only restores the labels from the panel's hotkeys and
    /// resaves them.
    /// </summary>
    public override void Update()
    {
        if (isRecording && Input.GetKey(KeyCode.Escape))
        {
            StopAllCoroutines(); // the recording too, else it takes this Esc as the new key
            isRecording = false;
            inputManager.inputFieldSelected = false;
            buttonPrimaryText.text = hideShowPanel.primaryHotkey.ToString();
            buttonSecondaryText.text = hideShowPanel.secondaryHotkey.ToString();
            SaveKeybindsToPlayerPrefs();
        }
    }

    public override IEnumerator RecordNextKeySecondary()
    {
        buttonSecondaryText.text = "Press a key...";
        isRecording = true;
        while (!Input.anyKeyDown)
        {
            yield return null;
        }
        hideShowPanel.secondaryHotkey = GetPressedKey();
        inputManager.inputFieldSelected = false;
        buttonSecondaryText.text = hideShowPanel.secondaryHotkey.ToString();
        SaveKeybindsToPlayerPrefs();

    }
}
