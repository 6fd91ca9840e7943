/*
 * On the server's first initialization, roots a player by setting its combat state to Rooted, and
 * sets the state to None before destruction. Targets that are not players make the effect remove
 * itself.
 */
using Unity.Netcode;
using UnityEngine;

public class TrappedInHoneyEffect : EffectScript
{
    public override void Initialize()
    {
        target = ReturnTarget();

        if (!IsServer || initialized.Value) return;

        if (target.CharacterType != CharacterType.Player)
        {
            RemoveEffect();
            return;
        }

        target.combatState.Value = CombatStates.Rooted;

        base.Initialize();
    }


    public override void DoBeforeDestroy()
    {
        // Writes None, not whatever combat state the target had before it was rooted.
        target.combatState.Value = CombatStates.None;
    }
    public override string GetEffectEffect()
    {
        return EffectColors.damageColor + "Roots yourself in place." + EffectColors.endColor;
    }
}
