/*
 * Debuff that slows the parent player by 20% of base speed and raises the target's incoming damage
 * increase by 20. If the StrongPosture component's StrongPostureTrait is set, it also adds 0.05
 * crit multiplier. The amounts are saved in numberSave and speedSave so OnDestroy reverses exactly
 * what was applied.
 */
using UnityEngine;

public class Vulnerable : EffectScript
{
    public float numberSave;
    public float speedSave;
    public override void Initialize()
    {
        target = ReturnTarget();
        // The true argument includes inactive children, so a disabled StrongPosture is still
        // found.
        StrongPosture strongPosture = GetComponentInParent<Player>().GetComponentInChildren<StrongPosture>(true);
        if (strongPosture.StrongPostureTrait) //Effect: 5% more Crit Multiplier
        {
            target.AddCritMultiIncrease(0.05f);
            numberSave = 0.05f;
        }
        //Effect: 20% more Incoming Damage
        //Effect: 20% less Runspeed
        PlayerMovement playerMovement = GetComponentInParent<Player>().GetComponentInChildren<PlayerMovement>();
        // Example: baseSpeed 5 gives speedSave 1, applied as a -1 speed change.
        speedSave = playerMovement.baseSpeed.Value * 0.2f;
        playerMovement.AddSpeedServerRpc(-speedSave);
        target.AddIncomingDamageIncrease(20);
    }

    public override string GetEffectEffect()
    {
        // A positive numberSave shows that the crit bonus was applied in Initialize.
        if(numberSave > 0)
        {
            return "<color=#00FF00>+0.05 Critical Multiplier</color>\n" +
                   "<color=#FF0000>+20% Incoming Damage\n-20% Runspeed</color>";
        
        }
        else
        {
            return "<color=#00FF00>+20% Incoming Damage\n-20% runspeed</color>";
        
        }
    }
    override public void OnDestroy()
    {
        target.AddCritMultiIncrease(-numberSave);
        // PlayerMovement is looked up again. Speed is restored only if it is found, while the crit
        // and damage reversals always run.
        var playerMovement = GetComponentInParent<Player>().GetComponentInChildren<PlayerMovement>();
        if (playerMovement != null)
        {
            playerMovement.AddSpeedServerRpc(speedSave);
        }
        target.AddIncomingDamageIncrease(-20);
        
    }
}
