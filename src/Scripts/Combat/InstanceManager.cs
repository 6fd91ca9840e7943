/*
 * Holds the level, difficulty tier and group size of a launched instance and applies them to its
 * enemies. The server sets these values and copies them to clients through a ClientRpc. That RPC
 * starts a coroutine, which waits for the parent Instance to report launch and then writes level
 * and difficulty into each Enemy's stats.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class InstanceManager : NetworkBehaviour
{
    public GameObject instancePrefab;
    public int InstanceLevel;
    public GroupContentDifficultyLevel difficultyLevel;
    public GroupSize groupSize;

    public void SetInstanceProperties(int instanceLevel, GroupContentDifficultyLevel difficultyLevel, GroupSize groupSize)
    {
        InstanceLevel = instanceLevel;
        this.difficultyLevel = difficultyLevel;
        this.groupSize = groupSize;
        // ClientRpcs are sent by the server, so this method is for server-side callers.
        SetInstancePropertiesClientRpc(instanceLevel, difficultyLevel, groupSize);
    }

    [ClientRpc]
    public void SetInstancePropertiesClientRpc(int instanceLevel, GroupContentDifficultyLevel difficultyLevel, GroupSize groupSize)
    {
        InstanceLevel = instanceLevel;
        this.difficultyLevel = difficultyLevel;
        this.groupSize = groupSize;
        OnInstanceLaunch();
    }

    public void OnInstanceLaunch()
    {
        StartCoroutine(WaitTillLaunched());
    }


    IEnumerator WaitTillLaunched()
    {
        // Checks each frame until the parent Instance's networked isLaunched flag is true.
        yield return new WaitUntil(() => GetComponentInParent<Instance>().isLaunched.Value);
        

        foreach (Enemy actor in instancePrefab.GetComponentsInChildren<Enemy>())
        {
                    actor.statsSO.EnemyLevel = InstanceLevel;

            // Bosses get the level but keep their own difficulty; any tier other than the three
            // listed leaves difficulty unchanged.
            if (actor.GetComponent<Boss>() == null)
            {
                switch (difficultyLevel)
                {
                    case GroupContentDifficultyLevel.Tier1:
                        actor.statsSO.Difficulty = EnemyDifficultyLevel.Normal;
                        break;
                    case GroupContentDifficultyLevel.Tier2:
                        actor.statsSO.Difficulty = EnemyDifficultyLevel.Hard; 
                        break;
                    case GroupContentDifficultyLevel.Tier3:
                        actor.statsSO.Difficulty = EnemyDifficultyLevel.Legendary; 
                        break;
                }
            }


        }


    }
}
