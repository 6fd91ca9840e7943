/*
 * Debuff that adds 20 to both the target's incoming and outgoing damage increase when the server
 * initializes it, and subtracts the same 20 before it is destroyed.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BeesTier2", menuName = "Effect Scripts/StatusEffects/Debuffs/BeesTier2")]
public class BeesTier2 : EffectScript
{
    public override void Initialize()
    {
		// The target is resolved before the guard, so every peer has it for DoBeforeDestroy.
		target = ReturnTarget();
		if (!IsServer || initialized.Value)
		{
			return;
		}
		target.incomingDamageIncrease.Value += 20;
		target.outgoingDamageIncrease.Value += 20;
		base.Initialize();
    }

	public override void DoBeforeDestroy()
	{
		target.incomingDamageIncrease.Value -= 20;
		target.outgoingDamageIncrease.Value -= 20;
	}

	public override string GetEffectEffect()
	{
        return $"<color=#FF0000> + 20% Outgoing Damage\n+ 20% Incoming Damage</color>";
	}

}
