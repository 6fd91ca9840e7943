/*
 * Resets the boss fight on the server when a collider carrying a Boss enters this trigger.
 */
using Unity.Netcode;
using UnityEngine;

public class BossReset : NetworkBehaviour
{
    public FightManager fightManager;
    public void OnTriggerEnter(Collider other)
    {
        if (!IsServer) return;
        if (other.GetComponentInChildren<Boss>())
        {
            fightManager.ResetBossFight();
        }
    }
}
