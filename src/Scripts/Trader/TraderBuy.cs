/*
 * A merchant that sells items. Interact points TraderPanel at the player's sell/buy window and
 * toggles it. SetSelectedTrader keeps at most one spawned BuyOption under that panel, destroying
 * the previous one first. BuyOptionData holds one catalogue entry with its price split into gold,
 * silver and copper.
 */
using System.Collections.Generic;
using UnityEngine;

public class TraderBuy : MonoBehaviour
{
    public GameObject prefabTemplate;
    public List<BuyOptionData> buyOptions;
    public GameObject TraderPanel;
    BuyOption buyOption;

    private void ToggleTraderPanel()
    {
        if (TraderPanel.activeSelf)
        {
            CloseTraderPanel();
        }
        else
        {
            OpenTraderPanel();
        }
    }

    private void OpenTraderPanel()
    {
        TraderPanel.SetActive(true);
    }

    private void CloseTraderPanel()
    {
        TraderPanel.SetActive(false);
    }
    public void Interact(Player player)
    {
        // Passing true finds the window even while it is hidden; SetSelectedTrader needs this to
        // have set TraderPanel.
        TraderPanel = player.GetComponentInChildren<SellBuyScript>(true).gameObject;
        ToggleTraderPanel();
    }

    public void SetSelectedTrader()
    {
        if (buyOption != null)
        {
            Destroy(buyOption.gameObject);
        }
        BuyOption newTradeOption = Instantiate(prefabTemplate, TraderPanel.transform).GetComponent<BuyOption>();
        newTradeOption.selectedTarget = this;
        buyOption = newTradeOption;
    }
    [System.Serializable]
    public class BuyOptionData
    {
        public Item itemData;
        public InventoryItemData item;
        public int stackSize;
        public int itemLevel;
        public int goldPrice;
        public int silverPrice;
        public int copperPrice;
    }
}
