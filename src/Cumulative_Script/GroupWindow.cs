/*
 * Lists every Player in the scene except the one owning this window, as selectable rows for
 * sending group invites. The list is refreshed on enable and whenever the Player login event
 * fires: rows of players no longer found are destroyed and new players get a row. Selection goes
 * through ChangeSelected, and InviteClicked passes the owning player and the selected one to the
 * GroupingManager.
 */
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class GroupWindow : NetworkBehaviour
{
    /// <summary>
    /// Players that already have a row, kept alongside playerToPrefabMap to avoid duplicate rows.
    /// </summary>
    private List<Player> currentPlayers = new List<Player>();
    public GameObject PlayerPrefab;
    public GameObject SelectedPrefab;
    public Transform contentTransform;
    private Dictionary<Player, GameObject> playerToPrefabMap = new Dictionary<Player, GameObject>();

    public GroupingManager groupingManager;

    public NetworkVariable<bool> hasPendingInvite =
        new NetworkVariable<bool>(false, NetworkVariableReadPermission.Everyone,
            NetworkVariableWritePermission.Server);

    public void OnEnable()
    {
  
        // Passing null works because the method ignores its argument and rescans the scene.
        UpdatePlayerList(null);
        Player.OnLogIn += UpdatePlayerList;
        groupingManager = FindObjectOfType<GroupingManager>();
        
    }

    public void OnDisable()
    {
        Player.OnLogIn -= UpdatePlayerList;
    }

    public void UpdatePlayerList(Player player)
    {
       Player[] playersToBeLookedAt = FindObjectsOfType<Player>();
        
        HashSet<Player> playerLookup = new HashSet<Player>(playersToBeLookedAt);

        // Iterates a copy so entries can be removed from currentPlayers inside the loop.
        foreach (Player p in new List<Player>(currentPlayers))
        {
            if (!playerLookup.Contains(p))
            {
                if (playerToPrefabMap.ContainsKey(p))
                {
                    Destroy(playerToPrefabMap[p]);
                    playerToPrefabMap.Remove(p);
                }
                
                currentPlayers.Remove(p);
            }
        }
        

        
        foreach (Player p in playerLookup)
        {
            //Check the currentPlayers to avoid duplicate Window Prefabs
            if (!currentPlayers.Contains(p))
            {
                
                // The owning player gets no row, so they cannot select themself.
                if (p != GetComponentInParent<Player>())
                {
                    GameObject windowPrefab = Instantiate(PlayerPrefab, contentTransform);
                    windowPrefab.GetComponent<PlayerInGroupWindowPrefab>().SetInformation(p, this);
                    playerToPrefabMap[p] = windowPrefab; // Store the mapping
                    currentPlayers.Add(p);
                }
            }
        }
    }

    public void ChangeSelected(GameObject prefab)
    {
        SelectedPrefab = null;
        // Passing true includes inactive rows, so no hidden row keeps a stale selection.
        foreach (PlayerInGroupWindowPrefab p in GetComponentsInChildren<PlayerInGroupWindowPrefab>(true))
        {
            p.SetSelected(false);
        }

        SelectedPrefab = prefab;
        prefab.GetComponent<PlayerInGroupWindowPrefab>().SetSelected(true);
    }

    public Player ReturnSelectedPlayer()
    {
        // Requires a row to have been selected.
        return SelectedPrefab.GetComponent<PlayerInGroupWindowPrefab>().assignedPlayer;
    }

    public void InviteClicked()
    {
        if (groupingManager == null)
        {
            groupingManager = FindObjectOfType<GroupingManager>();
        }
        
        // Nothing is sent with no selection or when the selection is the owning player.
        if (SelectedPrefab == null || GetComponentInParent<Player>().characterStatsBaseClass.BaseClassID ==
            SelectedPrefab.GetComponent<PlayerInGroupWindowPrefab>().assignedPlayer.characterStatsBaseClass
                .BaseClassID)
        {
            return;
        }

        groupingManager.ClickReceived(GetComponentInParent<Player>(),
            SelectedPrefab.GetComponent<PlayerInGroupWindowPrefab>().assignedPlayer);
    }
}
