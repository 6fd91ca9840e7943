/*
 * Grants a buff that depends on the parent player's spec. Red gets outgoing damage plus 5% run
 * speed, Green gets an attack-duration change plus 10% run speed, and Blue gets healing bonuses.
 * Each applied amount is kept in its own field, and OnDestroy subtracts all five fields. Fields a
 * spec never set stay 0, so subtracting them adds zero. Run speed is a fraction of baseSpeed read
 * at initialization, so removal subtracts exactly what was added even if baseSpeed changes later.
 * Any other spec changes nothing and shows an empty description.
 */
using UnityEngine;

public class NeutralPosture : EffectScript
{
    float AddedOutgoingDamage;
    float AddedRunSpeed;
    float AddedIncomingHealing;
    float AddedAttackSpeed;
    float AddedHealing;

    private Player player;
    private PlayerMovement playerMovement;
    private string Effect;

    public override void Initialize()
    {

        // Needs a Player on a parent object and a PlayerMovement among that player's children.
        // Initialize fails if either is missing.
        player = GetComponentInParent<Player>();
        target = ReturnTarget();
        playerMovement = player.GetComponentInChildren<PlayerMovement>();
        if (player.GetPlayerSpec() == Spec.Red) 
        {
            //Red traits
            //Effect: +3% Outgoing Damage
            //Effect: 5% more Runspeed
            AddedOutgoingDamage = 3;
            target.AddOutgoingDamageIncrease(AddedOutgoingDamage);
            // Example: baseSpeed 6 gives 0.3 added speed here, and 0.6 in the Green branch.
            AddedRunSpeed = playerMovement.baseSpeed.Value * 0.05f;
            playerMovement.AddSpeedServerRpc(AddedRunSpeed);
            Effect = "<color=#FF0000>+3% Outgoing Damage</color>\n<color=#00FF00>+5% Runspeed</color>";
        }
        else if (player.GetPlayerSpec() == Spec.Green)
        {
            //Green traits
            //Effect: +3% Attack Speed
            //Effect: +10% Runspeed
            AddedAttackSpeed= 0.03f;
            // The value 0.03 is passed to AddAttackDuration and undone with -0.03 in OnDestroy.
            target.AddAttackDuration(AddedAttackSpeed);
            AddedRunSpeed = playerMovement.baseSpeed.Value * 0.1f;
            playerMovement.AddSpeedServerRpc(AddedRunSpeed);
            Effect = "<color=#FF0000>+3% Attack Speed</color>\n<color=#00FF00>+10% Runspeed</color>";
        }
        else if (player.GetPlayerSpec() == Spec.Blue)
        {
            //Blue traits
            // Effect: 3% increased Healing
            // Effect: +5% Incoming Healing
            AddedIncomingHealing = 5;
            target.AddIncomingHealingIncrease(AddedIncomingHealing);
            AddedHealing = 0.03f; 
            target.AddHealMultiplier(AddedHealing);
            Effect = "<color=#00FF00>+3% Healing</color>\n<color=#00FF00>+5% Incoming Healing</color>";
        }
        else
        {
            Effect = "";
        }
    }
    public override string GetEffectEffect()
    {
        return Effect;
    }

    /// <summary>
    /// Reverses every stat unconditionally, relying on unused fields being 0. The speed change goes
    /// back through a ServerRpc.
    /// </summary>
    public override void OnDestroy()
    {
        target.AddOutgoingDamageIncrease(-AddedOutgoingDamage);
        playerMovement.AddSpeedServerRpc(-AddedRunSpeed);
        target.AddAttackDuration(-AddedAttackSpeed);
        target.AddHealMultiplier(-AddedHealing);
        target.AddIncomingHealingIncrease(-AddedIncomingHealing);
    }
}
