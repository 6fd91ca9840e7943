/*
 * Stacking debuff for enemies only, whose incoming and outgoing damage increase doubles with each
 * stack. Initialize removes it from any target that is not an enemy, AddStackAction replaces the
 * old bonus with the new one, and DoBeforeDestroy subtracts whatever bonus is current.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BeesGrizzleClawStacks", menuName = "Effect Scripts/StatusEffects/Debuffs/BeesGrizzleClawStacks")]
public class BeesGrizzleClawStacks : EffectScript
{
	private int increase;

    public override void Initialize()
    {
		if (!IsServer || initialized.Value)
		{
			return;
		}

        target = ReturnTarget();

		if (target.CharacterType != CharacterType.Enemy)
		{
			RemoveEffect();
			return;
		}

		// increase starts at 0, so this adds nothing unless AddStackAction has already set it.
		target.incomingDamageIncrease.Value += increase;
		target.outgoingDamageIncrease.Value += increase;

		base.Initialize();
    }

	public override void AddStackAction()
	{
		target.incomingDamageIncrease.Value -= increase;
		target.outgoingDamageIncrease.Value -= increase;
		// Stacks 1, 2 and 3 give 10, 20 and 40. Stack 0 gives 0, because the power 0.5 truncates
		// to 0. Subtracting first keeps only one bonus applied.
		increase = 10 * (int)Mathf.Pow(2, stackCount.Value - 1);
		target.incomingDamageIncrease.Value += increase;
		target.outgoingDamageIncrease.Value += increase;
	}

	public override void DoBeforeDestroy()
	{
		target.incomingDamageIncrease.Value -= increase;
		target.outgoingDamageIncrease.Value -= increase;
	}

	public override string GetEffectEffect()
	{
        return $"{EffectColors.damageColor}" + $" +{increase}% Outgoing Damage\n" + $"+{increase}% Incoming Damage" + $"</color>";
	}
}
