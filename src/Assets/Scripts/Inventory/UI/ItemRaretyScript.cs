using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds no logic. Slot rarity colours are applied in InventorySlot_UI.
/// </summary>
public class ItemRaretyScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
