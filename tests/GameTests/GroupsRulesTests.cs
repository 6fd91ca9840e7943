/*
 * Drives GroupingManager and InstancingManager on a server in this process, calling their server
 * RPC methods directly as plain calls that take player IDs. MakePlayer gives each Player a stats
 * BaseClassID equal to its ID, which is the number the RPCs use to find that player. MakeInstance
 * spawns an Instance whose InstanceSO carries the given ID, and it gives the instance a child
 * InstanceManager with its own mobs object. The tests check that roles set through a sent copy of
 * a group reach every member, who may invite whom, and that one group is bound to only one
 * instance.
 */
using System;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace GameTests
{
    // Server-side rules of groups: group roles and instance launch.
    public class GroupsRulesTests : OnServer
    {
        /// <summary>
        /// The ID passed to the RPCs below is this BaseClassID.
        /// </summary>
        Player MakePlayer(int id)
        {
            GameObject go = Make("Player" + id);
            Player player = go.AddComponent<Player>();
            player.characterStatsBaseClass = go.AddComponent<PlayerStats>();
            player.characterStatsBaseClass.BaseClassID = id;
            return player;
        }

        /// <summary>
        /// The instance is spawned, and its child InstanceManager gets a mobs object named after
        /// the instance ID.
        /// </summary>
        Instance MakeInstance(int instanceID)
        {
            GameObject go = Make("Instance" + instanceID);
            go.AddComponent<NetworkObject>();
            Instance instance = go.AddComponent<Instance>();
            instance.instanceSO = ScriptableObject.CreateInstance<InstanceSO>();
            instance.instanceSO.InstanceID = instanceID;
            GameObject managerObject = new GameObject("InstanceManager" + instanceID);
            managerObject.transform.SetParent(go.transform);
            managerObject.AddComponent<InstanceManager>().instancePrefab = Make("Mobs" + instanceID);
            go.GetComponent<NetworkObject>().Spawn();
            return instance;
        }

        [Fact]
        public void RolesSetFromTheOrgaPanelReachEveryMembersGroup()
        {
            GroupingManager groupingManager = Make("GroupingManager").AddComponent<GroupingManager>();
            Player a = MakePlayer(5101), b = MakePlayer(5102), c = MakePlayer(5103);
            // a opens the group with b, so a is the lead and b is a plain member.
            groupingManager.OpenNewGroup(a, b);
            groupingManager.InviteTargetPlayerToGroup(a, c);
            // the client sends its own copy of the group
            Group sent = new Group { groupID = a.currentGroup.Value.groupID };

            // The sent copy carries only the groupID, so the checks below pass only if the roles
            // are applied to the group the server holds for every member.
            groupingManager.SetPlayerAsGroupLeadServerRpc(sent, 5103);
            groupingManager.SetPlayerAsGroupAssistServerRpc(sent, 5102);
            groupingManager.SetPlayerAsTargetAssistServerRpc(sent, 5101);

            foreach (Player member in new[] { a, b, c })
            {
                Assert.Equal(5103, member.currentGroup.Value.groupLeaderID);
                Assert.Equal(5102, member.currentGroup.Value.groupHelperID);
                Assert.Equal(5101, member.currentGroup.Value.targetAssistID);
            }
        }

        [Fact]
        public void OnlyALeadOrAssistInvitesOnlyAPlayerWithoutAGroupAndADeclineLeavesTheGroup()
        {
            GameObject managerObject = Make("GroupingManager");
            managerObject.AddComponent<NetworkObject>();
            GroupingManager groupingManager = managerObject.AddComponent<GroupingManager>();
            managerObject.GetComponent<NetworkObject>().Spawn();
            Player a = MakePlayer(5111), b = MakePlayer(5112), c = MakePlayer(5113), d = MakePlayer(5114);
            // The true argument finds the window even while it is inactive.
            bool Invited(Player player) => player.GetComponentInChildren<GroupWindow>(true).hasPendingInvite.Value;
            foreach (Player player in new[] { a, b, c, d })
            {
                GameObject window = Make("GroupWindow", player.gameObject);
                // The window is deactivated before GroupWindow is added, so the component's Awake
                // and OnEnable do not run.
                window.SetActive(false);
                window.AddComponent<GroupWindow>();
            }
            groupingManager.OpenNewGroup(a, b);

            groupingManager.SendInviteServerRpc(5112, 5113); // b is a member, not the lead
            // The first argument is the inviter and the second is the target: here d invites b,
            // who already has a group.
            groupingManager.SendInviteServerRpc(5114, 5112); // b has a group
            Assert.False(Invited(c) || Invited(b));
            groupingManager.SendInviteServerRpc(5111, 5113);
            Assert.True(Invited(c));

            // c, invited by a, makes a group with d, then declines the invite
            groupingManager.SendInviteServerRpc(5113, 5114);
            // d accepts the invite from c, so c and d now share a group of their own.
            groupingManager.AcceptGroupInviteServerRpc(5114, 5113);
            // Declining a's earlier invite must leave c in the group with d, and Assert.Same
            // requires both of them to hold the same Group object.
            groupingManager.DeclineGroupInviteServerRpc(5113, 5111);
            Assert.Same(d.currentGroup.Value, c.currentGroup.Value);
        }

        [Fact]
        public void AGroupLaunchesOnlyOneInstance()
        {
            GameObject managers = Make("Managers");
            GroupingManager groupingManager = managers.AddComponent<GroupingManager>();
            InstancingManager instancingManager = managers.AddComponent<InstancingManager>();
            // The group is registered directly in the manager's list, with 5201 as its leader.
            Group group = new Group { groupID = 515151, memberIDs = { 5201, 5202 }, groupLeaderID = 5201 };
            groupingManager.groups.Add(group);
            Instance first = MakeInstance(5301), second = MakeInstance(5302);

            // Both members launch for the same group, each into a different instance; only the
            // first launch is expected to bind.
            instancingManager.TravelIntoInstanceServerRpc(5201, 515151, 5301, GroupSize.SmallGroup, GroupContentDifficultyLevel.Tier1, 10);
            instancingManager.TravelIntoInstanceServerRpc(5202, 515151, 5302, GroupSize.SmallGroup, GroupContentDifficultyLevel.Tier1, 10);

            // instanceToGroup is keyed by the group ID and must still point to the first instance.
            Assert.Same(first, instancingManager.instanceToGroup[515151]);
            Assert.True(first.isUsed.Value);
            Assert.False(second.isUsed.Value);
        }
    }
}
