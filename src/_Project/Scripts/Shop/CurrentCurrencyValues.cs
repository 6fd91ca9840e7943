using UnityEngine;
using UnityEngine.UI;

public class CurrentCurrencyValues : MonoBehaviour //Shows the player's current Gold Silver and Copper
{
    public Text goldValue;
    public Text silverValue;
    public Text copperValue;

    
    Player player;

    /// <summary>
    /// Needs a Player on a parent. Update relies on it every frame.
    /// </summary>
    void Start()
    {
        player = GetComponentInParent<Player>();
    }

    // Update is called once per frame
    void Update()
    {
        goldValue.text = player.GetGold().ToString() + "";
        silverValue.text = player.GetSilver().ToString() + "";
        copperValue.text = player.GetCopper().ToString() + "";
    }
}
