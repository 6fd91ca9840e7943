/*
 * Trader window controller: it opens on the sell tab, swaps between the sell and buy menus so that
 * only one is shown, and hides itself when Escape is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class SellBuyScript : MonoBehaviour
{
    public GameObject SellMenu;
    public GameObject BuyMenu;
    public Button SellButton;
    public Button BuyButton;
    public GameObject Trader;
    void Start()
    {
        SellMenu.SetActive(true);
        BuyMenu.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape hides only this object, while Close hides the separate Trader object.
            gameObject.SetActive(false);
        }
    }

    public void OnSellButtonClicked()
    {
        SellMenu.SetActive(true);
        BuyMenu.SetActive(false);
    }

    public void OnBuyButtonClicked()
    {
        BuyMenu.SetActive(true);
        SellMenu.SetActive(false);
    }
    public void Close()
    {
        Trader.SetActive(false);
    }
}
