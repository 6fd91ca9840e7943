/*
 * Fills the trade list whenever the panel is enabled, reading the trade options of whatever object
 * is currently selected, and clears the list when it is disabled. Each time the panel opens it
 * therefore gets a fresh set of rows.
 */
using UnityEngine;

public class TradeOption : MonoBehaviour
{
    public TraderTrade selectedTarget;
    TargetSelection targetSelection;

    private void OnEnable()
    {
        // Looked up again on every enable; a missing TargetSelection in the parents would throw on
        // the next line.
        targetSelection = GetComponentInParent<TargetSelection>();

        if (targetSelection.GetSelectedObject() != null)
        {
            // Any value set on selectedTarget from outside is replaced here by the trader on the
            // current selection, or null.
            selectedTarget = targetSelection.GetSelectedObject().GetComponent<TraderTrade>();
            if (selectedTarget != null)
            {
                if (selectedTarget.tradeOptions != null)
                {
                    foreach (var tradeOption in selectedTarget.tradeOptions)
                    {
                        // Each option gets its own row built from the trader's prefab, and the row
                        // shows both the reward and the required item.
                        GameObject instantiatedOption = Instantiate(selectedTarget.prefabTemplate, transform);
                        ItemPrefabTrade itemprefab = instantiatedOption.GetComponent<ItemPrefabTrade>();
                        if (itemprefab != null)
                        {
                            itemprefab.SetItemInfo(tradeOption.tradeItem,tradeOption.itemToTrade);
                        }
                    }
                }
            }
        }
    }

    private void OnDisable()
    {
        // Every child is destroyed, so rows built in OnEnable don't pile up across reopenings.
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }
}
