/*
 * Toggles one panel with a two-key hotkey. The keys are loaded from PlayerPrefs under names built
 * from the panel's name, falling back to the inspector defaults. Start builds those pref names and
 * subscribes to the changed event of each active Keybind under the owning Player, so a rebind
 * reloads the keys; OnDestroy unsubscribes again. Showing the panel also sets the esc-menu
 * handler's flag and brings the panel to the front.
 */
using UnityEngine;

public class HideShowPanel : MonoBehaviour
{
    public GameObject panel;
    public HideShowEscMenu hideShowEscMenu;

    public KeyCode primaryHotkey;
    public KeyCode secondaryHotkey;

    private InputManager inputManager;
    private BringToFront toFront;
    
    private string primaryKeyPrefsKey = "";
    private string secondaryKeyPrefsKey = "";
    
    public KeyCode defaultPrimary;
    public KeyCode defaultSecondary;

    private void Start()
    {
        // The pref names depend on the panel's name: a panel named Inventory reads
        // InventoryPrimaryKey. Two panels with the same name share their bindings.
        primaryKeyPrefsKey = panel.name + "PrimaryKey";
        secondaryKeyPrefsKey = panel.name + "SecondaryKey";
        
        inputManager = GetComponentInParent<InputManager>();
        toFront = GetComponentInParent<Player>().GetComponentInChildren<BringToFront>();

        foreach (var keybind in GetComponentInParent<Player>().GetComponentsInChildren<Keybind>())
        {
            keybind.changed += LoadPlayerPrefsKey;
        }

        // The keys are loaded once here, after subscribing, so stored bindings apply from the
        // start and not only after a rebind.
        LoadPlayerPrefsKey();
    }

    public string GetPrimaryString()
    {
        return primaryKeyPrefsKey;
    }

    public string GetSecondaryString()
    {
        return secondaryKeyPrefsKey;
    }

    private void Update()
    {
        if (inputManager.inputFieldSelected)
        {
            return;
        }
        // A primary of None lets the secondary key toggle the panel on its own. Otherwise the
        // primary must be held while the secondary goes down this frame.
        bool primaryCombined = primaryHotkey == KeyCode.None || Input.GetKey(primaryHotkey);
        bool secondaryPressed = Input.GetKeyDown(secondaryHotkey);

        if (primaryCombined && secondaryPressed)
        {
            TogglePanel();
        }
        
    }

    private void TogglePanel()
    {
        if (panel.activeSelf)
        {
            HidePanel();
        }
        else
        {
            ShowPanel();
        }
    }

    public void HidePanel()
    {
        panel.SetActive(false);
    }

    public void ShowPanel()
    {
        panel.SetActive(true);
        hideShowEscMenu.panelActive = true;
        toFront.BringToFrontFromObject(panel);
    }
    
    private void LoadPlayerPrefsKey()
    {    
        if (PlayerPrefs.HasKey(primaryKeyPrefsKey))
        {
            // Enum.Parse throws if the stored string is not a KeyCode name.
            primaryHotkey = (KeyCode)System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString(primaryKeyPrefsKey));
        }
        else
        {
            primaryHotkey = defaultPrimary;
        }
        
        if (PlayerPrefs.HasKey(secondaryKeyPrefsKey))
        {
            secondaryHotkey = (KeyCode)System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString(secondaryKeyPrefsKey));
        }
        else
        {
            secondaryHotkey = defaultSecondary;
        }
       
    }

    public void OnDestroy()
    {
        if (GetComponentInParent<Player>() == null)
        {
            return;
        }
        
        // Passing true includes inactive Keybinds here, while Start subscribed to active ones
        // only.
        foreach (var keybind in GetComponentInParent<Player>().GetComponentsInChildren<Keybind>(true))
        {
            keybind.changed -= LoadPlayerPrefsKey;
        }
    }
}
