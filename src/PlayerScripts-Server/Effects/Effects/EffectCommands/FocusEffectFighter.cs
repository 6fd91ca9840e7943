/*
 * 60-second stacking effect that raises the fighter's single-target finisher bonus by 0.5 per
 * stack and lowers it by 0.5 for each stack lost.
 */
using UnityEngine;

public class FocusEffectFighter : EffectScript
{
    static float baseDuration = 60f;
    PlayerStatsFighter playerStatsFighter;
    public override void Initialize()
    {
        SetSource();
        // Passing true includes inactive parent objects in the search; the lookup runs before the
        // server guard so clients can show the tooltip.
        playerStatsFighter = GetComponentInParent<PlayerStatsFighter>(true);
        if(!IsServer ||  initialized.Value){ return; }
        duration.Value = baseDuration;
        base.Initialize();
    }

    public override string GetEffectEffect()
    {
        return string.Format("{0}Earned ST-Finisher-Multiplier: {1}{2}", EffectColors.damageColor, playerStatsFighter.GetSTFinisherBonus(), EffectColors.endColor);
    }

    public override void AddStackAction()
    {
        playerStatsFighter.AddSTFinisherBonus(0.5f);
    }

    public override void RemoveStackAction()
    {
        playerStatsFighter.AddSTFinisherBonus(-0.5f);
    }

    public override void RemoveFullStackAction()
    {
        // Clearing all stacks sets the bonus straight to 1 instead of subtracting per stack.
        playerStatsFighter.SetSTDmgBonus(1);
    }
}
