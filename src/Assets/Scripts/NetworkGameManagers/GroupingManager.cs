/*
 * Server-side party system. A click sends an invite request to the server, which checks the
 * sender, that the target is ungrouped and that the inviter leads or helps their group, then shows
 * an invite panel on clients. Accepting creates a new group or adds the invitee to the inviter's
 * existing one; declining only clears the pending flag. Groups live both in the server's list and
 * in each player's currentGroup network variable, so changes update both and broadcast
 * UpdateUIClientRpc. Leaving or disconnecting removes a member, hands leadership on, and dissolves
 * a two-member group.
 */
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using System;

public partial class GroupingManager : NetworkBehaviour
{
    public GameObject groupInvitePrefab;
    public List<Group> groups = new List<Group>();
    public Player playerOnThisClient;

    /// <summary>
    /// This single shared generator is used only for group IDs.
    /// </summary>
    System.Random random = new System.Random();

    public static event Action<Group> OnGroupUpdated;

    public override void OnNetworkSpawn()
    {
        base.OnNetworkSpawn();
        if (IsServer)
        {
            // Only the server subscribes to disconnects, since it holds the group list. The
            // handler finds groups through that list rather than through the Player object.
            Player.playerDisconnect += LeaveGroupNormal;
        }
    }

    public void ClickReceived(Player player, Player targetPlayer)
    {
        if (targetPlayer == null)
        {
            return;
        }
        // IDs are sent instead of Player references because the RPC can only carry serializable
        // values.
        int playerID = player.characterStatsBaseClass.BaseClassID;
        int targetPlayerID = targetPlayer.characterStatsBaseClass.BaseClassID;
        SendInviteServerRpc(playerID, targetPlayerID);
    }

    [ServerRpc(RequireOwnership = false)]
    public void SendInviteServerRpc(int playerID, int targetPlayerID, ServerRpcParams serverRpcParams = default)
    {
        Player targetPlayer = Utility.FindPlayerScriptByID(targetPlayerID);
        // The invite stops if the sender doesn't match, the target is already grouped, or the
        // inviter is grouped without being leader or helper. An ungrouped inviter passes this
        // check, which is how a new group starts.
        if (!Utility.IsSentByPlayer(serverRpcParams, playerID) || CheckIfPlayerAlreadyGrouped(targetPlayer) || !CheckIfPlayerIsGroupLeadOrAssist(Utility.FindPlayerScriptByID(playerID)))
        {
            return;
        }
        // Each target can have only one pending invite; a second one is dropped until an accept or
        // decline clears the flag.
        if (targetPlayer.GetComponentInChildren<GroupWindow>(true).hasPendingInvite.Value)
        {
            return;
        }
        targetPlayer.GetComponentInChildren<GroupWindow>(true).hasPendingInvite.Value = true;
        SendGroupInviteUIClientRpc(playerID, targetPlayerID);
    }

    public void DecideGroup(Player player, Player targetPlayer)
    {
        if (CheckIfPlayerAlreadyGrouped(player) == false)
        {
            OpenNewGroup(player, targetPlayer);
        }
        else
        {
            //tries to add target player to group
            InviteTargetPlayerToGroup(player, targetPlayer);
        }
    }
    public void OpenNewGroup(Player player, Player targetPlayer)
    {
        Group group = new Group();
        group.groupID = GenerateUniqueGroupID();
        group.memberIDs.Add(player.characterStatsBaseClass.BaseClassID);
        group.groupLeaderID = player.characterStatsBaseClass.BaseClassID;
        player.currentGroup.Value = group;
        if (targetPlayer != null)
        {
            group.memberIDs.Add(targetPlayer.characterStatsBaseClass.BaseClassID);
        }
        if (targetPlayer != null)
        {
            targetPlayer.currentGroup.Value = group;
        }
        groups.Add(group);
        UpdateUIClientRpc(group);
    }

