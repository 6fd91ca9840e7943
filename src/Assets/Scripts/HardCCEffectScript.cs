/*
 * Crowd-control effect that, on the server, clears the target's combat state when it ends and
 * applies effect 100017 to the target through EffectEventManager. It listens to onEffectApply, so
 * if effect 100017 reaches the same target from elsewhere while this effect is active, it removes
 * itself early. effectApplied makes the follow-up application happen at most once.
 */
using System;
using Unity.Netcode;
using UnityEngine;

public class HardCCEffectScript : EffectScript
{
    protected EffectEventManager _eventManager;
    protected bool effectApplied = false;

    // Method to apply the effect
    public override void Initialize()
    {
        if (!IsServer || initialized.Value) return;

        _eventManager = FindObjectOfType<EffectEventManager>();

        _eventManager.onEffectApply += CheckIfImmunityOnApply;

        base.Initialize();
    }

    public override void Update()
    {
        base.Update();

        if (!IsServer || !initialized.Value) return;

        // Fires when under 0.1 seconds remain, before expiry removal; DoBeforeDestroy covers the
        // other removal paths.
        if (!effectApplied && remainingDuration.Value < 0.1f)
        {
            effectApplied = true;
            target.combatState.Value = CombatStates.None;

            _eventManager.AddEffectOnCharacterStatsBaseClass(target, source, 100017);
        }
    }

    public void CheckIfImmunityOnApply(CharacterStatsBaseClass target, CharacterStatsBaseClass source, int effectID)
    {
        if (!initialized.Value) return;

        if (effectID != 100017 || target != this.target || effectApplied || destroyed.Value) return;
        effectApplied = true;
        RemoveEffect();
    }

    public override void DoBeforeDestroy()
    {
        target.combatState.Value = CombatStates.None;

        if(_eventManager != null)
        {
            _eventManager.onEffectApply -= CheckIfImmunityOnApply;
        }

        if (!effectApplied)
        {
            _eventManager.AddEffectOnCharacterStatsBaseClass(target, source, 100017);
        }
    }

    public override string GetEffectEffect()
    {
        throw new NotImplementedException();
    }
}
