/*
 * Lets a group start an instance through a round trip between server and clients. A member asks
 * the server, the server sends an invite with the whole group, and each client shows a panel only
 * to the local player if they are a member. Accepting the panel asks the server to launch the
 * instance and move that player in. Both server RPCs accept calls from any client, and each checks
 * with Utility.IsSentByPlayer that the sender is the playerID it names.
 */
using Unity.Netcode;
using UnityEngine;

public partial class InstancingManager
{
    [ServerRpc(RequireOwnership = false)]
    public void StartLaunchingProcessServerRpc(int instanceID, GroupSize groupSize, GroupContentDifficultyLevel groupContentDifficultyLevel, int playerID, int level, ServerRpcParams serverRpcParams = default)
    {
        //one instance per group; it launches when the first member travels in (an instance nobody is in ends)
        Group group = GetGroupFromPlayer(playerID);
        // Rejects a player with no group, a group already listed in instanceToGroup, or a sender
        // who is not that player.
        if (group == null || instanceToGroup.ContainsKey(group.groupID) || !Utility.IsSentByPlayer(serverRpcParams, playerID))
        {
            return;
        }
        // Goes to every client; the membership check is done by each receiver.
        SendInstanceInviteClientRpc(group, instanceID, groupSize, groupContentDifficultyLevel, level);
    }

    [ClientRpc]
    public void SendInstanceInviteClientRpc(Group group, int instanceID, GroupSize groupSize, GroupContentDifficultyLevel groupContentDifficultyLevel, int level)
    {
        Player player = groupingManager.playerOnThisClient;
        // A client whose local player is missing or outside the group drops the invite.
        if (player == null || !group.memberIDs.Contains(player.characterStatsBaseClass.BaseClassID))
        {
            return;
        }

        // Passing true to GetComponentInChildren also finds a Canvas on an inactive object.
        GameObject go = Instantiate(instanceInvite, player.GetComponentInChildren<Canvas>(true).gameObject.transform);
        go.GetComponent<InstancePanelPrefabScript>().SetInformation(instanceID, group.groupID, groupSize, groupContentDifficultyLevel, level);
        go.GetComponent<InstancePanelPrefabScript>().travelToInstance += OnTravelToInstance;
    }

    private void OnTravelToInstance(int playerID, int groupID, int instanceID, GroupSize groupSize, GroupContentDifficultyLevel groupContentDifficultyLevel, int level)
    {
        TravelIntoInstanceServerRpc(playerID, groupID, instanceID, groupSize, groupContentDifficultyLevel, level);
    }

    [ServerRpc(RequireOwnership = false)]
    public void TravelIntoInstanceServerRpc(int playerID, int groupID, int instanceID, GroupSize groupSize, GroupContentDifficultyLevel groupContentDifficultyLevel, int level, ServerRpcParams serverRpcParams = default)
    {
        // A player whose current group is no longer groupID, such as one who left after the
        // invite, is refused.
        if (!Utility.IsSentByPlayer(serverRpcParams, playerID) || GetGroupFromPlayer(playerID)?.groupID != groupID)
        {
            return;
        }
        LaunchInstance(groupID, instanceID, groupSize, groupContentDifficultyLevel, level);
        // A player is moved in only if the group's instance is the one requested, so an invite for
        // a different instance ID does nothing.
        if (instanceToGroup.TryGetValue(groupID, out Instance instance) && instance.instanceSO.InstanceID == instanceID)
        {
            TravelIntoInstance(playerID, instanceID);
        }
    }
}
