/*
 * One sellable row in the trader's sell list. Trader fills it from an inventory slot through
 * SetItemInfo, which works out the total price of the whole stack. A right click sells that stack:
 * a slot with the same item ID and the same stack size is found, the coins are credited, and the
 * server is asked to remove the items. The row destroys itself when the matched slot then reads
 * empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemPrefabTraderScript : MonoBehaviour, IPointerClickHandler
{
    public Item ItemData;
    public Image itemIcon;
    public Text itemName;
    public Text itemGold;
    public Text itemSilver;
    public Text itemCopper;
    /// <summary>
    /// Stack size taken from the item in SetItemInfo; SellItem does nothing while it is 0.
    /// </summary>
    public int itemAmount = 0;
    public Text ItemAmount;
    private int totalGoldAmount;
    public int totalSilverAmount;
    public int totalCopperAmount;
    Player player;
    private ToolTipManagerUIBuilder itemTooltipManager;

    void Start()
    {
        player = GetComponentInParent<Player>();
        itemTooltipManager = GetComponentInParent<ToolTipManagerUIBuilder>();
    }

    public void SetItemInfo(Item item)
    {
        itemIcon.sprite = item.itemData.Icon;
        itemName.text = item.itemData.DisplayName;
        itemAmount = item.stackSize;
        // Each denomination is multiplied separately and never carried over: 3 silver each times 5
        // gives 15 silver, and 150 copper stays 150 copper.
        itemGold.text = (item.itemData.currencyValues.gold * itemAmount).ToString();
        itemSilver.text = (item.itemData.currencyValues.silver * itemAmount).ToString();
        itemCopper.text = (item.itemData.currencyValues.copper * itemAmount).ToString();
        ItemData = item;
        totalGoldAmount = item.itemData.currencyValues.gold * itemAmount;
        totalSilverAmount = item.itemData.currencyValues.silver * itemAmount;
        totalCopperAmount = item.itemData.currencyValues.copper * itemAmount;
        if (itemAmount > 1)
        {
            ItemAmount.text = itemAmount.ToString();
        }
        else
        {
            ItemAmount.text = "";
        }
    }

    public void SellItem()
    {
        if (ItemData != null && itemAmount > 0)
        {
            GameObject playerObject = player.gameObject;
            if (playerObject != null)
            {
                InventoryHolder inventoryHolder = playerObject.GetComponent<InventoryHolder>();
                if (inventoryHolder != null)
                {
                    InventorySystem playerInventory = inventoryHolder.InventorySystem;
                    if (playerInventory != null)
                    {
                        // The slot must match both the item ID and the exact stack size shown, so
                        // a stack that has changed since SetItemInfo won't match and nothing is
                        // sold.
                        InventorySlot matchingSlot = playerInventory.InventorySlots.Find(slot => slot.itemScript.itemID == ItemData.itemID && slot.itemScript.stackSize == itemAmount);
                        if (matchingSlot != null)
                        {
                            // Coins are credited here on this side; only the removal goes to the
                            // server.
                            player.AddGold(totalGoldAmount);
                            player.AddSilver(totalSilverAmount);
                            player.AddCopper(totalCopperAmount);
                            inventoryHolder.RemoveFromInventoryServerRpc(ItemData.itemID, ItemData.itemItemLevel, itemAmount);
                            // Checked right after the removal request, so the row is destroyed
                            // only if the slot already reads zero at this point.
                            if(matchingSlot.itemScript.stackSize == 0)
                            {
                                Destroy(gameObject);
                            }
                        }
                    }
                }
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            SellItem();
        }
    }

    /// <summary>
    /// These take no event data and are not the pointer interface methods, so they run only when
    /// something calls them.
    /// </summary>
    public void OnPointerEnter()
    {
        itemTooltipManager.ShowItemToolTip(ItemData);
    }
    public void OnPointerExit()
    {
        itemTooltipManager.HideTooltip();
    }
}
