/*
 * Bleed damage over time: one tick every 2 seconds, for 6 ticks plus the source's
 * BleedCountIncrease. Each tick deals base damage × outgoing modifier × 2.4 × DoT bonus, rounded
 * up. The protected overrides supply these values to the DotEffectScript base, and the static
 * members repeat the same math for previews.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MakeHimBleedBleed", menuName = "Effect Scripts/DotEffects/Bleed/MakeHimBleed")]
public class MakeHimBleedBleedEffect : DotEffectScript
{
	public static float baseTickInterval = 2;
	public static int baseTotalTickCount = 6;
	public static float bleedMultiplier = 2.4f;
	PlayerStatsFighter statsFighter;

	protected override void SetTickIntervalAndTicks()
	{
		// Only the server sets the tick values, and only before initialization.
		if (!IsServer || initialized.Value)
		{
			return;
		}

		tickInterval.Value = baseTickInterval;
		totalTicks.Value = baseTotalTickCount;
	}

	protected override void ChangeTicksAndDamageMultiplier()
	{
		if (!IsServer || initialized.Value)
		{
			return;
		}
		// statsFighter is assigned only here, on the server. Without a PlayerStatsFighter on the
		// source, the ticks and multiplier stay at their base values.
		statsFighter = source.GetComponent<PlayerStatsFighter>();
		if (statsFighter != null)
		{
			totalTicks.Value += statsFighter.BleedCountIncrease.Value;
			damageMultiplier += statsFighter.DotDmgBonus.Value;
		}
	}

	protected override float GetOtherDamageBonusses()
	{
		// Depends on statsFighter having been set by ChangeTicksAndDamageMultiplier.
		return statsFighter.DotDmgBonus.Value;
	}

	protected override float CalculateBaseDamage(float baseDamage, float outgoingDamageModifier, float OtherDotDamageBonusses)
	{
		return Mathf.Ceil(baseDamage * outgoingDamageModifier * bleedMultiplier * OtherDotDamageBonusses);
	}

	public static float CalculateTotalDuration(int bleedCountIncrease)
	{
		// Example: a BleedCountIncrease of 1 gives (6 + 1) × 2 = 14 seconds.
		return (baseTotalTickCount + bleedCountIncrease) * baseTickInterval;
	}

	public static float CalculateDamage(float baseDamage, float outgoingDamageModifier, float otherDotDamageBonusses)
	{
		// Example: damage 33, modifier 1.5 and bonus 1 give 118.8, rounded up to 119.
		return Mathf.Ceil(baseDamage * outgoingDamageModifier * bleedMultiplier * otherDotDamageBonusses);
	}

	public static string GetEffectPreview(CharacterStatsBaseClass stats, PlayerStatsFighter statsFighter)
	{
		// Outgoing damage is divided by 100 to turn the percentage into a multiplier.
		return $"<color=#FF0000>Deals {CalculateDamage(stats.GetDamage(), (stats.GetOutgoingDamage() / 100), statsFighter.DotDmgBonus.Value)} damage every {baseTickInterval} seconds for {CalculateTotalDuration(statsFighter.BleedCountIncrease.Value)} seconds.</color>";
	}
}
