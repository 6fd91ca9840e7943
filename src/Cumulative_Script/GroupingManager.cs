/*
 * Defines the Group data sent over the network and the invite prompt shown to an invited player.
 * Group writes and reads its fields in one fixed order: group ID, member count, each member ID,
 * then leader, helper and target assist IDs, so both sides depend on that order. GroupInvitePanel
 * reports the answer as a pair of IDs through its accept or decline event and then removes itself.
 */
using System.Collections.Generic;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[System.Serializable]
public class Group : INetworkSerializable
{
    public List<int> memberIDs = new List<int>();
    /// <summary>
    /// Upper bound on members, enforced when a Group is read from the network.
    /// </summary>
    public const int maxGroupSize = 10;
    public int groupID;
    public int groupLeaderID;
    public int groupHelperID;

    public int targetAssistID;
    
    // Method to enable serialization for network transfer
    public void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter
    {
        // Serialize groupID
        serializer.SerializeValue(ref groupID);

        // Serialize the number of members and each member's ID
        int count = memberIDs?.Count ?? 0;
        // A null member list is written as count zero.
        serializer.SerializeValue(ref count);

        if (serializer.IsReader)
        {
            // A received count outside 0 to 10 is rejected before any list is allocated; a count
            // of 11 throws.
            if (count < 0 || count > maxGroupSize)
            {
                throw new System.InvalidOperationException("Group member count out of range: " + count);
            }

            memberIDs = new List<int>(count);
        }

        for (int i = 0; i < count; i++)
        {
            // When writing, the stored ID is sent; when reading, the 0 is overwritten by
            // SerializeValue and then appended.
            int memberID = serializer.IsReader ? 0 : memberIDs[i];
            serializer.SerializeValue(ref memberID);

            if (serializer.IsReader)
            {
                memberIDs.Add(memberID);
            }
        }

        serializer.SerializeValue(ref groupLeaderID);

        serializer.SerializeValue(ref groupHelperID);

        serializer.SerializeValue(ref targetAssistID);
    }

}

public class GroupInvitePanel : MonoBehaviour
{
    public Player player;
    public Player whoInvited;
    public Text text;

    public delegate void AcceptButtonPressed(int acceptingPlayerID, int invitingPlayerID);

    public event AcceptButtonPressed OnAcceptButtonPressed;

    public delegate void DeclineButtonPressed(int acceptingPlayerID, int invitingPlayerID);

    public event DeclineButtonPressed OnDeclineButtonPressed;

    /// <summary>
    /// Must run before either button is clicked, since both read player and whoInvited.
    /// </summary>
    public void Initialize(Player whoInvited)
    {
        player = GetComponentInParent<Player>();
        this.whoInvited = whoInvited;
        text.text = whoInvited.characterStatsBaseClass.characterName + " has invited you to join a group.";
    }

    public void AcceptButtonClicked()
    {
        // Arguments are the accepting local player's ID, then the inviter's ID.
        OnAcceptButtonPressed.Invoke(player.characterStatsBaseClass.BaseClassID,
            whoInvited.characterStatsBaseClass.BaseClassID);
        Destroy(gameObject);
    }

    public void DeclineButtonClicked()
    {
        OnDeclineButtonPressed.Invoke(player.characterStatsBaseClass.BaseClassID,
            whoInvited.characterStatsBaseClass.BaseClassID);

        Destroy(gameObject);
    }
}
