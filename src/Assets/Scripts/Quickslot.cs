/*
 * Runs one hotbar slot that holds a skill or an inventory item, fires it from a hotkey or a left
 * click, and repaints its icon every frame. On the owning client, each LateUpdate first tries to
 * run this slot's skill if it is in the manager's shared skill queue. It then reads key input and
 * then refreshes the UI, so the display shows what happened in that frame. Skills go to the server
 * through the skill manager's RPC, and items are used through the inventory display. Hotkeys are
 * loaded once in Start from PlayerPrefs strings keyed by the slot index.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[System.Serializable]
public class Quickslot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public Button button;
    public Text text;
    public Image Icon;
    /// <summary>
    /// Optional modifier. When it is None, the slot fires from secondaryHotkey alone, as long as no
    /// other relevant key is held.
    /// </summary>
    public KeyCode primaryHotkey;
    public KeyCode secondaryHotkey;


    /// <summary>
    /// The input and click code checks the skill first, so a skill wins if both this and
    /// assignedItem are set.
    /// </summary>
    public Skill assignedSkill;
    public Item assignedItem;

    /// <summary>
    /// PlayerPrefs key names such as "PrimaryKey_3" for index 3. They are built in Start from
    /// index, so index must be set before Start runs.
    /// </summary>
    string primaryKeyPrefsKey;
    string secondaryKeyPrefsKey;

    /// <summary>
    /// Saved key names. LoadPlayerPrefsKey reads them, and UpdateKeybinds matches them against
    /// KeyCode names.
    /// </summary>
    string primaryInputString;
    string secondaryInputString;

    public int index;

    ToolTipManagerUIBuilder toolTip;
    private Player player;
    private QuickslotManager quickslotManager;
    private InputManager inputManager;
    public GameObject isLockedSkill;
    InventoryHolder inventoryHolder;
    InventoryDisplay inventoryDisplay;
    PlayerSkillManager generalCombat;


    void Start()
    {
        assignedItem = null;
        assignedSkill = null;
        button = GetComponent<Button>();
        player = GetComponentInParent<Player>();
        inventoryHolder = GetComponentInParent<InventoryHolder>();
        // Looks up the display under the inventory holder, so a missing InventoryHolder parent
        // makes this line throw.
        inventoryDisplay = inventoryHolder.GetComponentInChildren<InventoryDisplay>();
        toolTip = GetComponentInParent<ToolTipManagerUIBuilder>();
        quickslotManager = GetComponentInParent<Player>().GetComponentInChildren<QuickslotManager>();
        // Shows the inspector hotkeys at first. LoadPlayerPrefsKey below may replace the keys, and
        // UpdateQuickslotUI rewrites this text every frame.
        text.text = GetFormattedShortcutText();
        primaryKeyPrefsKey = "PrimaryKey_" + index.ToString();
        secondaryKeyPrefsKey = "SecondaryKey_" + index.ToString();
        inputManager = GetComponentInParent<InputManager>();
        generalCombat = player.GetComponent<PlayerSkillManager>();
        LoadPlayerPrefsKey();
    }
    /// <summary>
    /// Builds the label from both hotkeys. For example, LeftControl with Alpha1 gives "Ctrl + 1",
    /// Alpha1 alone gives "1", and two None keys give an empty string.
    /// </summary>
    public string GetFormattedShortcutText()
    {
        string primaryKeyFormatted = GetFormattedKeyText(primaryHotkey);
        string secondaryKeyFormatted = GetFormattedKeyText(secondaryHotkey);

        if (!string.IsNullOrEmpty(primaryKeyFormatted) && !string.IsNullOrEmpty(secondaryKeyFormatted))
        {
            return primaryKeyFormatted + " + " + secondaryKeyFormatted;
        }
        else if (!string.IsNullOrEmpty(primaryKeyFormatted))
        {
            return primaryKeyFormatted;
        }
        else if (!string.IsNullOrEmpty(secondaryKeyFormatted))
        {
            return secondaryKeyFormatted;
        }

        return string.Empty; 
    }
    /// <summary>
    /// Turns a key into its label text. None becomes an empty string so that
    /// GetFormattedShortcutText can leave it out.
    /// </summary>
    private string GetFormattedKeyText(KeyCode key)
    {
        if (key == KeyCode.None)
        {
            return string.Empty;
        }

        string keyName = key.ToString();
        if (key == KeyCode.LeftControl)
        {
            keyName = "Ctrl"; // Display as "Ctrl" for Left Control
        }
        else if (key == KeyCode.LeftAlt)
        {
            keyName = "Alt"; // Display as "Alt" for Left Alt
        }
        else if (key == KeyCode.LeftShift)
        {
            keyName = "Shift"; // Display as "Shift" for Left Shift
        }
        else if (keyName.StartsWith("Alpha"))
        {
            // Remove "Alpha" prefix from number keys
            keyName = keyName.Substring("Alpha".Length);
        }

        return keyName;
    }
    /// <summary>
    /// An empty slot gets the given alpha, and a slot with a skill is forced fully opaque. A slot
    /// with only an item is left unchanged.
    /// </summary>
    public void SetIconAlpha(float alpha)
    {
        if (assignedItem == null && assignedSkill == null)
        {
            Color imageColor = Icon.color;
            imageColor.a = alpha;
            Icon.color = imageColor;
            button.image.color = Color.white;
        }
        if (assignedSkill != null)
        {
            Color imageColor = Icon.color;
            imageColor.a = 1f;
            Icon.color = imageColor;
        }

    }




    // instant update on icon and color
    public void UpdateQuickslotUI()
    {
        text.text = GetFormattedShortcutText();

        // Once a slot is empty it is reset every frame. This also clears the sprite left over from
        // a skill or item that was removed.
        if (assignedSkill == null && assignedItem == null)
        {
            ResetIconAndButton();
            return;
        }

        // The skill branch returns early, so a slot that has both a skill and an item is drawn as
        // the skill.
        if (assignedSkill != null && Icon != null)
        {
            UpdateSkillIcon();
            return;
        }

        // Items without itemData are skipped, so their icon keeps whatever was drawn last.
        if (assignedItem != null && Icon != null && assignedItem.itemData != null)
        {
            UpdateItemIcon();
        }
    }

    private void ResetIconAndButton()
    {
        Icon.sprite = null;
        // Gives the faint, mostly transparent background used for empty slots, the same value used
        // for cooldown.
        button.image.color = new Color(255, 255, 255, 20f / 255f);
        Icon.color = new Color(255, 255, 255, 0);
    }

    private void UpdateSkillIcon()
    {
        // Assumes the skill manager has an instance for every assigned skill. The color checks
        // below dereference that instance without a null check.
        ActiveSkillClass skillInstance = generalCombat.GetSkillInstanceToSkill(assignedSkill);

        Icon.sprite = assignedSkill.Icon;
        Icon.color = new Color(255, 255, 255, 255);
        // The button colors are applied in order and later ones win. White means idle, green means
        // executing, cyan means queued, red means a toggle is on, and the faint cooldown color
        // comes last unless the skill is executing or queued.
        if (!skillInstance.GetIsExecuting() && !skillInstance.GetIsQueued() && !skillInstance.ToggleOn && skillInstance.GetCooldownRemaining() <= 0)
        {
            button.image.color = new Color(255, 255, 255);
        }

        if (skillInstance.GetIsExecuting())
        {
            button.image.color = Color.green;
        }

        if (skillInstance.GetIsQueued())
        {
            button.image.color = Color.cyan;
        }

        if(assignedSkill.IsToggle && skillInstance.ToggleOn)
        {
            button.image.color = Color.red;
        }

        UpdateButtonColorBasedOnCooldown(skillInstance);
        UpdateIconFillAmount(skillInstance);

        // The lock overlay shows unless the skill is both usable and has its requirements met, the
        // same two flags that ExecuteSkillInQueue checks.
        if(!(generalCombat.GetSkillInstanceToSkillID(assignedSkill.SkillID).canUse && generalCombat.GetSkillInstanceToSkillID(assignedSkill.SkillID).requirementsMet))
        {
            isLockedSkill.SetActive(true);
        }
        else
        {
            isLockedSkill.SetActive(false);
        }
    }

    private void UpdateItemIcon()
    {
        Icon.sprite = assignedItem.itemData.Icon;
        Icon.color = new Color(1, 1, 1, 1);
        SetButtonColorForRarity(assignedItem.itemData.itemRarety);

        // Finds the first inventory slot whose item has the same ID and item level as the assigned
        // item. If there is none, only the icon and rarity color are updated.
        var inventorySlot = inventoryHolder.InventorySystem.InventorySlots
            .Find(slot => slot.itemScript.itemData != null && slot.itemScript.itemData.ID == assignedItem.itemData.ID && slot.itemScript.itemItemLevel == assignedItem.itemItemLevel);

        if (inventorySlot != null && inventorySlot.itemScript.itemData.itemType == ItemType.Consumable)
        {
            float remainingCooldown = inventoryDisplay.GetRemainingCooldown(inventorySlot.itemScript.itemData.consumableEffect.cooldownClass.ID);
            // Fill shows how far the cooldown has recovered. For example, a 5 second cooldown with
            // 2 seconds left gives 1 - 2/5 = 0.6, and the clamp keeps the value between 0 and 1.
            Icon.fillAmount = Mathf.Clamp01(1f - (remainingCooldown / assignedItem.itemData.consumableEffect.cooldownClass.cooldown));
        }
    }
    private void UpdateButtonColorBasedOnCooldown(ActiveSkillClass skillInstance)
    {
        if (skillInstance.GetCooldownRemaining() > 0)
        {
            if (!skillInstance.isExecuting && !skillInstance.isQueued)
            {
                button.image.color = new Color(255, 255, 255, 20f / 255f); // Cooldown color
            }
        }
    }

    /// <summary>
    /// Fill grows from 0 to 1 as the cooldown runs out. For example, a cooldown of 10 with 4
    /// seconds left gives 0.6. A cooldown of zero or less skips the division and shows the icon
    /// full.
    /// </summary>
    private void UpdateIconFillAmount(ActiveSkillClass skillInstance)
    {
        float remainingCooldown = skillInstance.GetCooldownRemaining();
        float cooldown = skillInstance.GetCooldown();

        if (cooldown > 0)
        {
            float fillAmount = Mathf.Clamp01(1f - (remainingCooldown / cooldown));

            // Only update fillAmount if it has changed
            if (!Mathf.Approximately(Icon.fillAmount, fillAmount))
            {
                Icon.fillAmount = fillAmount;
            }
        }
        else
        {
            Icon.fillAmount = 1f; // Assume full cooldown if no cooldown data is set
        }
    }

    /// <summary>
    /// Rarities not listed here leave the button color unchanged.
    /// </summary>
    private void SetButtonColorForRarity(ItemRarety rarity)
    {
        switch (rarity)
        {
            case ItemRarety.Legendary:
                button.image.color = new Color(1f, 0.843f, 0f); // Gold for Legendary
                break;
            case ItemRarety.Epic:
                button.image.color = new Color(0.482f, 0.741f, 0.804f); // Butterfly for Epic
                break;
            case ItemRarety.Rare:
                button.image.color = new Color(0.275f, 0.51f, 0.706f); // Steel blue for Rare
                break;
            case ItemRarety.Uncommon:
                button.image.color = new Color(0.627f, 0.125f, 0.941f); // Purple for Uncommon
                break;
            case ItemRarety.Common:
                button.image.color = new Color(0.5f, 0.5f, 0.5f); // Gray for Common
                break;
        }
    }
    /// <summary>
    /// Expects an inventory slot with this itemID to exist. It stores that slot's Item and clears
    /// any skill, so the slot then acts as an item slot.
    /// </summary>
    public void AddItem(int itemId)
    {
        Item pickedUpItemLocal = inventoryHolder.InventorySystem.InventorySlots
     .Find(s => s.itemScript.itemID == itemId)
     .itemScript;
        this.assignedSkill = null;

        assignedItem = pickedUpItemLocal;
        return;

    }
    public void LateUpdate()
    {
        // Only the owning client reads input and runs skills or items from its own hotbar.
        if (!player.IsOwner)
            return;
        UseSkillInQueue();
        CheckForInput();
        UpdateQuickslotUI();
    }
    /// <summary>
    /// Each slot checks the shared queue, and only the slot that holds the queued skill acts on it.
    /// The skill waits until no slotted skill is executing and no text field has focus.
    /// </summary>
    public void UseSkillInQueue()
    {
        if (quickslotManager.skillqueue.Contains(assignedSkill))
        {
            if(!quickslotManager.IsAnySkillExecuting())
            {
                if(inputManager.inputFieldSelected == false)
                {
                ExecuteSkillInQueue();
                }
            }
            
        }
    }
    /// <summary>
    /// Runs the skill at once when nothing is executing. Otherwise it uses the item if one is
    /// assigned. If neither applies and a skill is busy, this skill replaces the whole queue, and
    /// every skill that was queued before has its queued flag cleared first.
    /// </summary>
    public void UseAssignedThing()
    {
        if (assignedSkill != null && !quickslotManager.IsAnySkillExecuting())
        {
            generalCombat.ExecuteFunctionServerRpc(assignedSkill.SkillID);    
        }
        else if (assignedItem != null)
        {
           
            ExecuteItem();
        }
        else
        {
            if(assignedSkill != null)
            {
                if(quickslotManager.IsAnySkillExecuting())
                {
                    foreach(Skill skill in quickslotManager.skillqueue)
                    {
                        generalCombat.SetIsQueued(skill, false);
                    }
                    quickslotManager.skillqueue.Clear();
                    quickslotManager.skillqueue.Add(assignedSkill);
                    generalCombat.SetIsQueued(assignedSkill, true);
                }
            }
        }


    }
    /// <summary>
    /// A combination fires when the primary key is held and the secondary key is pressed this
    /// frame. A single key fires only when no primary key is bound.
    /// </summary>
    public void CheckForInput()
    {
        // Check for key combination
        if (Input.GetKey(primaryHotkey) && Input.GetKeyDown(secondaryHotkey) && primaryHotkey != KeyCode.None && inputManager.inputFieldSelected == false)
        {
            UseAssignedThing();
        }
        // Check if only the secondary hotkey is pressed (no primary)
        else if (primaryHotkey == KeyCode.None && Input.GetKeyDown(secondaryHotkey))
        {
          if(inputManager.inputFieldSelected == false)
                {
                    // A single-key slot does not fire while another key is held, apart from
                    // movement, Space, Tab and the two main mouse buttons. So a slot bound to 1
                    // stays idle while Ctrl+1 is pressed.
                    bool isKeyComboPressed = false;

                    // Check all possible keys
                    foreach (KeyCode key in System.Enum.GetValues(typeof(KeyCode)))
                    {
                        if (Input.GetKey(key))
                        {
                            // Skip the current secondary hotkey and exclude movement keys like WASD, Space, Tab and the left and right mouse buttons
                            if (key != secondaryHotkey &&
                                key != KeyCode.Space &&
                                key != KeyCode.W && key != KeyCode.A && key != KeyCode.S && key != KeyCode.D &&
                                key != KeyCode.Tab && key != KeyCode.Mouse0 && key != KeyCode.Mouse1)
                            {
                                isKeyComboPressed = true;
                                break;
                            }
                        }
                    }
                    // If no additional keys are pressed (besides the excluded ones), perform the usage
                    if (!isKeyComboPressed)
                    {
                        UseAssignedThing();
                    }
                }
        }
    }

    /// <summary>
    /// If the requirements or the usable flag fail, the skill stays in the queue, and
    /// UseSkillInQueue tries it again next frame.
    /// </summary>
    public void ExecuteSkillInQueue()
    {
        if(generalCombat.GetSkillInstanceToSkillID(assignedSkill.SkillID).requirementsMet && generalCombat.GetSkillInstanceToSkillID(assignedSkill.SkillID).canUse)
        {
            quickslotManager.skillqueue.Remove(assignedSkill);
            generalCombat.SetIsQueued(assignedSkill, false);
            generalCombat.ExecuteFunctionServerRpc(assignedSkill.SkillID);
        }

    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        // Stops any coroutines running on this slot component before a new tooltip is shown.
        StopAllCoroutines();
        if (assignedSkill != null)
        {
            toolTip.ShowSkillTooltip(assignedSkill);
        }
        if (assignedItem != null)
        {
        
            toolTip.ShowItemToolTip(assignedItem);
        }
    }
    public void OnPointerExit(PointerEventData eventData)
    {
       
        toolTip.StopToolTipBuilding();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            UseAssignedThing();
        }
    }

    /// <summary>
    /// Scans every KeyCode for a name equal to the saved string. When no string was saved, nothing
    /// matches, so the inspector hotkey stays in place.
    /// </summary>
    public void UpdateKeybinds()
    {
        foreach (KeyCode keyCode in System.Enum.GetValues(typeof(KeyCode)))
        {
            if (keyCode.ToString() == primaryInputString)
            {
                primaryHotkey = keyCode;
            }
        }
        foreach (KeyCode keyCode in System.Enum.GetValues(typeof(KeyCode)))
        {
            if (keyCode.ToString() == secondaryInputString)
            {
                secondaryHotkey = keyCode;
            }
        }
    }
    /// <summary>
    /// Must run after the prefs key names are built in Start. A missing key leaves its input string
    /// unchanged.
    /// </summary>
    public void LoadPlayerPrefsKey()
    {

        if (PlayerPrefs.HasKey(primaryKeyPrefsKey))
        {
            primaryInputString = PlayerPrefs.GetString(primaryKeyPrefsKey);
        }
        if (PlayerPrefs.HasKey(secondaryKeyPrefsKey))
        {
            secondaryInputString = PlayerPrefs.GetString(secondaryKeyPrefsKey);
        }
        UpdateKeybinds();
    }

    private void ExecuteItem()
    {
        if (assignedItem != null)
        {
            // Uses the same ID and item-level match as UpdateItemIcon, so the item used is the one
            // whose cooldown the icon shows.
            var inventorySlot = inventoryHolder.InventorySystem.InventorySlots
           .Find(slot => slot.itemScript.itemData != null && slot.itemScript.itemData.ID == assignedItem.itemData.ID && slot.itemScript.itemItemLevel == assignedItem.itemItemLevel);         
            inventoryDisplay.UseItem(inventorySlot);
        }
    }
    /// <summary>
    /// Searches the manager's skill database in order and returns the first skill with a matching
    /// SkillID, or null if none matches.
    /// </summary>
    public Skill GetSkillByID(int id)
    {
        foreach (SkillSO skillSO in quickslotManager.skillDatabase.skills)
        {

            if (id == skillSO.skill.SkillID)
            {
                return skillSO.skill;
            }
        }
        return null;
    }
    public void AssignSkillBySkill(Skill assignedSkill)
    {
        this.assignedSkill = assignedSkill;
    }
    /// <summary>
    /// An unknown ID sets the skill to null, which leaves the slot empty unless it holds an item.
    /// </summary>
    public void AssignSkillByID(int skillID)
    {
        assignedSkill = GetSkillByID(skillID);
    }
}
