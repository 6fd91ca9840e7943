/*
 * Server-side stacking buff that lengthens the source's attack duration by 0.03 per stack.
 * Initialize sets a 20-second duration once on the server, and the stack actions push the change
 * onto the source. Update counts the timer down each frame. When the timer drops below zero, it
 * either removes the whole effect (source out of combat) or drops one stack and restarts the timer
 * through SetRemainingDuration and CalcDuration.
 */
using Unity.Netcode;
using UnityEngine;

public class AgilityEffectFighter : EffectScript{

    public override void Initialize(){
        SetSource();
        // SetSource runs on every peer so clients can resolve source; only the server sets the
        // duration, and only the first time.
        if(!IsServer ||  initialized.Value){ return; }
        duration.Value = baseDuration;
        base.Initialize();
    }
    public override string GetEffectEffect(){
        // Shows three percent per stack, e.g. 4 stacks render as "-12% Attack Duration".
        return string.Format("{0}-{1}% Attack Duration{2}", EffectColors.effectColor, stackCount.Value*3, EffectColors.endColor);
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
        if(source == null && target == null){
            Destroy(gameObject);
        }
    }

    public override void AddStackAction()
    {
        source.AddAttackDuration(0.03f);
    }
    public override void RemoveStackAction()
    {
        source.AddAttackDuration(-0.03f);
    }

    public override void RemoveFullStackAction()
    {
        // Clearing every stack reverses the whole sum at once, e.g. 5 stacks give
        // AddAttackDuration(-0.15).
        source.AddAttackDuration(-0.03f*stackCount.Value);
    }

    public override void SetRemainingDuration()
    {
        remainingDuration.Value = CalcDuration(source.GetComponent<PlayerStatsFighter>());
    }

    static float baseDuration = 20f;
    public static float CalcDuration(PlayerStatsFighter statsFighter)
    {
        if(statsFighter == null){ 
            return baseDuration;
        }
        // E.g. OffensiveBuffDuration 5 gives 25 seconds; a missing stats component falls back to
        // the 20-second base.
        return baseDuration + statsFighter.OffensiveBuffDuration;
    }
}
