/*
 * 60-second stacking effect that raises the fighter's AOE finisher bonus by 0.5 per stack and
 * lowers it by 0.5 for each stack lost.
 */
using UnityEngine;

public class ExtendedRangeEffectFighter : EffectScript
{
    static float baseDuration = 60f;
    PlayerStatsFighter playerStatsFighter;
    public override void Initialize()
    {
        // Found in the parent hierarchy before the server guard so clients can show the earned
        // multiplier.
        playerStatsFighter = GetComponentInParent<PlayerStatsFighter>();
        SetSource();
        if(!IsServer ||  initialized.Value){ return; }
        duration.Value = baseDuration;
        base.Initialize();
    }

    public override string GetEffectEffect()
    {
        return string.Format("{0}Earned AOE-Finisher-Multiplier: {1}{2}", EffectColors.damageColor, playerStatsFighter.GetAOEFinisherBonus(), EffectColors.endColor);
    }

    public override void AddStackAction()
    {
        playerStatsFighter.AddAOEFinisherBonus(0.5f);
    }

    public override void RemoveStackAction()
    {
        playerStatsFighter.AddAOEFinisherBonus(-0.5f);
    }

    public override void RemoveFullStackAction()
    {
        // Clearing all stacks sets the bonus straight to 1 instead of subtracting 0.5 per stack.
        playerStatsFighter.SetAOEDmgBonus(1);
    }
}
