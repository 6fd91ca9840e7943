using UnityEngine;

public class BuyOption : MonoBehaviour //The empty object which you have to create to then make the shop work on the ui
{
    public TraderBuy selectedTarget;
    TargetSelection targetSelection;

    private void OnEnable()
    {

        // Needs a TargetSelection on a parent, or the next line throws. The option list is rebuilt
        // every time this panel is enabled.
        targetSelection = GetComponentInParent<TargetSelection>();
        if (targetSelection.GetSelectedObject() != null)
        {
            selectedTarget = targetSelection.GetSelectedObject().GetComponent<TraderBuy>();

            // A selected object without a TraderBuy, or a trader with no buyOptions, leaves the
            // panel empty.
            if(selectedTarget != null && selectedTarget.buyOptions != null)
            {
                foreach (TraderBuy.BuyOptionData buyOption in selectedTarget.buyOptions)
                {
                    GameObject instantiatedObject = Instantiate(selectedTarget.prefabTemplate, transform); //Creates Prefab that was created by the trader
                    ItemPrefabBuy prefabScript = instantiatedObject.GetComponent<ItemPrefabBuy>();

                    if (prefabScript != null)
                    {
                        //Sets texts on ui
                        prefabScript.SetItemInfo(ConvertBuyOptionIntoItem(buyOption), buyOption.goldPrice, buyOption.silverPrice, buyOption.copperPrice, buyOption);
                    }
                }
            }
        }
        
    }
    public Item ConvertBuyOptionIntoItem(TraderBuy.BuyOptionData buyOptionData)
    {
        return new Item(buyOptionData.item, buyOptionData.itemLevel, buyOptionData.stackSize);
    }

    /// <summary>
    /// Without this cleanup, each re-enable would add a second copy of every option.
    /// </summary>
    private void OnDisable() //Deletes all Options
    {
        // Destroy is deferred to the end of the frame, so no child is skipped while iterating.
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }
}
