/*
 * On the server, gives the player 5 extra speed and takes the puddle prefab from the fight
 * manager. Before destruction it removes the speed again and spawns that prefab as a networked
 * object at the player's position and rotation.
 */
using Unity.Netcode;
using UnityEngine;

public class FollowingBees : EffectScript
{
    private PlayerMovement playerMovement;
    private GameObject puddlePrefab;
    public override void Initialize()
    {
        base.Initialize();
        // Clients return here, so playerMovement and puddlePrefab stay null. DoBeforeDestroy then
        // skips both the speed change and the spawn on clients.
        if (!IsServer) return;
        playerMovement = GetComponentInParent<Player>().GetComponentInChildren<PlayerMovement>();
        playerMovement.AddSpeedServerRpc(5);
        GrizzleClawFightManager grizzleClawFightManager = FindObjectOfType<GrizzleClawFightManager>();
        // Cached now so it can still be used when the effect is torn down.
        puddlePrefab = grizzleClawFightManager.bienenPuddleDrop;
    }

    public override void DoBeforeDestroy()
    {
        // Guards against the null left on clients.
        if (playerMovement != null)
        {
            playerMovement.AddSpeedServerRpc(-5);
        }
        SpawnPuddleUnderPlayer();
    }

    private void SpawnPuddleUnderPlayer()
    {
        // Only the server has a prefab set, so the spawn below runs only where NetworkObject.Spawn
        // is allowed.
        if (puddlePrefab != null)
        {
            Vector3 position = playerMovement.transform.position;
            Quaternion rotation = playerMovement.transform.rotation;
            // Uses the player's position and rotation at the moment of removal, not at the time
            // the effect was applied.
            GameObject puddle = Instantiate(puddlePrefab, position, rotation);
            NetworkObject networkObject = puddle.GetComponent<NetworkObject>();
            networkObject.Spawn();
        }
    }

    public override string GetEffectEffect()
    {
        return "<color=#FF0000>Bees are following you. Adds 5 to speed.</color>";
    }
}
