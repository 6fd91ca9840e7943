/*
 * A server-driven instance area. LaunchInstance configures the child InstanceManager, respawns
 * every MobSpawn beneath it, marks the instance launched and starts it. Once launched, Update ends
 * the instance as soon as playersInInstance is empty. EndInstance resets both flags, notifies the
 * InstancingManager and despawns the child network objects, and clients only read the two
 * server-written flags.
 */
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Instance : NetworkBehaviour
{
    public NetworkVariable<bool> isUsed =
        new NetworkVariable<bool>(false, NetworkVariableReadPermission.Everyone,
            NetworkVariableWritePermission.Server);

    public NetworkVariable<bool> isLaunched =
        new NetworkVariable<bool>(false, NetworkVariableReadPermission.Everyone,
            NetworkVariableWritePermission.Server);

    public List<Player> playersInInstance = new List<Player>();

    public InstancingManager instancingManager;

    public InstanceSO instanceSO;

    public InstanceManager manager;
    
    public void Start()
    {
        instancingManager = FindObjectOfType<InstancingManager>();
    }

    public void LaunchInstance(int level,GroupContentDifficultyLevel difficultyLevel, GroupSize groupSize)
    {
        
        // Only the server launches, since both flags are writable by the server alone.
        if (!IsServer)
        {
            return;
        }

      manager = GetComponentInChildren<InstanceManager>();
      manager.SetInstanceProperties(level,difficultyLevel,groupSize);
        foreach (var mobSpawn in GetComponentsInChildren<MobSpawn>())
        {
            mobSpawn.Respawn();
        }
        isLaunched.Value = true;
        manager.OnInstanceLaunch();
    }

    public void Update()
    {
        if (!IsServer)
        {
            return;
        }

        if (!isLaunched.Value)
        {
            return;
        }

        // Ending clears isLaunched, so this check stays quiet until the next launch.
        if (playersInInstance.Count == 0)
        {
            EndInstance();
        }
    }

    public void EndInstance()
    {
        isUsed.Value = false;
        isLaunched.Value = false;
        instancingManager.EndInstance(this);
        foreach (NetworkObject networkObject in GetComponentsInChildren<NetworkObject>())
        {
            // GetComponentsInChildren also returns this object's own NetworkObject, which is
            // skipped.
            if (networkObject != GetComponent<NetworkObject>())
            {
                networkObject.Despawn();
            }
        }
    }
}
