/*
 * Keeps its target free of crowd control for ten seconds. Each frame on the server it resets the
 * target's combat state to None, and for players it also clears the skill manager's crowd-control
 * flag. Any crowd control applied while it lasts is therefore undone on the next frame.
 */
using UnityEngine;

public class CCImmunityEffectScript : EffectScript
{
    private PlayerSkillManager generalCombat;

    private static float baseDuration = 10f;

    public override void Initialize()
    {
        SetSource();
        // SetSource runs on every peer so source resolves on clients too; only the server sets the
        // duration, and only once.
        if (!IsServer || initialized.Value) return;
        duration.Value = baseDuration;
        base.Initialize();
    }

    public override string GetEffectEffect()
    {
        return $"{EffectColors.healColor}Immune to any form of Crowd-Control effects{EffectColors.endColor}";
    }

    public override void Update()
    {
        base.Update();
        if (!IsServer) return;

        if(target == null)
        {
            target = ReturnTarget();
        }

        if (target.combatState.Value != CombatStates.None)
            target.combatState.Value = CombatStates.None;

        if (target.CharacterType == CharacterType.Player)
        {
            if (generalCombat == null)
            {
                generalCombat = target.GetComponent<PlayerSkillManager>();
            }

            if (generalCombat.isCCed.Value)
                generalCombat.isCCed.Value = false;
        }
    }

}
