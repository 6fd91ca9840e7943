/*
 * 10-second effect that raises the player's movement speed by addSpeed through a server RPC and
 * takes the same amount back when destroyed.
 */
using UnityEngine;

public class FastFeet : EffectScript
{
    public float addSpeed = 6f;
    private float baseDuration = 10f;
    PlayerMovement playerMovement;
    public override void Initialize()
    {
        SetSource();
        // Looked up on every peer; only the server applies the speed.
        playerMovement = GetComponentInParent<Player>().GetComponentInChildren<PlayerMovement>();
        if(!IsServer ||  initialized.Value){ return; }
        duration.Value = baseDuration;
        playerMovement.AddSpeedServerRpc(addSpeed);
        base.Initialize();
    }
    public override void DoBeforeDestroy()
    {
        // Removes whatever addSpeed holds now, so it must still equal the amount that was added.
        playerMovement.AddSpeedServerRpc(-addSpeed);
    }
    public override string GetEffectEffect()
    {
        return string.Format("<color=#00FF00>Adds {0} to speed.</color>",addSpeed);
    }
}
