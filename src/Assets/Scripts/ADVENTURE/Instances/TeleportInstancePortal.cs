/*
 * Sends a player back to their stored pre-instance position when they use this portal. An
 * interaction from any client becomes a server RPC. The server ignores players who are already
 * teleporting, sets their flag, broadcasts the target position and drops them from the enclosing
 * Instance's player list. Only the client whose local player matches moves it, then asks the
 * server to clear the flag.
 */
using System;
using System.Collections.Generic;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;

public class TeleportInstancePortal : PickUpItem
{
    private GroupingManager groupingManager;

    public void Start()
    {
        groupingManager = GameObject.FindObjectOfType<GroupingManager>();
    }

    public override void Interact(CharacterStatsBaseClass baseClass)
    {
        InteractActionServerRpc(baseClass.BaseClassID);
    }
    [ServerRpc(RequireOwnership = false)]
    public void InteractActionServerRpc(int playerID)
    {
        if (IsServer)
        {
            Player player = FindPlayerByID(playerID);
            if (player.isTeleporting.Value == true) return;
            player.isTeleporting.Value = true;
            TeleportPlayer(player, player.preInstancePosition);
            if (GetComponentInParent<Instance>().playersInInstance.Contains(player))
            {
                GetComponentInParent<Instance>().playersInInstance.Remove(player);
            }
        }
    }
    private void TeleportPlayer(Player player, Vector3 position)
    {
        ChangePositionClientRpc(player.characterStatsBaseClass.BaseClassID, position);
    }

    [ClientRpc]
    public void ChangePositionClientRpc(int playerID, Vector3 position)
    {
        Player player = FindPlayerByID(playerID);
        // Every client receives the broadcast, but only the one controlling this player applies
        // the move.
        if (groupingManager.playerOnThisClient != player)
            return;
        // The controller is switched off around the position write so it cannot override the moved
        // transform.
        player.GetComponentInChildren<CharacterController>().enabled = false;
        player.GetComponentInChildren<PlayerMovement>().gameObject.transform.position = position;
        player.GetComponentInChildren<CharacterController>().enabled = true;
        SetIsTeleportingServerRpc(playerID, false);
    }
    [ServerRpc(RequireOwnership = false)]
    public void SetIsTeleportingServerRpc(int playerID, bool teleporting)
    {
            FindPlayerByID(playerID).isTeleporting.Value = teleporting;
    }
    public Player FindPlayerByID(int id)
    {
        // Scans all CharacterStatsBaseClass objects on each call and returns the first ID match,
        // or null when none matches.
        CharacterStatsBaseClass[] baseClassesInScene = GameObject.FindObjectsOfType<CharacterStatsBaseClass>();
        foreach (CharacterStatsBaseClass baseClass in baseClassesInScene)
        {
            if (id == baseClass.BaseClassID)
            {
                return baseClass.gameObject.GetComponent<Player>();
            }
        }
        return null;
    }
}