    public void InviteTargetPlayerToGroup(Player player, Player targetPlayer)
    {
        Group group = GetGroupFromPlayerID(player.characterStatsBaseClass.BaseClassID);
        // A group is full at ten members. In that case the invitee stays ungrouped, although their
        // pending flag has already been cleared.
        if (CheckIfPlayerAlreadyGrouped(targetPlayer) || group == null || group.memberIDs.Count == 10)
        {
            return;
        }
        group.memberIDs.Add(targetPlayer.characterStatsBaseClass.BaseClassID);
        targetPlayer.currentGroup.Value = group;
        UpdateUIClientRpc(group);
    }

    [ClientRpc]
    public void SendGroupInviteUIClientRpc(int playerWhoInvitedID, int targetPlayerID)
    {
        Player targetPlayer = Utility.FindPlayerScriptByID(targetPlayerID);
        Player playerWhoInvited = Utility.FindPlayerScriptByID(playerWhoInvitedID);
        // This runs on every client. The panel is parented to the target player's canvas, which is
        // found even if inactive.
        GameObject go = Instantiate(groupInvitePrefab, targetPlayer.GetComponentInChildren<Canvas>(true).gameObject.transform);
        go.GetComponent<GroupInvitePanel>().Initialize(playerWhoInvited);
        // These handlers turn the panel's button presses back into server RPCs carrying the
        // panel's IDs.
        go.GetComponent<GroupInvitePanel>().OnAcceptButtonPressed += OnAcceptButtonPressed;
        go.GetComponent<GroupInvitePanel>().OnDeclineButtonPressed += OnDeclineButtonPressed;
    }

    private void OnAcceptButtonPressed(int playerID, int whoInvitedID)
    {
        AcceptGroupInviteServerRpc(playerID, whoInvitedID);
    }
    private void OnDeclineButtonPressed(int playerID, int whoInvitedID)
    {
        DeclineGroupInviteServerRpc(playerID, whoInvitedID);
    }
    [ServerRpc(RequireOwnership = false)]
    public void LeaveGroupServerRpc(int id, ServerRpcParams serverRpcParams = default)
    {
        Group group = GetGroupFromPlayerID(id);
        if (group == null || !Utility.IsSentByPlayer(serverRpcParams, id))
        {
            return;
        }
        // Any helper or target-assist role held by the leaver resets to 0, which the code uses for
        // no one.
        if (id == group.groupHelperID)
        {
            group.groupHelperID = 0;
        }
        if (id == group.targetAssistID)
        {
            group.targetAssistID = 0;
        }
        // With two members the remaining player would be alone, so the whole group is dissolved.
        // RemoveGroup notifies every member itself.
        if (group.memberIDs.Count == 2)
        {
            //when second player leaves delete entire group
            RemoveGroup(group);
            return;
        }
        group.memberIDs.Remove(id);
        Player player = Utility.FindPlayerScriptByID(id);
        if (player != null)
        {
            player.currentGroup.Value = null;
        }

        //set next in group as leader if leader left
        if (id == group.groupLeaderID)
        {
            // Members are appended as they join, so index 0 is the earliest remaining member: with
            // [A,B,C], if leader A leaves, the list becomes [B,C] and B leads.
            group.groupLeaderID = group.memberIDs[0];
        }
        UpdateUIClientRpc(group);
        LeaveGroupClientRpc(group, id);
    }

    public void RemoveGroup(Group group)
    {
        List<int> memberIDsToRemove = new List<int>();
        foreach (int member in group.memberIDs)
        {
            // IDs are collected first and removed in a second loop, because removing from
            // memberIDs inside the foreach would break the enumeration.
            Utility.FindPlayerScriptByID(member).currentGroup.Value = null;
            memberIDsToRemove.Add(member);
            LeaveGroupClientRpc(group, member);
        }

        foreach (int id in memberIDsToRemove)
        {
            group.memberIDs.Remove(id);
        }
        groups.Remove(group);
    }

