/*
 * Debuff that adds 40 to both the target's incoming and outgoing damage increase when the server
 * initializes it, and subtracts the same 40 before it is destroyed.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BeesTier3", menuName = "Effect Scripts/StatusEffects/Debuffs/BeesTier3")]
public class BeesTier3 : EffectScript
{
    public override void Initialize()
    {
		// The target is resolved before the guard, so every peer has it for DoBeforeDestroy.
		target = ReturnTarget();
		if (!IsServer || initialized.Value)
		{
			return;
		}
		target.incomingDamageIncrease.Value += 40;
		target.outgoingDamageIncrease.Value += 40;
		base.Initialize();
    }

	public override void DoBeforeDestroy()
	{
		target.incomingDamageIncrease.Value -= 40;
		target.outgoingDamageIncrease.Value -= 40;
	}

	public override string GetEffectEffect()
	{
        return $"<color=#FF0000> + 40% Outgoing Damage\n+ 40% Incoming Damage</color>";
	}

}
