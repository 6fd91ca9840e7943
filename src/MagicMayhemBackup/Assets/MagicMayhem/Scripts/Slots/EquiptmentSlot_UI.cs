/*
 * Draws one equipment slot and turns pointer input on it into equipment actions. Awake finds the
 * EquipmentManager and the tooltip builder on parent objects. EquipmentManager calls
 * UpdateSlotServer, which only records the item, while UpdateSlot also redraws the icon, the empty
 * text and the rarity-tinted button. A right click sends slotIndex to UnequipServerRpc, so
 * slotIndex must equal the slot's EquipmentSlot int value. Hovering shows the assigned item's
 * tooltip, and leaving stops it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EquiptmentSlot_UI : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public int slotIndex;
    public Image iconImage;
    public Text emptySlotText;
    private EquipmentManager equipmentManager;
    private ToolTipManagerUIBuilder itemToolTipManager;

    /// <summary>
    /// The item shown here; null means empty, and tooltips only open for a non-null item.
    /// </summary>
    private Item assignedItem;

    public Button button;
    public Sprite noItemInSlot;
    public Sprite ItemInSlot;
    void Awake()
    {
        equipmentManager = GetComponentInParent<EquipmentManager>();
        itemToolTipManager = GetComponentInParent<ToolTipManagerUIBuilder>();
    }

    public Button GetButton()
    {
        return button;
    }
    public Image GetIconImage()
    {
        return iconImage;
    }

    public Text GetEmptySlotText()
    {
        return emptySlotText;
    }


    public void UpdateSlotServer(Item item)
    {
        assignedItem = item;
    }

    /// <summary>
    /// With an item, the first matching rarity sets the tint and returns, and a rarity not listed
    /// keeps the previous tint. Null resets the slot to the empty sprite and white.
    /// </summary>
    public void UpdateSlot(Item item)
    {
        assignedItem = item;
        // Update slot UI
        if (assignedItem != null)
        {


            // Any assigned item must have non-null itemData here.
            iconImage.sprite = assignedItem.itemData.Icon;
            iconImage.enabled = true;
            emptySlotText.enabled = false;
            SetIconTransparency(1f);
            button.image.sprite = ItemInSlot;
            if (assignedItem.itemData.itemRarety == ItemRarety.Legendary)
            {
                button.image.color = new Color(1.0f, 0.843f, 0.0f);
                return;
            }
            if (assignedItem.itemData.itemRarety == ItemRarety.Epic)
            {
                button.image.color = new Color(0.482f, 0.741f, 0.804f); // RGB values for turquoise
                return;
            }
            if (assignedItem.itemData.itemRarety == ItemRarety.Rare)
            {
                button.image.color = new Color(0.275f, 0.51f, 0.706f);
                return;
            }
            
            if (assignedItem.itemData.itemRarety == ItemRarety.Uncommon)
            {
                button.image.color = new Color(0.627f, 0.125f, 0.941f);
                return;
            }
            if (assignedItem.itemData.itemRarety == ItemRarety.Common)
            {
                button.image.color = new Color(0.5f, 0.5f, 0.5f);
                return;
            }
        }
        else
        {
            iconImage.sprite = null;
            iconImage.enabled = false;
            emptySlotText.enabled = true;
            SetIconTransparency(0);
            button.image.sprite = noItemInSlot;
            button.image.color = new Color(1f, 1f, 1f, 1f);
        }

    }



    /// <summary>
    /// Color is a struct, so a copy is changed and assigned back; setting iconImage.color.a
    /// directly would not compile.
    /// </summary>
    public void SetIconTransparency(float alpha)
    {

        Color color =iconImage.color;
        color.a = alpha;
        iconImage.color = color;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            equipmentManager.UnequipServerRpc(slotIndex);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (itemToolTipManager != null && assignedItem != null)
        {
            itemToolTipManager.ShowItemToolTip(assignedItem);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Also stops the tooltip when the slot's object is inactive, even with nothing assigned.
        if (itemToolTipManager != null && (assignedItem != null || gameObject.activeSelf == false))
        {
            
            
            itemToolTipManager.StopToolTipBuilding();
        }
    }


}
