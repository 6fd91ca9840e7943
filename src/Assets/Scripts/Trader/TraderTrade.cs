/*
 * A trader that offers item swaps. Interact points TraderPanel at the player's TradeOption object
 * and toggles it; the panel then reads tradeOptions from this trader when it is enabled.
 * SetSelectedTrader keeps at most one spawned TradeOption instance, destroying the previous one
 * first.
 */
using System.Collections.Generic;
using UnityEngine;

public class TraderTrade : MonoBehaviour
{
    public GameObject prefabTemplate;
    public List<TradeOptionData> tradeOptions;
    /// <summary>
    /// Set by Interact, so SetSelectedTrader and the toggle methods need Interact to have run first
    /// unless it is assigned in the inspector.
    /// </summary>
    public GameObject TraderPanel;
    TradeOption tradeOption;
    public void ToggleTraderPanel()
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
        // Passing true searches inactive children as well, so the hidden panel can still be found;
        // if it is missing, this throws.
        TraderPanel = player.GetComponentInChildren<TradeOption>(true).gameObject;
        ToggleTraderPanel();
    }
    public void SetSelectedTrader()
    {
        if(tradeOption != null)
        {
            Destroy(tradeOption.gameObject);
        }
        TradeOption newTradeOption = Instantiate(prefabTemplate, TraderPanel.transform).GetComponent<TradeOption>();
        newTradeOption.selectedTarget = this;
        tradeOption = newTradeOption;
    }

    [System.Serializable]
    public class TradeOptionData
    {
        public Item tradeItem;
        public Item itemToTrade;
    }
}
