/*
 * Ties a loaded instance scene to its InstanceSO. Initialize stores the instance and raid IDs and
 * looks up the matching database entry, and Start starts the scene's InstanceManager when one
 * exists.
 */
using Unity.Netcode;
using UnityEngine;

public class InstancedSceneManager : NetworkBehaviour
{
    public int instancedID;

    public InstanceManager instanceManager;

    public int instanceRaidID;

    public InstanceSO instance;
    public void Initialize(int instanceID, int instanceRaidID)
    {
        instancedID = instanceID;
        this.instanceRaidID = instanceRaidID;
        instance = GetInstanceByID(instanceRaidID);
    }
    
    void Start()
    {
        instanceManager = FindObjectOfType<InstanceManager>();
        
        if (instanceManager != null)
        {
            instanceManager.OnInstanceLaunch();
        }
        
    }

    void Update()
    {
        
    }
    
    /// <summary>
    /// Linear search over the InstancingManager database; returns the first entry whose InstanceID
    /// matches, or null when none does.
    /// </summary>
    public InstanceSO GetInstanceByID(int InstanceID)
    {
        foreach (var instance in FindObjectOfType<InstancingManager>().instanceDatabase.instances)
        {
            if (instance.InstanceID == InstanceID)
            {
                return instance;
            }
        }

        return null;
    }
 
}
