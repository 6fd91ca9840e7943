/*
 * Pairs groups with scene Instance objects, launches them and teleports players into them.
 * instanceToGroup maps a group ID to the Instance that group occupies: LaunchInstance fills it,
 * TravelIntoInstance reads it to find the destination, and EndInstance removes the entry so the
 * group can launch again. A teleport goes out as a ClientRpc that only the target player's own
 * client acts on. That client then reports back through a ServerRpc to clear the teleporting flag.
 */
using System.Collections.Generic;
using System.Linq;
using Unity.Netcode;
using UnityEngine;

public partial class InstancingManager : NetworkBehaviour
{
    public GroupingManager groupingManager;
    public InstanceDatabaseSO instanceDatabase;
    public Dictionary<int, Instance> instanceToGroup = new Dictionary<int, Instance>();
    public GameObject instanceInvite;


    void OnEnable()
    {
        groupingManager = GetComponent<GroupingManager>();
    }

    public void LaunchInstance(int groupID, int instanceID, GroupSize groupSize, GroupContentDifficultyLevel groupContentDifficultyLevel, int level)
    {
        // A group that already holds an instance cannot launch another, and the launch also stops
        // below if the matching instance is in use.
        if (instanceToGroup.ContainsKey(groupID))
        {
            return;
        }
        else
        {
            foreach (Instance instance in FindObjectsOfType<Instance>())
            {
                if (instance.instanceSO.InstanceID == instanceID)
                {
                    if (instance.isUsed.Value)
                    {
                        return;
                    }
                    instance.LaunchInstance(level, groupContentDifficultyLevel, groupSize);
                    instanceToGroup.Add(groupID, instance);
                    // A NetworkVariable with default permissions can be written only by the
                    // server, so this method must run there.
                    instance.isUsed.Value = true;
                }
            }
        }
    }


    public void TravelIntoInstance(int playerID, int instanceID)
    {
        Player player = Utility.FindPlayerScriptByID(playerID);

        if (player != null)
        {
            player.preInstancePosition = player.GetComponentInChildren<PlayerMovement>().transform.position;
            // The player must belong to a group with a launched instance; otherwise the group
            // lookup or the dictionary lookup throws.
            TeleportPlayer(player, instanceToGroup[GetGroupFromPlayer(playerID).groupID].transform.position);
            // SetIsTeleportingServerRpc clears this flag once the owning client has moved the
            // player.
            player.isTeleporting.Value = true;

            foreach (Instance instance in FindObjectsOfType<Instance>())
            {
                if (instance.instanceSO.InstanceID == instanceID)
                {
                    instance.playersInInstance.Add(player);
                }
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
        Player player = Utility.FindPlayerScriptByID(playerID);

        // The RPC reaches every client, and only the one whose local player matches applies the
        // move.
        if (groupingManager.playerOnThisClient != player)
        {
            return;
        }

        // An enabled CharacterController overrides a direct transform change, so it is disabled
        // around the position write.
        player.GetComponentInChildren<CharacterController>().enabled = false;

        player.GetComponentInChildren<PlayerMovement>().transform.position = position;
        player.GetComponentInChildren<CharacterController>().enabled = true;

        SetIsTeleportingServerRpc(playerID, false);
    }

    /// <summary>
    /// RequireOwnership = false lets any client call this, not just the owner of this object.
    /// </summary>
    [ServerRpc (RequireOwnership = false)]
    public void SetIsTeleportingServerRpc(int playerID, bool teleporting)
    {
        Utility.FindPlayerScriptByID(playerID).isTeleporting.Value = teleporting;
    }
 

    public Group GetGroupFromPlayer(int id)
    {
        foreach (Group group in groupingManager.groups)
        {
            if (group.memberIDs.Contains(id))
            {
                return group;
            }
        }
        return null;
    }




    public InstanceSO GetInstanceByID(int InstanceID)
    {
        foreach (InstanceSO instance in instanceDatabase.instances)
        {
            if (instance.InstanceID == InstanceID)
            {
                return instance;
            }
        }
        return null;
    }


    public void EndInstance(Instance instance)
    {
        if (instanceToGroup.ContainsValue(instance))
        {
            // Find key corresponding to the value
            int key = instanceToGroup.FirstOrDefault(x => x.Value == instance).Key;

            // Remove the key-value pair from the dictionary
            instanceToGroup.Remove(key);
        }
    }


}