    public void LeaveGroupNormal(int id)
    {
        Group group = GetGroupByPlayerIDWhenPlayerNotExistent(id);
        if (group == null)
        {
            return;
        }
        if (id == group.groupHelperID)
        {
            group.groupHelperID = 0;
        }
        if (id == group.targetAssistID)
        {
            group.targetAssistID = 0;
        }
        // Unlike the RPC path, the leaver is removed and notified before RemoveGroup runs, so
        // RemoveGroup only handles the members still listed.
        if (group.memberIDs.Count <= 2)
        {
            group.memberIDs.Remove(id);
            LeaveGroupClientRpc(group, id);
            RemoveGroup(group);
            return;
        }
        group.memberIDs.Remove(id);
        if (id == group.groupLeaderID)
        {
            group.groupLeaderID = group.memberIDs[0];
        }
        Player player = Utility.FindPlayerScriptByID(id);
        if (player != null)
        {
            player.currentGroup.Value = null;
        }
        UpdateUIClientRpc(group);
        LeaveGroupClientRpc(group, id);
    }
    [ServerRpc(RequireOwnership = false)]
    public void AcceptGroupInviteServerRpc(int playerID, int whoInvitedID, ServerRpcParams serverRpcParams = default)
    {
        if (!Utility.IsSentByPlayer(serverRpcParams, playerID))
        {
            return;
        }
        Player player = Utility.FindPlayerScriptByID(playerID);
        Player playerWhoInvited = Utility.FindPlayerScriptByID(whoInvitedID);
        // The pending flag is cleared before grouping, so the player can receive later invites
        // even if DecideGroup adds nothing.
        player.GetComponentInChildren<GroupWindow>(true).hasPendingInvite.Value = false;
        // The inviter is passed first: an ungrouped inviter opens a new group, otherwise the
        // accepter joins the inviter's group.
        DecideGroup(playerWhoInvited, player);
    }
    [ServerRpc(RequireOwnership = false)]
    public void DeclineGroupInviteServerRpc(int playerID, int whoInvitedID, ServerRpcParams serverRpcParams = default)
    {
        Player player = Utility.FindPlayerScriptByID(playerID);
        if (!Utility.IsSentByPlayer(serverRpcParams, playerID))
        {
            return;
        }
        player.GetComponentInChildren<GroupWindow>(true).hasPendingInvite.Value = false;
        if (!CheckIfPlayerAlreadyGrouped(player))
        {
            player.currentGroup.Value = null;
        }
        return;
    }

    public bool CheckIfPlayerAlreadyGrouped(Player player)
    {
        // A groupID of 0 counts as ungrouped, just like null; generated IDs never use 0.
        if (player.currentGroup.Value != null && player.currentGroup.Value.groupID != 0)
        {
            return true;
        }
        return false;
    }
    public Group GetGroupFromPlayerID(int playerID)
    {
        if (Utility.FindPlayerScriptByID(playerID) == null)
        {
            return null;
        }
        return Utility.FindPlayerScriptByID(playerID).currentGroup.Value;
    }

    public Group GetGroupByPlayerIDWhenPlayerNotExistent(int playerID)
    {
        // This searches the server's list by member ID, so it works even when no Player object
        // exists for that ID.
        return groups.Find(g => g.memberIDs.Contains(playerID));

    }

    public bool CheckIfPlayerIsGroupLeadOrAssist(Player player)
    {
        if (!CheckIfPlayerAlreadyGrouped(player))
        {
            // Ungrouped players may invite, because an accepted invite creates a new group that
            // they lead.
            return true;
        }

        if (player.currentGroup.Value.groupLeaderID == player.characterStatsBaseClass.BaseClassID || player.currentGroup.Value.groupHelperID == player.characterStatsBaseClass.BaseClassID)
        {
            return true;
        }
        return false;
    }
    private int GenerateUniqueGroupID()
    {
        int randomNumber;
        bool isUnique;

        do
        {
            // Next excludes its upper bound, so IDs range from 100000 to 999998 and are never 0.
            // The loop redraws until no existing group has the same ID.
            randomNumber = random.Next(100000, 999999);
            isUnique = true;

            // Check if the generated number is unique across all groups
            foreach (Group group in groups)
            {
                if (group.groupID == randomNumber)
                {
                    isUnique = false;
                    break;
                }
            }

        } while (!isUnique);

        return randomNumber;
    }
}
