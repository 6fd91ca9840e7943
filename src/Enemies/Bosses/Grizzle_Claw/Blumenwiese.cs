/*
 * Trigger zone that, on the server, swaps a player's BeeHiveCarryEffect for effect 201014 while
 * the boss fight controller reports HealthZone29_0.
 */
using Unity.Netcode;
using UnityEngine;

public class Blumenwiese : NetworkBehaviour
{
    private GrizzleClawBossFightController grizzleClawBossFight;

    /// <summary>
    /// One flag for the whole zone: after one swap, no player gets the buff until some collider
    /// leaves the trigger.
    /// </summary>
    private bool buffApplied = false;
    public GameObject spotLight;

    private EffectEventManager effectEventManager;

    // Start is called before the first frame update
    void Start()
    {
        spotLight.SetActive(false);
        effectEventManager = FindObjectOfType<EffectEventManager>();
    }


    private void OnTriggerEnter(Collider other)
    {
        if (!IsServer)
        {
            return;
        }

        if (grizzleClawBossFight == null)
        {
            // Looked up once, including inactive objects, on the first server-side trigger entry.
            grizzleClawBossFight = FindObjectOfType<GrizzleClawBossFightController>(true);
        }

        if (grizzleClawBossFight.GetHealthZone() == GrizzleClawBossFightController.HealthZone.HealthZone29_0 && other.GetComponentInParent<PlayerStats>())
        {
            var player = other.GetComponentInParent<PlayerStats>();

            if (player.GetComponentInChildren<BeeHiveCarryEffect>() != null && buffApplied == false)
            {
                player.GetComponentInChildren<BeeHiveCarryEffect>().RemoveEffect();
                effectEventManager.AddEffectOnCharacterStatsBaseClass(player, player, 201014);
                buffApplied = true;
            }
        }


    }

    private void OnTriggerExit(Collider other)
    {
        if (!IsServer)
        {
            return;
        }
        buffApplied = false;
    }
}
