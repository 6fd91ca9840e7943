/*
 * Periodic damage effect with the same server-side tick loop as a fixed-count damage over time.
 * The tick count is extended by the source's DeepCutsTrait, which is found among the source's
 * children, inactive ones included. Initialize has no server guard, so every instance computes the
 * snapshot values, but only the server counts down and deals damage. When the ticks run out, the
 * effect removes itself.
 */
using Unity.Netcode;
using UnityEngine;

public class ScathingLight : EffectScript
{
    private float timer;
    private int ticksRemaining;
    public float CritChance;
    public float CritMulti;
    public float tickInterval = 2;
    public int totalTicks = 13;
    float damageCalc;
    public DeepCutsTrait bleedPulsesTrait;

    public override void Initialize()
    {
        target = ReturnTarget();
        base.Initialize();
        bleedPulsesTrait = source.GetComponentInChildren<DeepCutsTrait>(true);
        // Example: 13 base ticks plus a BleedCountIncrease of 2 gives 15 ticks, and at 2 seconds
        // each that is 30 seconds of remaining duration.
        ticksRemaining = totalTicks + bleedPulsesTrait.BleedCountIncrease;
        remainingDuration.Value = (ticksRemaining * tickInterval);
        timer = tickInterval;

        CritChance = source.GetCritChance();
        CritMulti = source.GetCritMulti();

        // Base damage times outgoing percent divided by 100, scaled by 1.5 and rounded, taken once
        // for all ticks.
        damageCalc = Mathf.Round(source.GetDamage() * (source.GetOutgoingDamage() / 100) * 1.5f);
    }

    public override void Update()
    {
        if (!initialized.Value || !IsServer) return;

        if (transform.parent == null)
        {
            Destroy(gameObject);
        }

        timer -= Time.deltaTime;
        remainingDuration.Value -= Time.deltaTime;

        if (timer <= 0f)
        {
            if ((ticksRemaining > 0))
            {

                // Random.Range(0, 1) below CritChance means a crit, so a chance of 0.25 crits on
                // about a quarter of ticks.
                if (Random.Range(0f, 1f) < CritChance)
                {
                    var damage = Mathf.Ceil(damageCalc * CritMulti);
                    target.TakeDamage((int)damage, source);
                }
                else
                {
                    var damage = Mathf.Ceil(damageCalc);
                    target.TakeDamage((int)damage, source);
                }

                timer = tickInterval;
                ticksRemaining--;
            }
        }

        if (ticksRemaining == 0)
        {
            RemoveEffect();
        }
    }

    public override string GetEffectEffect()
    {
        // The duration is recomputed from the trait's current BleedCountIncrease, not from the
        // tick count stored at initialization.
        return $"<color=#FF0000>Deals {damageCalc} Damage every {tickInterval} seconds for {((totalTicks + bleedPulsesTrait.BleedCountIncrease) * tickInterval)} seconds.</color>";
    }
}
