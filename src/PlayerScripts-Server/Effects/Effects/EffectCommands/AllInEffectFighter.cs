/*
 * Server-side all-in buff on the source. It doubles outgoing damage, applies a 0 incoming-healing
 * multiplier and a 1.1 incoming-damage multiplier through three named buffs, and watches for enemy
 * deaths. Initialize applies the buffs and subscribes CheckIfEnemyDead to the global enemy-dead
 * event. That handler records one kill credited to the source and then unsubscribes.
 * DoBeforeDestroy removes the buffs, adds effect 100011 to the source, and shifts the remaining
 * cooldown of the active skill with ID 100014 depending on whether a kill was recorded.
 */
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class AllInEffectFighter : EffectScript
{
    /// <summary>
    /// These IDs are what RemoveBuff uses in DoBeforeDestroy to take off exactly the buffs applied
    /// here.
    /// </summary>
    private string damageBuffID = "DamageBuffAllInFighter";
    private string incomingHealingBuffID = "IncHealAllInFighter";
    private string incomingDamageBuffID = "IncomingDamageBuffAllInFighter";
    /// <summary>
    /// Set only by CheckIfEnemyDead and read at teardown.
    /// </summary>
    bool enemyDied;
    public override void Initialize()
    {
        SetSource();
        if(!IsServer ||  initialized.Value){ return; }
        // E.g. 10 seconds plus an OffensiveBuffDuration of 4 gives 14.
        duration.Value = staticDuration + source.GetComponent<PlayerStatsFighter>().OffensiveBuffDuration;
        source.ApplyBuff(Stat.StatType.OutgoingDamage, 2f, damageBuffID);
        source.ApplyBuff(Stat.StatType.IncomingHealing, 0, incomingHealingBuffID);
        source.ApplyBuff(Stat.StatType.IncomingDamage, 1.1f, incomingDamageBuffID);


        GameEventsManager.Instance.onEnemyDead += CheckIfEnemyDead;
        base.Initialize();
    }
    public override void SetRemainingDuration()
    {
        remainingDuration.Value = CalcDuration(source.GetComponent<PlayerStatsFighter>());
    }

    void CheckIfEnemyDead(List<CharacterStatsBaseClass> players, Areas areas, EnemyType enemyType, string enemyName, int entityID)
    {
        // Only kills whose credited player list contains the source count; unsubscribing after the
        // first one means later kills do nothing more.
        if (players.Contains(source))
        {
            enemyDied = true;
            GameEventsManager.Instance.onEnemyDead -= CheckIfEnemyDead;
        }
    }

    public override void DoBeforeDestroy()
    {
        source.RemoveBuff(damageBuffID);
        source.RemoveBuff(incomingHealingBuffID);
        source.RemoveBuff(incomingDamageBuffID);
        FindObjectOfType<EffectEventManager>().AddEffectOnCharacterStatsBaseClass(source, source, 100011);
        PlayerSkillManager playerSkillManager = source.GetComponent<PlayerSkillManager>();
        ActiveSkillClass activeSkillClass =  playerSkillManager.activeSkills.Find(s => s.skill.SkillID == 100014);

        if(enemyDied){
            // With a kill, a running cooldown shrinks by a quarter of the skill's cooldown, e.g.
            // 40 becomes -10; a cooldown of 0 is left as it is.
            if(activeSkillClass.GetCooldown() != 0){
                playerSkillManager.AddRemainingCooldown(activeSkillClass.skill, -(activeSkillClass.GetCooldown()*0.25f));
            }
        }
        else{
            // Without a kill, the remaining cooldown is first set through SetRemainingCooldown and
            // then lowered by three quarters of the cooldown, e.g. 40 gives -30.
            playerSkillManager.SetRemainingCooldown(activeSkillClass.skill);
            playerSkillManager.AddRemainingCooldown(activeSkillClass.skill, - (activeSkillClass.GetCooldown()*0.75f));
        }
    }

    static float staticDuration = 10f;

    public override string GetEffectEffect()
    {
        return EffectColors.damageColor +"x2 Damage\nx0 Incoming Healing\nx1.1 Incoming Damage\nIf the target dies during these 10 seconds and you were involved, reduce the cooldown of Furious by 25%. If not, increase it by 25%. If no cooldown is active, set the cooldown to 75%\nAfter expiration, gain the Exhausted buff." + EffectColors.endColor;
    }

    /// <summary>
    /// Static so the value can be shown before the effect exists; the last line adds the duration
    /// from CalcDuration.
    /// </summary>
    public static string GetEffectPreview(PlayerStatsFighter statsFighter){
        return EffectColors.healColor + "x2 Damage" + EffectColors.endColor + "\n" + EffectColors.damageColor + "x0 Incoming Healing\nx1.1 Incoming Damage" + EffectColors.endColor + "\n" + EffectColors.damageColor + "If the target dies during these 10 seconds and you were involved, reduce the cooldown of Furious by 25%. If not, increase it by 25%. If no cooldown is active, set the cooldown to 75%" + EffectColors.endColor + "\n" + EffectColors.damageColor + "After expiration, gain the Exhausted buff." + EffectColors.endColor 
        + "\n" + string.Format("{0}Duration: {1}{2}", EffectColors.healColor, CalcDuration(statsFighter), EffectColors.endColor);
    }
    /// <summary>
    /// statsFighter must not be null here; unlike the other CalcDuration helpers, there is no
    /// base-duration fallback.
    /// </summary>
    public static float CalcDuration(PlayerStatsFighter statsFighter){
        return staticDuration + statsFighter.OffensiveBuffDuration;
    }
}
