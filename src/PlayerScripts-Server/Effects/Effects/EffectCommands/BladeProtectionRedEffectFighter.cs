/*
 * Stacking 30-second buff that lowers the source's incoming damage by bladeProtectionTier per
 * stack and gives the whole amount back when the effect is destroyed.
 */
using Unity.Netcode;
using UnityEngine;

public class BladeProtectionRedEffectFighter : EffectScript
{
    static float baseDuration = 30f;
    PlayerStatsFighter playerStatsFighter;
    public override void Initialize()
    {
        SetSource();
        // Cached before the server guard so GetEffectEffect can read the tier on clients too.
        playerStatsFighter = source.GetComponent<PlayerStatsFighter>();
        if(!IsServer || initialized.Value){ return; }
        duration.Value = baseDuration;
        base.Initialize();
    }

    public override void DoBeforeDestroy(){
        // Gives back tier times stacks in one call, e.g. tier 2 with 3 stacks adds 6; this matches
        // the stacks only while the tier stayed the same.
        source.AddIncomingDamageIncrease(playerStatsFighter.bladeProtectionTier.Value * stackCount.Value);
    }

    public override void AddStackAction()
    {
        source.AddIncomingDamageIncrease(-playerStatsFighter.bladeProtectionTier.Value);
    }

    public override string GetEffectEffect()
    {
        return string.Format("{0}-{1}% Incoming Damage{2}", EffectColors.effectColor, stackCount.Value*playerStatsFighter.bladeProtectionTier.Value, EffectColors.endColor);
    }
}
