/*
 * Lets the Swordmaster play Deceitful Strike in the first skill slot after a 0.02-second delay,
 * and resets that slot to None on destroy.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class CompletedGuardOfTheOx : EffectScript
{
    PlayerCombatSwordmaster combatSwordmaster;




    public override void Initialize()
    {

        combatSwordmaster = GetComponentInParent<PlayerCombatSwordmaster>();
        StartCoroutine(UseLater());
    }
    /// <summary>
    /// Changes only the first slot. The second slot keeps whatever skill it held.
    /// </summary>
    IEnumerator UseLater()
    {
        yield return new WaitForSeconds(0.02f);
        combatSwordmaster.skillAbleToPlay = PlayerCombatSwordmaster.AbleToPlaySkills.DeceitfulStrike;
    }
    public override string GetEffectEffect()
    {
        return "<color=#00FF00>You are able to play Deceitful Strike.</color>";
    }
    public override void OnDestroy()
    {
        combatSwordmaster.skillAbleToPlay = PlayerCombatSwordmaster.AbleToPlaySkills.None;
    }
}
