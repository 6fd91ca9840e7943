/*
 * One purchasable row in the trader's buy list. SetItemInfo fills the labels and stores the item
 * and its buy option. A right click runs BuyItem, which reads the price back from the labels,
 * turns price and purse into copper, and charges the player. It then asks the server to add the
 * item. Start must have found the player's inventory first, or buying does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemPrefabBuy : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Kept so that ItemData can be rebuilt as a fresh Item after each purchase.
    /// </summary>
    public TraderBuy.BuyOptionData buyOptionData;
    public Item ItemData;
    public int itemLevel;
    public Image icon;
    public Text ItemName;
    public Text itemGold;
    public Text itemSilver;
    public Text itemCopper;
    public Text itemAmount;
     Player player;
    InventorySystem playerInventory;
    private ToolTipManagerUIBuilder itemToolTipManager;

    private Coroutine tooltipCoroutine;
    public InventoryHolder inventoryHolder;

    void Start()
    {
        player = GetComponentInParent<Player>();
       // The player is found through the parent chain, so this row has to sit under the player's
       // object.
       GameObject playerObject = player.gameObject;
        if (playerObject != null)
        {
            inventoryHolder = playerObject.GetComponent<InventoryHolder>();
            if (inventoryHolder != null)
            {
                playerInventory = inventoryHolder.InventorySystem;
            }
        }
        itemToolTipManager = GetComponentInParent<ToolTipManagerUIBuilder>();
    }

    public Item ConvertBuyOptionIntoItem(TraderBuy.BuyOptionData buyOptionData)
    {
        return new Item(buyOptionData.item, buyOptionData.itemLevel, buyOptionData.stackSize);
    }
    public void SetItemInfo(Item itemdata, int goldprice, int silverprice, int copperprice, TraderBuy.BuyOptionData buyOption)
    {
        ItemName.text = itemdata.itemData.DisplayName;
        icon.sprite = itemdata.itemData.Icon;
        // A stack size of 1 leaves the amount label empty.
        if (itemdata.stackSize > 1)
        {
            itemAmount.text = itemdata.stackSize.ToString();
        }
        else
        {
            itemAmount.text = "";
        }
        itemGold.text = goldprice.ToString();
        itemSilver.text = silverprice.ToString();
        itemCopper.text = copperprice.ToString();
        ItemData = itemdata;
        buyOptionData = buyOption;
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            BuyItem();
        }
    }
    public void BuyItem()
    {
        if (playerInventory != null && player != null)
        {
            InventorySlot newSlot;

            // A free slot is required even when the item could stack onto one the player already
            // has.
            if (playerInventory.HasFreeSlot(out newSlot))
            {
                // Prices are parsed from the label text, so SetItemInfo must have run and the
                // labels must hold whole numbers.
                int goldpriceItem = int.Parse(itemGold.text);
                int silverpriceItem = int.Parse(itemSilver.text);
                int copperpriceItem = int.Parse(itemCopper.text);
                // Every amount is turned into copper, with 100 copper to a silver and 100 silver
                // to a gold: 1 gold 2 silver 3 copper is 10203.
                int totalpriceitem = goldpriceItem * 10000 + silverpriceItem * 100 + copperpriceItem;

                int playerMoney = player.GetGold() * 10000 + player.GetSilver() * 100 + player.GetCopper();

                if (playerMoney >= totalpriceitem)
                {
                    // The change is split back out: 20050 − 10203 = 9847 gives 0 gold, 98 silver
                    // and 47 copper.
                    int remainder = (playerMoney - totalpriceitem);
                    player.SetGold(remainder / 10000);
                    player.SetSilver((remainder % 10000) /100);
                    player.SetCopper((remainder % 100));
                    int amount;
                    if(itemAmount.text != "")
                    {
                        amount = int.Parse(itemAmount.text);
                    }

                    Item item = ItemData;

                    inventoryHolder.AddToInventoryServerRpc(item.itemID,item.itemItemLevel, item.stackSize);
                    // A new Item is built from the buy option, so the next purchase doesn't reuse
                    // the Item object that was just sent.
                    ItemData = ConvertBuyOptionIntoItem(buyOptionData);
                }
            }                
        }
        

    }
    public void OnPointerEnter(PointerEventData eventData)
    {

        itemToolTipManager.ShowItemToolTip(ItemData);
        

    }
    public void OnPointerExit(PointerEventData eventData)
    {
        itemToolTipManager.HideTooltip();
    }
}
