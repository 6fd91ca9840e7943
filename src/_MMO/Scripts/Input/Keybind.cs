/*
 * Lets the player rebind the primary and secondary hotkeys of one quickslot through two UI
 * buttons, and keeps the choice in PlayerPrefs. OnEnable builds the PlayerPrefs keys from the
 * slot's index and finds the parent InputManager. Start then loads either the stored keys or the
 * inspector defaults into both the button labels and the Quickslot. A button click raises the
 * InputManager flag and starts a coroutine that waits for the next key press, writes it to the
 * slot, saves and notifies listeners. Escape during recording aborts and resaves the current keys,
 * and after a short delay shortcuts are usable again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Keybind : MonoBehaviour
{
    /// <summary>
    /// Resolved from quickslotSlot in OnEnable; when that object has no Quickslot, the prefs keys
    /// are not built there.
    /// </summary>
    private Quickslot quickslot;
    public GameObject quickslotSlot;
    public Text buttonPrimaryText;
    public Text buttonSecondaryText;

    /// <summary>
    /// PlayerPrefs keys such as "PrimaryKey_3" for slot index 3; subclasses may set them another
    /// way.
    /// </summary>
    protected string primaryKeyPrefsKey;
    protected string secondaryKeyPrefsKey;
    /// <summary>
    /// Set by a button click; Update reacts to Escape only while it is set.
    /// </summary>
    protected bool isRecording = false;
    public Button buttonPrimary;
    public Button buttonSecondary;
    /// <summary>
    /// Its inputFieldSelected flag is raised while a key is recorded and is cleared by
    /// WaitTillShortCutsUsable or by Escape.
    /// </summary>
    protected InputManager inputManager;
    /// <summary>
    /// Invoked after every save so other UI can react to the new bindings.
    /// </summary>
    public UIKeyBindsChanged changed;

    public KeyCode defaultPrimary;
    public KeyCode defaultSecondary;

    private void OnEnable()
    {
        quickslot = quickslotSlot.GetComponent<Quickslot>();
        if (quickslot != null)
        {
            int index = quickslot.index;
            primaryKeyPrefsKey = "PrimaryKey_" + index;
            secondaryKeyPrefsKey = "SecondaryKey_" + index;
        }

        inputManager = GetComponentInParent<InputManager>();
    }
    private void Start()
    {
        LoadKeybindsFromPlayerPrefs();

    }

    public void SaveKeybindsToPlayerPrefs()
    {
        // Stores the label text, not the KeyCode, so LoadKeybindsFromPlayerPrefs must parse it
        // back with Enum.Parse; the label must hold a KeyCode name when this runs.
        PlayerPrefs.SetString(primaryKeyPrefsKey, buttonPrimaryText.text);
        PlayerPrefs.SetString(secondaryKeyPrefsKey, buttonSecondaryText.text);
        PlayerPrefs.Save();
        changed.Invoke();
    }
    public void LoadKeybindsFromPlayerPrefs()
    {
        // For each of the two bindings, a stored value wins over the inspector default, and the
        // Quickslot is updated only if one exists.
        if (PlayerPrefs.HasKey(primaryKeyPrefsKey))
        {
            buttonPrimaryText.text = PlayerPrefs.GetString(primaryKeyPrefsKey);
            if (quickslot != null)
            {
                // Enum.Parse throws if the stored text is not a KeyCode name.
                quickslot.primaryHotkey = (KeyCode)System.Enum.Parse(typeof(KeyCode), buttonPrimaryText.text);
            }
        }
        else
        {
            buttonPrimaryText.text = defaultPrimary.ToString();
            if (quickslot != null)
            {
                quickslot.primaryHotkey = defaultPrimary;
            }
        }

        if (PlayerPrefs.HasKey(secondaryKeyPrefsKey))
        {
            buttonSecondaryText.text = PlayerPrefs.GetString(secondaryKeyPrefsKey);
            if (quickslot != null)
            {
                quickslot.secondaryHotkey = (KeyCode)System.Enum.Parse(typeof(KeyCode), buttonSecondaryText.text);
            }
        }
        else
        {
            buttonSecondaryText.text = defaultSecondary.ToString();
            if (quickslot != null)
            {
                quickslot.secondaryHotkey = defaultSecondary;
            }
        }
    }

    public void OnClickButtonPrimary()
    {
        isRecording = true;
        inputManager.inputFieldSelected = true;
        StartCoroutine(RecordNextKeyPrimary());
    }
    public void OnClickButtonSecondary()
    {
        isRecording = true;
        inputManager.inputFieldSelected = true;
        StartCoroutine(RecordNextKeySecondary());
    }
    public virtual void Update()
    {
        // Escape aborts the recording: labels are reset from the Quickslot's current keys, which
        // are then saved unchanged.
        if (isRecording && Input.GetKey(KeyCode.Escape))
        {
            StopAllCoroutines(); // the recording too, else it takes this Esc as the new key
            inputManager.inputFieldSelected = false;
            isRecording = false;
            buttonPrimaryText.text = quickslot.primaryHotkey.ToString();
            buttonSecondaryText.text = quickslot.secondaryHotkey.ToString();
            quickslot.UpdateKeybinds();
            quickslot.text.text = quickslot.GetFormattedShortcutText();
            SaveKeybindsToPlayerPrefs();
            quickslot.LoadPlayerPrefsKey();
            // Restarted after StopAllCoroutines, so shortcuts become usable again 0.2 s later.
            StartCoroutine(WaitTillShortCutsUsable());
        }
    }
    public virtual IEnumerator RecordNextKeyPrimary()
    {

        buttonPrimaryText.text = "Press a key...";
        isRecording = true;
        // Input.anyKeyDown is true only in the frame a key or mouse button goes down, so the
        // coroutine polls once per frame.
        while (!Input.anyKeyDown)
        {
            yield return null;
        }
        // GetPressedKey returns KeyCode.None when the press was Escape, Mouse0 or Mouse1 alone.
        quickslot.primaryHotkey = GetPressedKey();
        buttonPrimaryText.text = quickslot.primaryHotkey.ToString();
        quickslot.UpdateKeybinds();
        quickslot.text.text = quickslot.GetFormattedShortcutText();
        // The save runs before quickslot.LoadPlayerPrefsKey, so any prefs read there already holds
        // the new key.
        SaveKeybindsToPlayerPrefs();
        quickslot.LoadPlayerPrefsKey();
        StartCoroutine(WaitTillShortCutsUsable());
    }
    public virtual IEnumerator RecordNextKeySecondary()
    {
        buttonSecondaryText.text = "Press a key...";
        isRecording = true;
        while (!Input.anyKeyDown)
        {
            yield return null;
        }
        quickslot.secondaryHotkey = GetPressedKey();
        buttonSecondaryText.text = quickslot.secondaryHotkey.ToString();
        quickslot.UpdateKeybinds();
        quickslot.text.text = quickslot.GetFormattedShortcutText();
        SaveKeybindsToPlayerPrefs();
        quickslot.LoadPlayerPrefsKey();

        StartCoroutine(WaitTillShortCutsUsable());
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so while Time.timeScale is 0 the flag is not cleared.
    /// </summary>
    public virtual IEnumerator WaitTillShortCutsUsable()
    {
        yield return new WaitForSeconds(0.2f);
        inputManager.inputFieldSelected = false;
    }

    public KeyCode GetPressedKey()
    {
        // Scans every KeyCode in enum order and returns the first one pressed this frame, skipping
        // Escape and the left and right mouse buttons; pressing Q returns KeyCode.Q.
        foreach (KeyCode key in System.Enum.GetValues(typeof(KeyCode)))
        {
            if (Input.GetKeyDown(key) && key != KeyCode.Escape && key != KeyCode.Mouse0 && key != KeyCode.Mouse1)
            {
                return key; // Return the first detected key press
            }
            // Escape is tested on every pass, so an Escape press ends the scan with None unless a
            // valid key earlier in enum order is also down.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                return KeyCode.None;
            }
        }
        return KeyCode.None; // Return None if no key is pressed
    }


}
