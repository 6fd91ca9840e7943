/*
 * Displays one InventorySlot and routes pointer input for it. Every frame it re-reads the assigned
 * slot to set the icon, the stack count and a rarity colour, and for consumables it drains the
 * icon fill by the remaining cooldown. Right clicks go to the parent InventoryDisplay, and hover
 * enter and exit show or hide a tooltip through the parent ToolTipManagerUIBuilder. Init must
 * assign a slot before UpdateUI is relied on, because UpdateUI reads the assigned slot directly.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.Mathf;

public class InventorySlot_UI : MonoBehaviour, IPointerClickHandler
{
    public Image itemRarety;
    [SerializeField] public Image itemSprite;
    [SerializeField] private Text itemCount;

    [SerializeField] InventorySlot assignedInventorySlot;

    InventoryDisplay inventoryDisplay;

    /// <summary>
    /// Returns null when no slot is assigned; otherwise returns the assigned item's data, which is
    /// itself null for an empty slot.
    /// </summary>
    public InventoryItemData ItemData
    {
        get
        {
            if (assignedInventorySlot == null)
                return null;
            return assignedInventorySlot.itemScript.itemData;
        } 
    }

    public InventorySlot AssignedInventorySlot
    {
        get { return assignedInventorySlot; }
    }

    public ToolTipManagerUIBuilder itemToolTipManager;
    public float hoverTimeThreshold = 0.8f;

    /// <summary>
    /// A value of -1 signals that no slot is assigned.
    /// </summary>
    public int Index { get { return assignedInventorySlot != null ? assignedInventorySlot.Index : -1; } }

    private void Awake()
    {
        // Both parent lookups happen once here; if no parent InventoryDisplay exists, the
        // null-conditional in OnPointerClick skips the right-click call.
        inventoryDisplay = GetComponentInParent<InventoryDisplay>();

        UpdateUISlot();
        itemToolTipManager = GetComponentInParent<ToolTipManagerUIBuilder>();
    }

    public void Update()
    {
        UpdateUISlot();
        UpdateUI();
    }

    public void UpdateUI()
    {
        if (assignedInventorySlot.itemScript.itemData != null && assignedInventorySlot.itemScript.itemData.itemType == ItemType.Consumable)
        {
            // Fill is 1 minus remaining over total cooldown, looked up by cooldown class ID; for
            // example, 3 seconds left of 12 gives 0.75.
            itemSprite.fillAmount = 1f - (inventoryDisplay.GetRemainingCooldown(assignedInventorySlot.itemScript.itemData.consumableEffect.cooldownClass.ID) / assignedInventorySlot.itemScript.itemData.consumableEffect.cooldownClass.cooldown);
        }
        else
            itemSprite.fillAmount = 1f;

        // An itemID of 0 marks an empty slot. UpdateUISlot never blanks the icon, so it is blanked
        // here.
        if (assignedInventorySlot.itemScript.itemID == 0)
        {
            itemSprite.sprite = null;
            itemSprite.color = Color.clear;
            itemCount.text = "";
            itemRarety.color = new Color(1, 1, 1, 0);
        }
    }

    public void ClearSlot()
    {
        assignedInventorySlot?.ClearSlot();

        itemSprite.sprite = null;
        itemSprite.color = Color.clear;
        itemCount.text = "";
        itemRarety.color = new Color(1, 1, 1, 0);
    }

    public void Init(InventorySlot slot)
    {
        // ClearSlot also empties the item of any slot assigned before, and it does so before the
        // new slot replaces it.
        ClearSlot();
        assignedInventorySlot = slot;
        assignedInventorySlot.Index = Index;
        UpdateUISlot(slot);
    }

    public void UpdateUISlot(InventorySlot slot)
    {
        if (slot.itemScript == null)
        {
            return;
        }

        if (slot.itemScript.itemData != null)
        {
            itemSprite.sprite = slot.itemScript.itemData.Icon;
            itemSprite.color = Color.white;
            // Rarity is read through ItemData, which comes from assignedInventorySlot rather than
            // from the slot argument. Any rarity not listed leaves the colour unchanged.
            if(ItemData.itemRarety == ItemRarety.Legendary)
                itemRarety.color = new Color(1f, 0.843f, 0f);
            else if(ItemData.itemRarety == ItemRarety.Epic)
                itemRarety.color = new Color(0.482f, 0.741f, 0.804f);
            else if (ItemData.itemRarety == ItemRarety.Rare)
                itemRarety.color = new Color(0.275f, 0.51f, 0.706f);
            else if (ItemData.itemRarety == ItemRarety.Uncommon)
                itemRarety.color = new Color(0.627f, 0.125f, 0.941f);
            else if (ItemData.itemRarety == ItemRarety.Common)
                itemRarety.color = new Color(0.5f, 0.5f, 0.5f);

            // A single item shows no number.
            if (slot.itemScript.stackSize > 1)
                itemCount.text = slot.itemScript.stackSize.ToString();
            else
                itemCount.text = "";
        }
    }

    public void UpdateUISlot()
    {
        if (assignedInventorySlot != null)
            UpdateUISlot(assignedInventorySlot);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Only the right button is handled here; left-button drags are handled by MouseItemData.
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            inventoryDisplay?.SlotRightClicked(this);
        }
    }

    
    /// <summary>
    /// Passes this slot to SlotHovered, which shows the tooltip for the slot's current Item.
    /// </summary>
    public void OnPointerEnter()
    {
        SlotHovered(this);
    }

    public void SlotHovered(InventorySlot_UI hoveredUISlot)
    {
        if (hoveredUISlot != null)
        {
            itemToolTipManager.ShowItemToolTip(hoveredUISlot.assignedInventorySlot.itemScript);
        }
    }

    public void OnPointerExit()
    {
        itemToolTipManager.HideTooltip();
    }
}
