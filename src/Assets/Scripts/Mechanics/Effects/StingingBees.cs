/*
 * Damages a player on the server for 5% of max HP, truncated to an int, each time more than 3
 * seconds have passed. Targets that are not players make the effect remove itself.
 */
using Unity.Netcode;
using UnityEngine;

public class StingingBees : EffectScript
{
    private float tickInterval = 3;
    private float timer;

    public override void Initialize()
    {
        base.Initialize();
        if (!IsServer) return;
        if (target.CharacterType != CharacterType.Player)
        {
            RemoveEffect();
            return;
        }
        // Starts at the interval, so the first sting comes as soon as any frame time pushes the
        // timer past 3.
        timer = tickInterval;
    }
    public override void Update()
    {
        if (!IsServer) return;
        base.Update();
        timer += Time.deltaTime;
        if (timer > tickInterval)
        {
            // For example, 1000 max HP gives 50 damage every 3 seconds. The cast drops any
            // fraction.
            int damage = (int)(target.GetMaxHP() * 0.05f);
            target.TakeDamage(damage, source);
            timer = 0;
        }
    }

    public override string GetEffectEffect()
    {
        return $"{EffectColors.damageColor} Deals {(int)target.GetMaxHP() * 0.05f} damage every {tickInterval} seconds.{EffectColors.endColor}";
    }
}
