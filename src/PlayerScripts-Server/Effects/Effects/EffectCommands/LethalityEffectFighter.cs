/*
 * Stacking 20-second buff that adds 5 outgoing damage per stack to the target. Update counts the
 * timer down each frame on the server. At expiry, it removes the whole effect when the source's
 * combatWithTimeActive is false; otherwise it removes one stack and restarts the timer with
 * CalcDuration, so stacks fall away one at a time during combat.
 */
using Unity.Netcode;
using UnityEngine;

public class LethalityEffectFighter : EffectScript
{
    static float baseDuration = 20f;
    public override void Initialize()
    {
        SetSource();
        if(!IsServer ||  initialized.Value){ return; }
        duration.Value = baseDuration;
        base.Initialize();
    }

    public override void Update(){
        if(!initialized.Value || !IsServer){ return; }
        if(transform.parent == null){
            Destroy(gameObject);
        }
        if(defaultEffectData.hasDuration){
            remainingDuration.Value -= Time.deltaTime;
            if(remainingDuration.Value < 0){
                // check if still in combat otherwise dont remove stack
                if(!destroyed.Value && !source.GetComponent<PlayerStatsFighter>().combatWithTimeActive.Value){
                    RemoveEffect();
                }
                else if (!destroyed.Value){
                    RemoveStack();
                    SetRemainingDuration();
                }
            }
        }
        // Cleans up when both source and target references are gone.
        if(source == null && target == null){
            Destroy(gameObject);
        }
    }
    public override string GetEffectEffect()
    {
        return EffectColors.effectColor + string.Format("+{0}% Outgoing Damage{1}", stackCount.Value*5, EffectColors.endColor);
    }

    public override void AddStackAction()
    {
        target.AddOutgoingDamageIncrease(5);
    }

    public override void RemoveStackAction()
    {
        target.AddOutgoingDamageIncrease(-5);
    }

    public override void RemoveFullStackAction()
    {
        // Reverses every stack at once, e.g. 4 stacks give -20.
        target.AddOutgoingDamageIncrease(-5*stackCount.Value);
    }

    public override void SetRemainingDuration()
    {
        remainingDuration.Value = CalcDuration(source.GetComponent<PlayerStatsFighter>());
    }

    public static float CalcDuration(PlayerStatsFighter statsFighter)
    {
        if(statsFighter == null){ 
            return baseDuration;
        }
        // E.g. an OffensiveBuffDuration of 5 gives 25 seconds; no stats component falls back to
        // 20.
        return baseDuration + statsFighter.OffensiveBuffDuration;
    }
}
