/*
 * Soft crowd control that roots the target and breaks on damage after a 3-second grace period. It
 * also ends at once if 100017 is applied to the same target. The server subscribes to tookDamage
 * and onEffectApply in Initialize, and DoBeforeDestroy removes both subscriptions and resets the
 * combat state.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RootedEffectScript", menuName = "Effect Scripts/CC/Soft/Rooted")]
public class RootedEffectScript : SoftCCEffectScript
{
	bool initialDelayOver = false;
	float timer = 0;

	/// <summary>
	/// Assigned only on the server, in Initialize.
	/// </summary>
	protected EffectEventManager _eventManager;

	public override void Initialize()
	{
		target = ReturnTarget();

		if (!IsServer || initialized.Value)
		{
			return;
		}

		target.tookDamage += TookDamageCheck;

		target.combatState.Value = CombatStates.Rooted;

		_eventManager = FindObjectOfType<EffectEventManager>();
		_eventManager.onEffectApply += CheckIfImmunityOnApply;

		base.Initialize();
	}

	public void CheckIfImmunityOnApply(CharacterStatsBaseClass target, CharacterStatsBaseClass source, int effectID)
	{
		// onEffectApply fires for every character, so the target comparison keeps other
		// characters' events from ending this root.
		if (effectID == 100017 && target == this.target)
		{
			RemoveEffect();
		}
	}

	public override void Update()
    {
        base.Update();
		// Unlike the daze, this timer counts on every peer from the first Update, whether or not
		// the effect is initialized.
		if (timer < 3 && !initialDelayOver)
		{
			timer += Time.deltaTime;
			return;
		}
		if (timer >= 3 && !initialDelayOver)
		{
			initialDelayOver = true;
		}
    }

	public void TookDamageCheck(CharacterStatsBaseClass target, CharacterStatsBaseClass source, float damage)
	{
		// Damage taken during the first 3 seconds does not break the root.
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
			// Example: with timer at 1.6 the tooltip shows 1 second left.
			return $"{EffectColors.damageColor}" + $"{target.characterName} is rooted. Ends on damage after {Mathf.Round(3 - timer)} seconds." + $"{EffectColors.endColor}";
		}
		else
		{
			return $"{EffectColors.damageColor}" + $"{target.characterName} is rooted. Breaks on damage." + $"{EffectColors.endColor}";
		}
	}

    public override void DoBeforeDestroy()
    {
		target.combatState.Value = CombatStates.None;

		target.tookDamage -= TookDamageCheck;
		_eventManager.onEffectApply -= CheckIfImmunityOnApply;
	}
}
