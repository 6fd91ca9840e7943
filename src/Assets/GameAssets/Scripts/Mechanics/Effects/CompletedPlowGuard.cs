/*
 * Lets the Swordmaster play Oberhaw in the first skill slot and Long Point in the second, after a
 * 0.02-second delay. Both slots go back to None on destroy.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class CompletedPlowGuard : EffectScript
{
    PlayerCombatSwordmaster combatSwordmaster;

    public override void Initialize()
    {

        combatSwordmaster = GetComponentInParent<PlayerCombatSwordmaster>();
        StartCoroutine(UseLater());



    }
    IEnumerator UseLater()
    {
        yield return new WaitForSeconds(0.02f);
        combatSwordmaster.skillAbleToPlay = PlayerCombatSwordmaster.AbleToPlaySkills.Oberhaw;
        combatSwordmaster.skillsAbleToPlaySlot2 = PlayerCombatSwordmaster.AbleToPlaySkills.Long_Point;
    }
    public override string GetEffectEffect()
    {
        return "<color=#FFFFFF>You are able to play Oberhaw or Long Point.</color>";
    }
    /// <summary>
    /// Clears both slots even if they were changed after this effect set them.
    /// </summary>
    public override void OnDestroy()
    {
        combatSwordmaster.skillAbleToPlay = PlayerCombatSwordmaster.AbleToPlaySkills.None;
        combatSwordmaster.skillsAbleToPlaySlot2 = PlayerCombatSwordmaster.AbleToPlaySkills.None;
    }
}
