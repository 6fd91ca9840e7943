/*
 * Heals a player once per second for 25 ticks on the server. Each heal is a fraction of max HP
 * chosen by group size, scaled by a multiplier chosen by the instance difficulty. Targets that are
 * not players make the effect remove itself.
 */
using Unity.Netcode;
using UnityEngine;

public class HoneyHot : EffectScript
{
    private float tickInterval = 1f;
    private float TickCount = 25;
    private float timer;
    private float remainingTicks;
    private InstanceManager grizzlyCave;
    private float healAmount;
    private float healMultiplier;
    public override void Initialize()
    {
        base.Initialize();

        grizzlyCave = FindObjectOfType<InstanceManager>();
        target = ReturnTarget();
        // Starting the timer at tickInterval makes the first heal land on the server's first
        // Update, not after a full second.
        remainingTicks = TickCount;
        timer = tickInterval;
        // Tier1 gives a multiplier of 1, Tier2 gives 0.7 and Tier3 gives 0.4. Any other level
        // leaves the multiplier at 0, which turns every heal into 0.
        switch (grizzlyCave.difficultyLevel)
        {
            case GroupContentDifficultyLevel.Tier1:
                healMultiplier = 1;
                break;
            case GroupContentDifficultyLevel.Tier2:
                healMultiplier = 0.7f;
                break;
            case GroupContentDifficultyLevel.Tier3:
                healMultiplier = 0.4f;
                break;
        }
        // Solo heals 0.15 of max HP, Duo 0.10, and the three larger sizes 0.05. Any other size
        // leaves the fraction at 0.
        switch (grizzlyCave.groupSize)
        {
            case GroupSize.Solo:
                healAmount = 0.15f;
                break;
            case GroupSize.Duo:
                healAmount = 0.10f;
                break;
            case GroupSize.Trio:
                healAmount = 0.05f;
                break;
            case GroupSize.SmallGroup:
                healAmount = 0.05f;
                break;
            case GroupSize.LargeGroup:
                healAmount = 0.05f;
                break;
        }

        // Clients compute the amounts so the tooltip can show them, but only the server checks the
        // target and heals.
        if (!IsServer) return;

        if (target.CharacterType != CharacterType.Player)
        {
            RemoveEffect();
            return;
        }


    }

    public override void Update()
    {
        base.Update();
        if (!IsServer) return;
        timer += Time.deltaTime;

        if (remainingTicks > 0 && timer >= tickInterval)
        {
            timer = 0;
            // Max HP is read again on every tick. For example, Solo at Tier2 with 1000 max HP
            // gives round(0.15 * 0.7 * 1000) = 105 per tick, so 2625 over 25 ticks.
            target.RestoreHealth(Mathf.Round(healAmount * healMultiplier * (int)target.GetMaxHP()), source);
            remainingTicks--;
        }
    }

    public override string GetEffectEffect()
    {
        // The duration shown is 25 * 1 = 25 seconds.
        return string.Format("<color=#00FF00>Heals yourself by {0} every second for {1} seconds.</color>", Mathf.Round(healAmount * healMultiplier * (int)target.GetMaxHP()), TickCount*tickInterval);
    }
}
