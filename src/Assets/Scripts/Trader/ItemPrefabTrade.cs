/*
 * One barter row: the player gives a stack of one item to get another. SetItemInfo fills both
 * sides and colours each rarity frame by tier. Every frame, Update counts how many of the required
 * item the player holds and shows the indicator. A right click runs BuyItem, which checks the
 * count again, finds a slot with the required item, and asks the server to remove the payment and
 * add the reward. Start must find the player's inventory, or the count stays 0 and the trade never
 * runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemPrefabTrade : MonoBehaviour, IPointerClickHandler
{
    public Item ItemData;
    /// <summary>
    /// The item and amount the player must give up; its stack size is the required count.
    /// </summary>
    public Item itemToTrade;
    public Image icon;
    public Text ItemName;
    public Text itemAmount;
    /// <summary>
    /// Frame tinted by the rarity of the reward item; itemToTradeRarety is the same for the
    /// required item.
    /// </summary>
    public Image itemTradeRarety;
    public Image itemToTradeRarety;
    public Text itemToTradeAmount;
    public Image itemToTradeIcon;
    Player player;
    InventorySystem playerInventory;
    ToolTipManagerUIBuilder itemTooltipManager;

    public InventoryHolder inventoryHolder;
    public GameObject canBuy;

    void Start()
    {
        player = GetComponentInParent<Player>();
        GameObject playerObject = player.gameObject;
        if (playerObject != null)
        {
            inventoryHolder = playerObject.GetComponent<InventoryHolder>();
            if (inventoryHolder != null)
            {
                playerInventory = inventoryHolder.InventorySystem;
            }
        }
        itemTooltipManager = GetComponentInParent<ToolTipManagerUIBuilder>();
    }

    public void SetItemInfo(Item item , Item itemToTrade)
    {
        ItemName.text = item.itemData.DisplayName;
        icon.sprite = item.itemData.Icon;
        if (item.stackSize > 1)
        {
            itemAmount.text = item.stackSize.ToString();
        }
        else
        {
            itemAmount.text = "";
        }

        // Each rarity tier sets its own colour; a rarity outside these five leaves the frame's
        // colour as it was.
        if (item.itemData.itemRarety == ItemRarety.Legendary)
        {
            itemTradeRarety.color = new Color(1f, 0.843f, 0); // Gold color for legendary
        }
        else if (item.itemData.itemRarety == ItemRarety.Epic)
        {
            itemTradeRarety.color = new Color(0.482f, 0.741f, 0.804f);
        }
        else if (item.itemData.itemRarety == ItemRarety.Rare)
        {
            itemTradeRarety.color = new Color(0.275f, 0.51f, 0.706f);
        }
        else if (item.itemData.itemRarety == ItemRarety.Uncommon)
        {
            itemTradeRarety.color = new Color(0.627f, 0.125f, 0.941f);
        }
        else if (item.itemData.itemRarety == ItemRarety.Common)
        {
            itemTradeRarety.color = new Color(.5f, .5f, .5f);
        }
        ItemData = item;
        this.itemToTrade = itemToTrade;

        if (itemToTrade.itemData.itemRarety == ItemRarety.Legendary)
        {
            itemToTradeRarety.color = new Color(1f, 0.843f, 0); // Gold color for legendary
        }
        else if (itemToTrade.itemData.itemRarety == ItemRarety.Epic)
        {
            itemToTradeRarety.color = new Color(0.482f, 0.741f, 0.804f);
        }
        else if (itemToTrade.itemData.itemRarety == ItemRarety.Rare)
        {
            itemToTradeRarety.color = new Color(0.275f, 0.51f, 0.706f);
        }
        else if (itemToTrade.itemData.itemRarety == ItemRarety.Uncommon)
        {
            itemToTradeRarety.color = new Color(0.627f, 0.125f, 0.941f);
        }
        else if (itemToTrade.itemData.itemRarety == ItemRarety.Common)
        {
            itemToTradeRarety.color = new Color(.5f, .5f, .5f);
        }
        itemToTradeIcon.sprite = this.itemToTrade.itemData.Icon;
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            BuyItem();
        }
    }
    private void Update()
    {
        // The counter reads held/required, for example " 2/5".
        itemToTradeAmount.text = string.Format(" {0}/{1}",GetItemCountInInventory(),itemToTrade.stackSize);
        // canBuy is switched on while the player holds fewer than the required count and off once
        // they hold enough.
        if (GetItemCountInInventory() < itemToTrade.stackSize)
        {
            canBuy.SetActive(true);
        }
        else
        {
            canBuy.SetActive(false);
        }
    }

    public void BuyItem()
    {
        if (playerInventory != null && player != null)
        {
            if (GetItemCountInInventory() >= itemToTrade.stackSize)
            {
                // Only one slot is used to find the ID and item level for the removal request, yet
                // the amount sent is the full required count, not that slot's stack size.
                InventorySlot slot = FindTradeItemSlot();
                if (slot != null)
                {
                    inventoryHolder.RemoveFromInventoryServerRpc(slot.itemScript.itemID, slot.itemScript.itemItemLevel, itemToTrade.stackSize);
                    // Both calls go out one after the other, with no check between them that the
                    // removal worked.
                    inventoryHolder.AddToInventoryServerRpc(ItemData.itemID, ItemData.itemItemLevel, ItemData.stackSize);
                }
            }
        }
    }
    public void OnPointerEnter()
    {
        itemTooltipManager.ShowItemToolTip(ItemData);
    }
    public void OnPointerExit()
    {
        itemTooltipManager.HideTooltip();
    }
    public int GetItemCountInInventory()
    {
        if (playerInventory != null && itemToTrade != null)
        {
            // Count the total number of itemToTrade in the inventory
            return playerInventory.CountItem(itemToTrade);
        }
        // With no inventory or no required item, the count is 0, so the trade check always fails.
        return 0;
    }
    private InventorySlot FindTradeItemSlot()
    {
        foreach (InventorySlot itemSlot in playerInventory.InventorySlots)
        {
            // Item data is compared as references, and the item level must also match; the first
            // slot with at least one item wins.
            if(itemSlot.itemScript.itemData == itemToTrade.itemData)
            {
                if(itemSlot.itemScript.itemItemLevel == itemToTrade.itemItemLevel)
                {
                    if(itemSlot.itemScript.stackSize >= 1)
                    {
                        return itemSlot;
                    }
                }
            }
        }        
        return null;
    }

    /// <summary>
    /// Tooltip handlers for the required item's icon, as opposed to the reward's tooltip in
    /// OnPointerEnter.
    /// </summary>
    public void OnPointerEnterItem()
    {
        itemTooltipManager.ShowItemToolTip(itemToTrade);
    }

    public void OnPointerExitItem()
    {
        itemTooltipManager.HideTooltip();
    }
}
