/*
 * Maintains the group health bars under this object, one GroupMemberHealthPrefab per member, keyed
 * by player ID in playerUIInstances. The static group update event and a per-frame check in Update
 * both feed UpdateUI, which forwards the group to the organisation panel and then diffs the bars
 * against the member list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GroupUIManager : MonoBehaviour
{
    private Dictionary<int, GameObject> playerUIInstances = new Dictionary<int, GameObject>();
    public GameObject PlayerUIPrefab;

    public GroupOrgaPanel groupPanel;
    
    private Player currentPlayer;
    
    public void Start()
    {
        currentPlayer = GetComponentInParent<Player>();
        GroupingManager.OnGroupUpdated += UpdateUI;
    }

    public void Update()
    {
        // With no group, every bar is destroyed from the last child down and the dictionary is
        // emptied so a later build starts fresh.
        if (currentPlayer.currentGroup.Value is null)
        {
            
            if (transform.childCount >0)
            {
                for (int i = transform.childCount - 1; i >= 0; i--)
                {
                    
                    Destroy(transform.GetChild(i).gameObject);
                }
                playerUIInstances.Clear(); 
            }
        }

        if (currentPlayer.currentGroup.Value is not null)
        {
            // A group with no bars yet, such as right after joining, triggers a full build.
            if (transform.childCount == 0)
            {
                UpdateUI(currentPlayer.currentGroup.Value);
            }
        }
    }


    public void UpdateUI(Group currentGroup)
    {
        if ( currentPlayer.currentGroup.Value is null)
        {
            return;
        }
        

        // The event is static, so updates for groups this player is not in arrive here too and are
        // ignored.
        if (!currentGroup.memberIDs.Contains(currentPlayer.characterStatsBaseClass.BaseClassID))
        {
            return;
        }
        
        groupPanel.UpdateGroup(currentGroup);
        
        // Remove GameObjects if Player isn't in the Group Anymore
        List<int> toRemove = new List<int>();

        // With bars for 1, 2, 3 and members [2, 3, 4], the bar for 1 is destroyed and one for 4 is
        // created; keys are collected first because the dictionary cannot change while enumerated.
        foreach (KeyValuePair<int, GameObject> entry in playerUIInstances)
        {
            if (!currentGroup.memberIDs.Contains(entry.Key))
            {
                Destroy(entry.Value);
                toRemove.Add(entry.Key);
            }
        }
        
        foreach (int key in toRemove)
        {
            playerUIInstances.Remove(key);
        }
        
        //Instantiate new GameObjects for new Players
        foreach( int playerID in currentGroup.memberIDs)
        {
            if (!playerUIInstances.ContainsKey(playerID))
            {
                GameObject healthBar = Instantiate(PlayerUIPrefab, transform);
                healthBar.GetComponent<GroupMemberHealthPrefab>().SetInformation(playerID,currentGroup);
                // Add the instance to the dictionary
                playerUIInstances.Add(playerID, healthBar);
            }
            
        }
    }


    public void OnDestroy()
    {
        GroupingManager.OnGroupUpdated -= UpdateUI;
    }
    
    
}
