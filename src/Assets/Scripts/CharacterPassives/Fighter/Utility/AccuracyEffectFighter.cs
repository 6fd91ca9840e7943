/*
 * A stacking buff that adds 0.01 critical chance per stack to its target, shown as one percent per
 * stack. On the server, Initialize sets a 30-second base duration before the base setup, and
 * Update counts the remaining time down each frame. When that time runs out, the whole effect is
 * removed, unless the source's PlayerStatsFighter has combatWithTimeActive set. In that case a
 * single stack is dropped and the timer restarts at the base plus the source's
 * OffensiveBuffDuration.
 */
using UnityEngine;

public class AccuracyEffectFighter : EffectScript
{
    public override void Initialize()
    {
        SetSource();
        // Clients only resolve the source. The duration is written once, by the server.
        if (!IsServer || initialized.Value) { return; }
        duration.Value = 30;
        base.Initialize();
    }

    public override void Update()
    {
        if (!initialized.Value || !IsServer) { return; }

        //if the effect has no parent, destroy the effect
        if (transform.parent == null)
        {
            Destroy(gameObject);
        }

        if (defaultEffectData.hasDuration)
        {
            remainingDuration.Value -= Time.deltaTime;

            if (remainingDuration.Value < 0)
            {
                if(!destroyed.Value && (source == null || !source.GetComponent<PlayerStatsFighter>().combatWithTimeActive.Value))
                {
                    RemoveEffect();
                }
                else if(!destroyed.Value)
                {
                    RemoveStack();
                    SetRemainingDuration();
                }
            }
        }
        //if source and target is null, destroy the effect
        if (source == null && target == null)
        {
            Destroy(gameObject);
        }
    }

    public override string GetEffectEffect()
    {
        return $"{EffectColors.effectColor}+{stackCount.Value}%" + " Critical Chance" + EffectColors.endColor;
    }

    public override void AddStackAction()
    {
        target.AddCritChanceIncrease(0.01f);
    }

    public override void RemoveStackAction()
    {
        target.AddCritChanceIncrease(-0.01f);
    }

    public override void RemoveFullStackAction()
    {
        // Clears every stack's bonus at once; for example, 5 stacks subtract 0.05.
        target.AddCritChanceIncrease(-0.01f * stackCount.Value);
    }

    public override void SetRemainingDuration()
    {
        remainingDuration.Value = duration.Value + source.GetComponent<PlayerStatsFighter>().OffensiveBuffDuration;
    }

}
