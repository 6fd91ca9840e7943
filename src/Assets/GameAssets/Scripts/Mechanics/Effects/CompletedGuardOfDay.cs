/*
 * Unlocks Sword of the Dawn in the first skill slot and empties the second slot. The effect stays
 * subscribed to the Swordmaster's crit event until the owning player crits, and then it clears
 * both slots. No OnDestroy override is shown, so the slots keep these values until that crit
 * happens.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class CompletedGuardOfDay : EffectScript
{
    PlayerCombatSwordmaster combatSwordmaster;
    PlayerStatsSwordmaster statsSwordmaster;




    public override void Initialize()
    {

        combatSwordmaster = GetComponentInParent<PlayerCombatSwordmaster>();
        statsSwordmaster = GetComponentInParent<PlayerStatsSwordmaster>();
        StartCoroutine(UseLater());
        target = GetComponentInParent<PlayerStats>();
        // This handler is removed only inside EndEffect, and only once a crit from this effect's
        // own player arrives.
        statsSwordmaster.SwordMasterCritted += EndEffect;
        // These slots are set straight away in Initialize, not after the coroutine's delay.
        combatSwordmaster.skillAbleToPlay = PlayerCombatSwordmaster.AbleToPlaySkills.SwordOfTheDawn;
        combatSwordmaster.skillsAbleToPlaySlot2 = PlayerCombatSwordmaster.AbleToPlaySkills.None;
    }
    IEnumerator UseLater()
    {
        yield return new WaitForSeconds(0.02f);




    }
    public void EndEffect(Player player)
    {
        // Crits reported for any other Player are ignored, and the subscription stays in place for
        // them.
        if (player == GetComponentInParent<Player>())
        {
            combatSwordmaster.skillAbleToPlay = PlayerCombatSwordmaster.AbleToPlaySkills.None;
            combatSwordmaster.skillsAbleToPlaySlot2 = PlayerCombatSwordmaster.AbleToPlaySkills.None;
            statsSwordmaster.SwordMasterCritted -= EndEffect;

        }

    }


    public override string GetEffectEffect()
    {
        return "<color=#FFFFFF>Your next skill will crit and your Sword of the Dawn Skill is unlocked.</color>";
    }

}
