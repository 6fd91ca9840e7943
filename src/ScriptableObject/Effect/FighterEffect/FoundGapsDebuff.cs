/*
 * Debuff that raises the target's incoming damage by the source's findingGapsTier, in percent, for
 * 20 seconds. The tier is read on every peer for the tooltip, while the stat change and duration
 * are set on the server.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FoundGapsDebuff", menuName = "Effect Scripts/Combat/Debuff/FoundGaps")]
public class FoundGapsDebuff : EffectScript
{
	static float baseDuration = 20;

	float incDmgIncrease = 0;
	public PlayerStatsFighter stats;
    

	public override void Initialize()
	{
		SetSource();
		stats = source.GetComponent<PlayerStatsFighter>();
		// Read before the server guard, so clients have the value for GetEffectEffect, and
		// DoBeforeDestroy subtracts the amount that was added.
		incDmgIncrease = stats.findingGapsTier.Value;
		GetTarget();

		if (!IsServer || initialized.Value)
		{
			return;
		}

		duration.Value = baseDuration;

		// Remaining time starts at the full 20 seconds, with no buff-duration bonus applied.
		remainingDuration.Value = duration.Value;

		target.incomingDamageIncrease.Value += incDmgIncrease;
		initialized.Value = true;
	}
	public override void DoBeforeDestroy()
	{
		target.incomingDamageIncrease.Value -= incDmgIncrease;
	}

	public override string GetEffectEffect()
	{
		return $"{EffectColors.damageColor}" + $"Increases Incoming Damage by {incDmgIncrease}%." + $"{EffectColors.endColor}"; 
	}

	public static string GetEffectPreview(PlayerStatsFighter statsFighter)
	{
		// Shows no preview while findingGapsActive is false.
		if (!statsFighter.findingGapsActive.Value)
		{
            return string.Empty;
        }
		return $"{EffectColors.healColor}" + $"Increases Incoming Damage by {statsFighter.findingGapsTier.Value}%." + $"{EffectColors.endColor}\n" + $"{EffectColors.durationColor}" + $"Duration: {CalcDuration()}s" + $"{EffectColors.endColor}";
	}

	/// <summary>
	/// The duration has no modifiers; it is always baseDuration.
	/// </summary>
	public static float CalcDuration()
	{
		return baseDuration;
	}
}
