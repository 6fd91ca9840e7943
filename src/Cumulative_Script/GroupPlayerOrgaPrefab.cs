/*
 * One row of the group organisation list, with buttons that ask the server to make the row's
 * player group lead, group assist or target assist. Each button sends the local player's current
 * group together with the row player's BaseClassID. Buttons are visible only to the group leader,
 * and on the leader's own row only the target assist button remains. SetPlayer and then
 * Inititialize must run before the buttons are used, since they set the player, the
 * GroupingManager and the owning GroupOrgaPanel.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public class GroupPlayerOrgaPrefab : MonoBehaviour
{
    public Player assignedPlayer;

    public Text PlayerName;
    
    public Image ClassIcon;
    
    public Button MakeTargetAssistButton;
    
    public Button MakeGroupLeadButton;
    public Button MakeGroupAssistButton;
    
    public GroupOrgaPanel groupOrgaPanel;
    
    public GroupingManager groupingManager;
    

    public void MakeGroupLead()
    {
        groupingManager.SetPlayerAsGroupLeadServerRpc(groupOrgaPanel.player.currentGroup.Value, assignedPlayer.characterStatsBaseClass.BaseClassID);
    }

    public void MakeGroupAssist()
    {
        groupingManager.SetPlayerAsGroupAssistServerRpc(groupOrgaPanel.player.currentGroup.Value, assignedPlayer.characterStatsBaseClass.BaseClassID);
    }

    public void MakeTargetAssist()
    {
        groupingManager.SetPlayerAsTargetAssistServerRpc(groupOrgaPanel.player.currentGroup.Value, assignedPlayer.characterStatsBaseClass.BaseClassID);
    }

    public void Update()
    {
        // Unity's null comparison also holds once the assigned Player object has been destroyed,
        // so rows of departed players remove themselves.
        if (assignedPlayer == null)
        {  
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Called by GroupOrgaPanel after a group update; applies the same visibility rules as
    /// Inititialize.
    /// </summary>
    public void UpdateUi()
    {
        if (isGroupLead())
        {
            MakeTargetAssistButton.gameObject.SetActive(true);
            MakeGroupLeadButton.gameObject.SetActive(true);
            MakeGroupAssistButton.gameObject.SetActive(true);
            
            // The leader cannot make themself lead or assist, but can still set themself as target
            // assist.
            if (assignedPlayer.characterStatsBaseClass.BaseClassID == GetComponentInParent<Player>().characterStatsBaseClass.BaseClassID)
            {
                MakeGroupLeadButton.gameObject.SetActive(false);
                MakeGroupAssistButton.gameObject.SetActive(false);
            }
        }
        else
        {
            MakeTargetAssistButton.gameObject.SetActive(false);
            MakeGroupLeadButton.gameObject.SetActive(false);
            MakeGroupAssistButton.gameObject.SetActive(false);
        }
    }

   

    public void SetPlayer(Player player)
    {
        assignedPlayer = player;
        PlayerName.text = assignedPlayer.characterStatsBaseClass.characterName;
    }

    public void Inititialize()
    {
        // The first GroupingManager found in the scene receives the server RPCs.
        groupingManager = FindObjectOfType<GroupingManager>();
        groupOrgaPanel = GetComponentInParent<GroupOrgaPanel>();
        
        if (isGroupLead())
        {
            MakeTargetAssistButton.gameObject.SetActive(true);
            MakeGroupLeadButton.gameObject.SetActive(true);
            MakeGroupAssistButton.gameObject.SetActive(true);
            
            if (assignedPlayer.characterStatsBaseClass.BaseClassID == GetComponentInParent<Player>().characterStatsBaseClass.BaseClassID)
            {
                MakeGroupLeadButton.gameObject.SetActive(false);
                MakeGroupAssistButton.gameObject.SetActive(false);
            }
        }
        else
        {
            MakeTargetAssistButton.gameObject.SetActive(false);
            MakeGroupLeadButton.gameObject.SetActive(false);
            MakeGroupAssistButton.gameObject.SetActive(false);
        }
        
       
    }

    /// <summary>
    /// Compares the Player this row sits under with the leader of the panel player's current group;
    /// needs groupOrgaPanel from Inititialize and a non-null current group.
    /// </summary>
    public bool isGroupLead()
    {
        if (GetComponentInParent<Player>().characterStatsBaseClass.BaseClassID ==
            groupOrgaPanel.player.currentGroup.Value.groupLeaderID)
        {
            return true;
        }

        return false;
    }
}
