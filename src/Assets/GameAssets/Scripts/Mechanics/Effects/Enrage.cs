/*
 * Ramps up the target's outgoing damage in steps: 2 more every 1.5 seconds, for 30 steps. It keeps
 * a running total of the bonus so that exactly that amount is removed before destruction, and the
 * tooltip changes once every step has been used.
 */
using Unity.Netcode;
using UnityEngine;

public class Enrage : EffectScript
{
    /// <summary>
    /// Counts the steps still to come. Thirty steps of 2 cap the bonus at 60, reached after about
    /// 45 seconds.
    /// </summary>
    private int DmgUpgrade = 30;
    private float timer;
    private float timerTillUpgrade = 1.5f;
    private int DmgIncreasePerUpgrade = 2;
    private int currentDMGBonus;
    private bool TierUpPhaseDone;
    public override void Initialize()
    {
        base.Initialize();
        timer = 0f;
        TierUpPhaseDone = false;

    }
    public override void Update()
    {
        if (transform.parent == null)
        {
            Destroy(gameObject);
        }
        if (DmgUpgrade > 0)
        {
            // The timer resets to 0 after each step, so any overshoot is dropped. For example, a
            // step at 1.52 seconds starts the next wait from 0.
            timer += Time.deltaTime;
            if (timer > timerTillUpgrade)
            {
                timer = 0;
                target.AddOutgoingDamageIncrease(DmgIncreasePerUpgrade);
                currentDMGBonus += DmgIncreasePerUpgrade;
                DmgUpgrade -= 1;
            }

        }
        // Once the counter reaches 0, the timer stops advancing and the tooltip shows only the
        // total gained.
        if (DmgUpgrade == 0) TierUpPhaseDone = true;
    }

    public override void DoBeforeDestroy()
    {
        // Subtracts the running total, which may be less than 60 if the effect ends early.
        target.AddOutgoingDamageIncrease(-currentDMGBonus);
    }

    public override string GetEffectEffect()
    {
        if (!TierUpPhaseDone)
        {
            return $"<color=#00FF00>Every {timerTillUpgrade} seconds: \n" +
               $"+{DmgIncreasePerUpgrade}% Outgoing Damage\n" +
               $"Gained Damage: {currentDMGBonus}%</color>";
        }
        else
        {
            return $"<color=#00FF00>Gained Damage: {currentDMGBonus}%</color>";
        }

    }
}
