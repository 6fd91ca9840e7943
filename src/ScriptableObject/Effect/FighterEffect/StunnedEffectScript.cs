/*
 * Hard crowd control that sets the target's combat state to Stunned on the server before base
 * initialization; its tooltip text never changes.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "StunnedEffectScript", menuName = "Effect Scripts/CC/Hard/Stunned")]
public class StunnedEffectScript : HardCCEffectScript
{
    public override void Initialize()
    {
		if (!IsServer || initialized.Value)
		{
			return;
		}

        // The target is resolved only on the server, after the guard.
        target = ReturnTarget();

        target.combatState.Value = CombatStates.Stunned;

		base.Initialize();
	}

    public override string GetEffectEffect()
    {
        return $"{EffectColors.damageColor}" + $"You are stunned." + $"{EffectColors.endColor}";
    }
}
