using Unity.Netcode;
using UnityEngine;

public partial class InstancingManager
{
    [ServerRpc(RequireOwnership = false)]
    public void StartLaunchingProcessServerRpc(int instanceID, GroupSize groupSize, GroupContentDifficultyLevel groupContentDifficultyLevel, int playerID, int level)
    {
        Group group = GetGroupFromPlayer(playerID);
        if (group == null)
        {
            return;
        }

        LaunchInstance(group.groupID, instanceID, groupSize, groupContentDifficultyLevel, level);

        //invite the group only into the instance it holds
        if (!instanceToGroup.TryGetValue(group.groupID, out Instance instance) || instance.instanceSO.InstanceID != instanceID)
        {
            return;
        }
        SendInstanceInviteClientRpc(group, instanceID, groupSize, groupContentDifficultyLevel, level);
    }

    [ClientRpc]
    public void SendInstanceInviteClientRpc(Group group, int instanceID, GroupSize groupSize, GroupContentDifficultyLevel groupContentDifficultyLevel, int level)
    {
        Player player = groupingManager.playerOnThisClient;
        if (player == null || !group.memberIDs.Contains(player.characterStatsBaseClass.BaseClassID))
        {
            return;
        }

        GameObject go = Instantiate(instanceInvite, player.GetComponentInChildren<Canvas>(true).gameObject.transform);
        go.GetComponent<InstancePanelPrefabScript>().SetInformation(instanceID, group.groupID, groupSize, groupContentDifficultyLevel, level);
        go.GetComponent<InstancePanelPrefabScript>().travelToInstance += OnTravelToInstance;
    }

    private void OnTravelToInstance(int playerID, int groupID, int instanceID, GroupSize groupSize, GroupContentDifficultyLevel groupContentDifficultyLevel, int level)
    {
        TravelIntoInstanceServerRpc(playerID, instanceID);
    }

    [ServerRpc(RequireOwnership = false)]
    public void TravelIntoInstanceServerRpc(int playerID, int instanceID)
    {
        TravelIntoInstance(playerID, instanceID);
    }
}
