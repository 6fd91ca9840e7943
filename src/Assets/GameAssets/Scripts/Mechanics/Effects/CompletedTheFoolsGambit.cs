/*
 * Lets the Swordmaster play For the Throat in the first skill slot after a 0.02-second delay, and
 * resets that slot on destroy.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class CompletedTheFoolsGambit : EffectScript
{
    public override void Initialize()
    {

        StartCoroutine(UseLater());


    }
    IEnumerator UseLater()
    {
        yield return new WaitForSeconds(0.02f);
        // Nothing is cached, so PlayerCombatSwordmaster is looked up in the parents again both
        // here and in OnDestroy.
        GetComponentInParent<PlayerCombatSwordmaster>().skillAbleToPlay = PlayerCombatSwordmaster.AbleToPlaySkills.ForTheThroat;
    }

    public override string GetEffectEffect()
    {
        return "<color=#FFFFFF>You are able to play For the Throat.</color>";
    }

    public override void OnDestroy()
    {
        GetComponentInParent<PlayerCombatSwordmaster>().skillAbleToPlay = PlayerCombatSwordmaster.AbleToPlaySkills.None;
    }
}
