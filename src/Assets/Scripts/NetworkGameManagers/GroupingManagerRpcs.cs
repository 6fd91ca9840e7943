/*
 * Group changes between clients and server: a client asks the server to name a leader, assistant
 * or target assist, the server checks that the sender is the group's current leader, changes its
 * own copy, writes it to each member's currentGroup and sends it to every client for the UI.
 */
using Unity.Netcode;

public partial class GroupingManager
{
    [ClientRpc]
    public void UpdateUIClientRpc(Group group)
    {
        OnGroupUpdated?.Invoke(group);
    }

    [ClientRpc]
    public void LeaveGroupClientRpc(Group group, int leavingPlayerID)
    {
        // Every client receives this; only the one whose own player is the leaving one clears its
        // group panel.
        if (playerOnThisClient == null || playerOnThisClient.characterStatsBaseClass.BaseClassID != leavingPlayerID)
        {
            return;
        }
        // The true argument also finds the panel while it is inactive.
        playerOnThisClient.GetComponentInChildren<GroupOrgaPanel>(true).UpdateGroup(null);
    }

    [ServerRpc(RequireOwnership = false)]
    public void SetPlayerAsGroupLeadServerRpc(Group group, int playerID, ServerRpcParams serverRpcParams = default)
    {
        // Only the ID of the group the client sent is used; the change is made on the server's own
        // copy in groups.
        Group serverGroup = groups.Find(g => g.groupID == group.groupID);
        if (serverGroup == null || !Utility.IsSentByPlayer(serverRpcParams, serverGroup.groupLeaderID))
        {
            return;
        }
        serverGroup.groupLeaderID = playerID;
        SendGroupToMembers(serverGroup);
    }

    [ServerRpc(RequireOwnership = false)]
    public void SetPlayerAsGroupAssistServerRpc(Group group, int playerID, ServerRpcParams serverRpcParams = default)
    {
        Group serverGroup = groups.Find(g => g.groupID == group.groupID);
        if (serverGroup == null || !Utility.IsSentByPlayer(serverRpcParams, serverGroup.groupLeaderID))
        {
            return;
        }
        serverGroup.groupHelperID = playerID;
        SendGroupToMembers(serverGroup);
    }

    [ServerRpc(RequireOwnership = false)]
    public void SetPlayerAsTargetAssistServerRpc(Group group, int playerID, ServerRpcParams serverRpcParams = default)
    {
        Group serverGroup = groups.Find(g => g.groupID == group.groupID);
        if (serverGroup == null || !Utility.IsSentByPlayer(serverRpcParams, serverGroup.groupLeaderID))
        {
            return;
        }
        serverGroup.targetAssistID = playerID;
        SendGroupToMembers(serverGroup);
    }

    /// <summary>
    /// The members' currentGroup values are set first, then every client gets the UI update.
    /// </summary>
    private void SendGroupToMembers(Group group)
    {
        foreach (int memberID in group.memberIDs)
        {
            Utility.FindPlayerScriptByID(memberID).currentGroup.Value = group;
        }
        UpdateUIClientRpc(group);
    }
}
