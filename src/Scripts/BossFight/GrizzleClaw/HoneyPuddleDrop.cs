/*
 * A server-side honey puddle that lives ten seconds. Players who touch it get effect 201015 once
 * each. When the boss enters, it loses its shield and is flagged as in a puddle, so phase one will
 * not recast the shield. On exit or expiry the flag is cleared through the boss controller, and on
 * expiry the puddle destroys itself.
 */
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class HoneyPuddle : NetworkBehaviour
{
    private float remainingDuration;
    private float duration = 10;
    private GrizzleClawBossFightController Controller;
    /// <summary>
    /// Never cleared, so each player gets the effect at most once per puddle.
    /// </summary>
    private List<PlayerStats> playersWithEffect = new List<PlayerStats>();
    EffectEventManager eventManager;

    private void Start()
    {
        if (!IsServer) { return; }

        eventManager = FindObjectOfType<EffectEventManager>();
        remainingDuration = duration;
    }

    private void OnTriggerEnter(Collider other)
    {
        if(!IsServer) { return; }

        if (other.GetComponentInParent<PlayerStats>())
        {
            var player = other.GetComponentInParent<PlayerStats>();

            if (!playersWithEffect.Contains(player))
            {
                eventManager.AddEffectOnCharacterStatsBaseClass(player, player, 201015);
                playersWithEffect.Add(player);
            }
        }
        if (other.GetComponent<GrizzleClawBossFightController>())
        {
            var bossController = other.GetComponent<GrizzleClawBossFightController>();
            Controller = bossController;
            bossController.SetInPuddleBool(true);
            bossController.SetGrizzleShieldBool(false);
            // Removes the shield effect found under the boss's movement object.
            bossController.GetComponentInParent<EnemyMovement>().GetComponentInChildren<GrizzleShield>().RemoveEffect();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (!IsServer) { return; }

        if (other.GetComponent<Boss>())
        {
            other.GetComponent<GrizzleClawBossFightController>().SetInPuddleBool(false);
        }
    }
    private void Update()
    {
        if(!IsServer) { return; }

        remainingDuration -= Time.deltaTime;

        if(remainingDuration <= 0)
        {
            if (Controller != null)
            {
                // Clears the flag on the stored controller before destruction, so it is reset even
                // if the boss never left the trigger.
                Controller.SetInPuddleBool(false);
            }
            Destroy(gameObject);
        }
    }
}
