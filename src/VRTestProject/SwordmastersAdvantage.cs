/*
 * Ten-second buff whose bonuses depend on the parent player's spec. Blue gets a heal multiplier
 * and crit chance, Green gets an attack-duration change, lower incoming damage and crit chance,
 * and Red gets crit multiplier and crit chance. Every applied amount is added to a matching field,
 * and OnDestroy subtracts all five, which leaves zero-valued fields without effect. The spec is
 * saved at initialization, so the description keeps matching what was applied even if the player's
 * spec changes afterwards.
 */
using UnityEngine;

public class SwordmastersAdvantage : EffectScript
{
    private Player player;
    private float critMagReceived;
    private float critChanceReceived;
    private float attackSpeedReceived;
    private float healReceived;
    private float incDamageReceived;
    private Spec saveSpec;

    public override void Initialize()
    {
        // Overwrites the remaining duration to 10 seconds every time Initialize runs.
        remainingDuration.Value = 10;
        player = GetComponentInParent<Player>();
        target = ReturnTarget();
        saveSpec = player.GetPlayerSpec();
        // No default case, so any other spec applies nothing and the description falls back to an
        // empty colored string.
        switch (player.GetPlayerSpec())
        {
            case Spec.Blue:
                //Blue traits
                // + A lot of healing
                // + Critical Chance
                target.AddHealMultiplier(0.5f);
                // The fields start at 0 and Initialize adds once, so each ends up equal to the
                // amount applied.
                healReceived += 0.5f;
                target.AddCritChanceIncrease(0.2f);
                critChanceReceived += 0.2f;
                break;
            case Spec.Green:
                //Green traits
                // + Attack Speed
                // + Critical Chance
                // + A bit of Defence
                target.AddAttackDuration(0.15f);
                attackSpeedReceived += 0.15f;
                // Stored as -10 so that OnDestroy's subtraction adds the 10 back.
                target.AddIncomingDamageIncrease(-10);
                incDamageReceived += -10;
                target.AddCritChanceIncrease(0.05f);
                critChanceReceived += 0.05f;
                break;
            case Spec.Red:
                //Red traits
                // + Crit Magnitude
                // + Critical Chance
                target.AddCritMultiIncrease(0.45f);
                critMagReceived += 0.45f;
                target.AddCritChanceIncrease(0.08f);
                critChanceReceived += 0.08f;
                break;
            
                
        }
    }
    /// <summary>
    /// Order does not matter here; each call undoes one independent stat.
    /// </summary>
    public override void OnDestroy()
    {
        target.AddHealMultiplier(-healReceived);
        target.AddCritChanceIncrease(-critChanceReceived);
        target.AddAttackDuration(-attackSpeedReceived);
        target.AddIncomingDamageIncrease(-incDamageReceived);
        target.AddCritMultiIncrease(-critMagReceived);
    }
    public override string GetEffectEffect()
    {
        switch (saveSpec)
        {
            case Spec.Blue:
                return "<color=#00FF00>+x0.5 Heal\n+20% Critical Chance</color>";
            case Spec.Green:
                return "<color=#00FF00>+15% Attack-Speed\n-10% Incoming Damage\n+5% Critical Chance</color>";
            case Spec.Red:
                return "<color=#00FF00>+0.45 Critical Multiplier\n+8% Critical Chance</color>";
            default:
                return "<color=#00FF00></color>";
        }
    }
}
