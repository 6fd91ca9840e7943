/*
 * Hard crowd control that sets the target's combat state to Dazed and breaks when the target takes
 * damage, but only after a 5-second grace period counted in Update. The server subscribes to
 * tookDamage and sets the state in Initialize; DoBeforeDestroy undoes both.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DazedEffect", menuName = "Effect Scripts/CC/Hard/Dazed")]
public class DazedEffectScript : HardCCEffectScript
{
	bool initialDelayOver = false;
	float timer = 0;

	public override void Initialize()
	{
		target = ReturnTarget();

		if (!IsServer || initialized.Value)
		{
			return;
		}

		target.combatState.Value = CombatStates.Dazed;

		target.tookDamage += TookDamageCheck;

		base.Initialize();

		// Right after base initialization, CheckIfImmunityOnApply is removed from onEffectApply
		// and effectApplied is set.
		_eventManager.onEffectApply -= CheckIfImmunityOnApply;
		effectApplied = true;
	}

	public override void Update()
    {
        base.Update();
		// Once initialized, the timer advances on every peer, so the tooltip countdown moves on
		// clients too.
		if (!initialized.Value)
		{
			return;
		}
		if (timer < 5 && !initialDelayOver)
		{
			timer += Time.deltaTime;
			return;
		}
		if (timer >= 5 && !initialDelayOver)
		{
			initialDelayOver = true;
		}
    }

	public void TookDamageCheck(CharacterStatsBaseClass target, CharacterStatsBaseClass source, float damage)
	{
		// Damage taken during the first 5 seconds does not end the daze.
		if (!initialDelayOver)
		{
			return;
		}
		RemoveEffect();
	}

	public override string GetEffectEffect()
    {
		if (!initialDelayOver)
		{
			// Example: with timer at 2.3 the tooltip shows 3 seconds left.
			return $"{EffectColors.damageColor}" + $"{target.characterName} is dazed. Ends on damage after {Mathf.Round(5 - timer)} seconds." + $"{EffectColors.endColor}";
		}
		else
		{
			return $"{EffectColors.damageColor}" + $"{target.characterName} is dazed. Breaks on damage." + $"{EffectColors.endColor}";
		}
	}

    public override void DoBeforeDestroy()
    {
		target.combatState.Value = CombatStates.None;

		target.tookDamage -= TookDamageCheck;
	}
}
