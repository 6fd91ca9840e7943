/*
 * Lets the Swordmaster play Hammering Blows in the first skill slot and empties the second slot.
 * Both slots go back to None when the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class CompletedGuardOfIronDoors : EffectScript
{
    PlayerCombatSwordmaster combatSwordmaster;



    public override void Initialize()
    {

        combatSwordmaster = GetComponentInParent<PlayerCombatSwordmaster>();
        StartCoroutine(UseLater());


    }
    /// <summary>
    /// Waits 0.02 seconds before changing the slots. The coroutine stops together with the object,
    /// so a very short-lived effect never sets them.
    /// </summary>
    IEnumerator UseLater()
    {
        yield return new WaitForSeconds(0.02f);
        combatSwordmaster.skillAbleToPlay = PlayerCombatSwordmaster.AbleToPlaySkills.HammeringBlows;
        combatSwordmaster.skillsAbleToPlaySlot2 = PlayerCombatSwordmaster.AbleToPlaySkills.None;
    }

    public override string GetEffectEffect()
    {
        return "<color=#FFFFFF>You are able to play Hammering Blows.</color>";
    }
    /// <summary>
    /// Resets both slots whether or not the coroutine has already run.
    /// </summary>
    public override void OnDestroy()
    {
        combatSwordmaster.skillAbleToPlay = PlayerCombatSwordmaster.AbleToPlaySkills.None;
        combatSwordmaster.skillsAbleToPlaySlot2 = PlayerCombatSwordmaster.AbleToPlaySkills.None;
    }
}
