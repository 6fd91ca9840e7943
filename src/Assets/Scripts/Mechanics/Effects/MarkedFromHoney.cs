/*
 * Slows whoever carries the effect: a player through a speed server RPC, or an enemy through its
 * networked addSpeed value. The slow is 3 in groups larger than Solo and 1 when solo, and
 * DoBeforeDestroy adds the same amount back. The instance manager is found by going from the boss
 * fight controller up to its Instance and then down to the InstanceManager.
 */
using Unity.Netcode;
using UnityEngine;

public class MarkedFromHoney : EffectScript
{
    PlayerMovement playerMovement;
    PlayerStats stats;
    EnemyMovement enemyMovement;
    InstanceManager grizzlyCave;

    public override void Initialize()
    {
        // Captured before base.Initialize, so it reflects initialized as it was on entry.
        // References are resolved on every peer, but speed changes only when this is true.
        bool first = IsServer && !initialized.Value;
        base.Initialize();
        grizzlyCave = FindObjectOfType<GrizzleClawBossFightController>().GetComponentInParent<Instance>().GetComponentInChildren<InstanceManager>();
        stats = GetComponentInParent<PlayerStats>();
        // PlayerStats is only present when a player carries the effect. An enemy carrier leaves
        // playerMovement null and is handled through EnemyMovement instead.
        if (stats != null) playerMovement = stats.GetComponentInChildren<PlayerMovement>();

        enemyMovement = GetComponentInParent<EnemyMovement>();
        if (!first) return;



        if (playerMovement != null)
        {
            // Compares by enum order, so every size after Solo gives -3 and Solo gives -1.
            if (grizzlyCave.groupSize > GroupSize.Solo)
            {
                playerMovement.AddSpeedServerRpc(-3);
            }
            else playerMovement.AddSpeedServerRpc(-1);
        }
        if (enemyMovement != null)
        {
            if (grizzlyCave.groupSize > GroupSize.Solo)
            {
                enemyMovement.addSpeed.Value -= 3;
            }
            else enemyMovement.addSpeed.Value -= 1;
        }

    }

    public override void DoBeforeDestroy()
    {
        // This restore has no server check and reads groupSize again. It returns the same amount
        // only while the group size is unchanged since Initialize.
        if (playerMovement != null)
        {
            if (grizzlyCave.groupSize > GroupSize.Solo)
            {
                playerMovement.AddSpeedServerRpc(3);
            }
            else playerMovement.AddSpeedServerRpc(1);
        }

        if (enemyMovement != null)
        {
            if (grizzlyCave.groupSize > GroupSize.Solo)
            {
                enemyMovement.addSpeed.Value += 3;
            }
            else enemyMovement.addSpeed.Value += 1;
        }
    }

    public override string GetEffectEffect()
    {
        // Shows the enemy text when target is set, and the player text otherwise.
        if (target != null) return "<color=#FF0000>This enemy is full of honey. Reduces enemy speed slightly.</color>";

        return "<color=#FF0000>You are marked with honey. Results in a slight slow.</color>";
    }
}
