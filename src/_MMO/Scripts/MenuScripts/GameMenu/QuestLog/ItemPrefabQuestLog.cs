/*
 * One reward row in the quest log. SetItemReward fills the name, stack count and icon from a
 * QuestReward and keeps the item for hover tooltips. The tooltips are shown through the scene's
 * ToolTipManagerUIBuilder and hidden 0.1 s after the pointer leaves.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemPrefabQuestLog : MonoBehaviour
{
    public Text itemName;       
    public Text itemAmount;    
    public Image itemIcon;      
    private Item item;      
    private ToolTipManagerUIBuilder itemToolTipManager; 

    public void SetItemReward(QuestReward reward)
    {
        itemName.text = reward.item.itemData.DisplayName;

        // A count is shown only for stacks above one, so a single item shows an empty amount.
        if (reward.item.stackSize > 1)
        {
            itemAmount.text = reward.item.stackSize.ToString();
        }
        else
        {
            itemAmount.text = "";
        }

        itemIcon.sprite = reward.item.itemData.Icon;

        item = reward.item;

        itemToolTipManager = FindObjectOfType<ToolTipManagerUIBuilder>();
    }

    public void OnPointerEnter()
    {
        StopAllCoroutines();
        if (item != null)
        {
            itemToolTipManager.ShowItemToolTip(item);
        }
    }
    public void OnPointerExit()
    {
        // Hiding is delayed 0.1 s through Invoke rather than done at once.
        Invoke("HideTooltips", 0.1f);
    }
    private void HideTooltips()
    {
        itemToolTipManager.HideTooltip();
    }
}
