/*
 * Base for damage-over-time effects. On the server, Initialize asks subclasses for a tick interval
 * and tick count, derives the total duration, then snapshots the source's damage, crit chance and
 * crit multiplier. Update counts down a per-tick timer and the shared remaining duration, deals
 * one tick each time the timer lapses, and removes the effect once either ticks or time run out.
 * The hooks are called in the order SetTickIntervalAndTicks, ChangeTicksAndDamageMultiplier,
 * CalculateBaseDamage and ApplyInitialEffect.
 */
using Unity.Netcode;
using UnityEngine;

[System.Serializable]
public abstract class DotEffectScript : EffectScript {
    protected NetworkVariable<float> tickInterval = new NetworkVariable<float>(0f);
    protected NetworkVariable<int> totalTicks = new NetworkVariable<int>(0);
    protected NetworkVariable<float> baseDamage = new NetworkVariable<float>(0f);
    /// <summary>
    /// This value is added to the duration as seconds, not multiplied by the tick interval.
    /// </summary>
    protected NetworkVariable<float> additionalTicks = new NetworkVariable<float>(0f);

    /// <summary>
    /// The timer, tick count and crit values live only on the server and are not synchronised;
    /// clients see just the network variables.
    /// </summary>
    protected float timer;
    protected int ticksRemaining;
    protected float critChance;
    protected float critMultiplier;
    protected float damageMultiplier = 1f; // Default multiplier

    public override void Initialize() {
        effectRemoved += EmptyMethod;
        SetSource();
        GetTarget();

        if (!IsServer || initialized.Value) return;

        SetTickIntervalAndTicks();
        timer = tickInterval.Value;
        ticksRemaining = totalTicks.Value;
        // For example, 5 ticks every 2 seconds plus 1 additional gives 11 seconds, yet the effect
        // ends at the fifth tick near 10 seconds because Update also stops when ticksRemaining
        // reaches zero.
        duration.Value = (totalTicks.Value * tickInterval.Value)+ additionalTicks.Value;
        remainingDuration.Value = duration.Value;

        ChangeTicksAndDamageMultiplier();

        // Outgoing damage is passed as a fraction, so 120 becomes 1.2; the base
        // CalculateBaseDamage ignores its inputs and returns 1.
        baseDamage.Value = CalculateBaseDamage(source.GetDamage(), source.GetOutgoingDamage() / 100f, GetOtherDamageBonusses());
        critChance = source.GetCritChance();
        critMultiplier = source.GetCritMulti();

        ApplyInitialEffect();

        initialized.Value = true;
    }

    protected virtual float GetOtherDamageBonusses()
    {
        return 1f;
    }

    protected virtual void SetTickIntervalAndTicks()
    {

    }

    protected virtual void ChangeTicksAndDamageMultiplier()
    {

    }

    protected virtual void ApplyInitialEffect() { }

    public override void Update() {
        if(initialized.Value && IsServer)
        {
            if(transform.parent == null)
            {
                Destroy(gameObject);
            }

            timer -= Time.deltaTime;
            remainingDuration.Value -= Time.deltaTime;
            // At most one tick fires per frame, and the timer resets to the full interval rather
            // than carrying over the overshoot.
            if (timer <= 0 && ticksRemaining > 0) {
                OnTick();
                timer = tickInterval.Value;
                ticksRemaining--;
            }

            if ((remainingDuration.Value <= 0 || ticksRemaining <= 0) && !destroyed.Value) {
                RemoveEffect();
            }
        }
    }

    protected virtual void OnTick() {
        // A crit happens when the roll is below critChance, so critChance acts as a 0 to 1
        // probability; damage is rounded up, so 4.2 becomes 5.
        float randomValue = Random.Range(0f, 1f);

        float tickDamage = baseDamage.Value;

        if(randomValue < critChance)
        {
            tickDamage *= critMultiplier;
        }

        target.TakeDamage((int)Mathf.Ceil(tickDamage), source);

        ApplyAdditionalEffects();
    }

    protected virtual float CalculateBaseDamage(float baseDamage, float outgoingDamageModifier, float OtherDotDamageBonusses) {
        return 1f;
    }

    protected virtual void ApplyAdditionalEffects() { }

    public override string GetEffectEffect()
    {
        return $"<color=#FF0000>{"Deals"} {baseDamage.Value} {"damage"} {"every"} {tickInterval.Value} {"seconds for"} {totalTicks.Value * tickInterval.Value} {"seconds."}</color>";
    }

    public override void RefreshRemainingDuration(int playerID)
    {
        // Refreshing restarts the full tick count, and the recomputed remaining duration leaves
        // out additionalTicks.
        ticksRemaining = totalTicks.Value;
        remainingDuration.Value = (ticksRemaining * tickInterval.Value);
        timer = tickInterval.Value;

        if(playerID != 0)
        {
            sourceID.Value = playerID;
        }
    }

    public void SetTickMultiplier(float additionalTicks)
    {
        this.additionalTicks.Value = additionalTicks;
    }

    public void SetDamageMultiplier(float multiplier)
    {
        damageMultiplier = multiplier;
    }

}
