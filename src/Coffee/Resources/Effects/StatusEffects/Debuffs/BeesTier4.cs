/*
 * Debuff that adds 80 to both the target's incoming and outgoing damage increase when the server
 * initializes it, and subtracts the same 80 before it is destroyed.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BeesTier4", menuName = "Effect Scripts/StatusEffects/Debuffs/BeesTier4")]
public class BeesTier4 : EffectScript
{
    public override void Initialize()
    {
		// The target is resolved before the guard, so every peer has it for DoBeforeDestroy.
		target = ReturnTarget();
		if (!IsServer || initialized.Value)
		{
			return;
		}
		target.incomingDamageIncrease.Value += 80;
		target.outgoingDamageIncrease.Value += 80;
		base.Initialize();
    }

	public override void DoBeforeDestroy()
	{
		target.incomingDamageIncrease.Value -= 80;
		target.outgoingDamageIncrease.Value -= 80;
	}

	public override string GetEffectEffect()
	{
        return $"<color=#FF0000> + 80% Outgoing Damage\n+ 80% Incoming Damage</color>";
	}

}
