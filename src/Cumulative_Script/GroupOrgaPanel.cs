/*
 * Keeps the group organisation list, one GroupPlayerOrgaPrefab row per member of the owning
 * player's current group. Rows are created only in OnEnable from the member IDs. UpdateGroup only
 * removes rows for players who left and refreshes the rest, and OnDisable destroys every row so
 * the next enable rebuilds from scratch. The owning Player, taken from the parents in Awake, is
 * also where rows read the current group.
 */
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class GroupOrgaPanel : MonoBehaviour
{
    public List<GameObject> groupPlayers = new List<GameObject>();
    public GameObject orgaPlayerPanel;

    public Player player;

    public void Awake()
    {
        player = GetComponentInParent<Player>();
    }

    public void UpdateGroup(Group currentGroup)
    {
        
        List<GameObject> groupPlayersToDelete = new List<GameObject>();

        
        // With no group or no member list, every row is removed.
        if (currentGroup is null || currentGroup.memberIDs is null) //Clear group if no player is in Group
        {
            foreach (GameObject groupPlayer in groupPlayers)
            {
                groupPlayersToDelete.Add(groupPlayer);
            }
            
            // Rows are gathered into a separate list first because removing from groupPlayers
            // while enumerating it would throw.
            foreach(GameObject groupPlayer in groupPlayersToDelete)
            {
                Destroy(groupPlayer);
                groupPlayers.Remove(groupPlayer);
            }
        }
        else
        {
            foreach (GameObject groupPlayer in groupPlayers)
            {
                // A row stays while its player's BaseClassID is listed; for members [1, 2] a row
                // for player 3 is removed.
                if (!currentGroup.memberIDs.Contains(
                        groupPlayer.GetComponent<GroupPlayerOrgaPrefab>().assignedPlayer.characterStatsBaseClass
                            .BaseClassID))
                {
                    groupPlayersToDelete.Add(groupPlayer); //Avoid List mutation 
                }
            }

            foreach (GameObject groupPlayer in groupPlayersToDelete)
            {
                Destroy(groupPlayer);
                groupPlayers.Remove(groupPlayer);
            }
        }
        
        
        foreach (GameObject groupPlayer in groupPlayers)
        {
            // Refreshes button visibility, since leadership may have changed.
            groupPlayer.GetComponent<GroupPlayerOrgaPrefab>().UpdateUi();
        }
    }
 
    private void OnEnable()
    {
        if (player.currentGroup.Value == null)
        {
           return; 
        }

        if (player.currentGroup.Value.memberIDs is null)
        {
            return;
        }

        if (player.currentGroup.Value.memberIDs.Count == 0)
        {
            return;
        }

        foreach (int id in player.currentGroup.Value.memberIDs)
        {
           GameObject go = Instantiate(orgaPlayerPanel, transform);
           // SetPlayer must run before Inititialize, which reads the assigned player to decide
           // which buttons to show.
           go.GetComponent<GroupPlayerOrgaPrefab>().SetPlayer(Utility.FindPlayerScriptByID(id));
           go.GetComponent<GroupPlayerOrgaPrefab>().Inititialize();
           groupPlayers.Add(go);
        }
    }
   

    private void OnDisable()
    {
        // Rows are found among the children rather than in groupPlayers, so rows absent from the
        // list are destroyed too.
        var prefabs = GetComponentsInChildren<GroupPlayerOrgaPrefab>();
        foreach ( var prefab in prefabs)
        {
            Destroy(prefab.gameObject);
            groupPlayers.Remove(prefab.gameObject);
        }
    }

    public void LeaveGroup()
    {
        // Asks the server to remove the owning player, identified by BaseClassID, from its group.
        FindObjectOfType<GroupingManager>()
            .LeaveGroupServerRpc(GetComponentInParent<Player>().characterStatsBaseClass.BaseClassID);
    }
}
