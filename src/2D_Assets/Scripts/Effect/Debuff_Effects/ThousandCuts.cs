/*
 * Bleed effect whose tick count and per-tick damage are both raised by the source's DeepCutsTrait.
 * Update calls base.Update first, then on the server counts the timer down and deals one tick,
 * crit or normal, each time it expires. This Update neither decrements remainingDuration nor
 * removes the effect itself; it only stops dealing damage once ticksRemaining hits zero.
 */
using UnityEngine;

public class ThousandCuts : EffectScript
{
    /// <summary>
    /// Static, so a change to either value affects every ThousandCuts instance and its tooltip.
    /// </summary>
    public static float tickInterval = 3;
    public static int totalTicks = 6;

    private float timer;
    private int ticksRemaining;
    public float CritChance;
    public float CritMulti;
    private float BleedDmg = 1;
    float damageCalc;
    public DeepCutsTrait bleedPulses;
    public override void Initialize()
    {
        target = ReturnTarget();
        base.Initialize();
        bleedPulses = source.GetComponentInChildren<DeepCutsTrait>(true);
        timer = tickInterval;
        ticksRemaining = totalTicks + bleedPulses.BleedCountIncrease;
        remainingDuration.Value = (ticksRemaining * tickInterval);
        // BleedDMGIncrease of 0.2 makes the multiplier 1.2.
        BleedDmg = 1 + bleedPulses.BleedDMGIncrease;

        CritChance = source.GetCritChance();
        CritMulti = source.GetCritMulti();

        // Example: damage 10, outgoing 100, multiplier 1.2 gives round(10 × 1 × 3.5 × 1.2) = 42
        // per tick.
        damageCalc = Mathf.Round(source.GetDamage() * (source.GetOutgoingDamage() / 100) * 3.5f * BleedDmg);
    }

    public override void Update()
    {
        base.Update();
        if (!initialized.Value || !IsServer) return;
        timer -= Time.deltaTime;

        if (timer <= 0f)
        {
            if ((ticksRemaining > 0))
            {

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
    }

    public override string GetEffectEffect()
    {
        return $"<color=#FF0000>Deals {damageCalc} Damage every {tickInterval} seconds for {((totalTicks + bleedPulses.BleedCountIncrease) * tickInterval)} seconds.</color>";
    }
}
