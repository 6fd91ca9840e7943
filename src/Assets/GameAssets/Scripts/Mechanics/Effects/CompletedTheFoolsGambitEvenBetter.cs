/*
 * Adds Lieutenant's Litany to the Swordmaster's second skill slot after a 0.02-second delay, and
 * clears that slot on destroy.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class CompletedTheFoolsGambitEvenBetter : EffectScript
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

        // Only the second slot changes, so a skill already in the first slot stays playable next
        // to this one.
        combatSwordmaster.skillsAbleToPlaySlot2 = PlayerCombatSwordmaster.AbleToPlaySkills.LieutenantsLitany;

    }

    public override string GetEffectEffect()
    {
        return "<color=#FFFFFF>You are able to play Lieutenant's Litany.</color>";
    }
    public override void OnDestroy()
    {
        combatSwordmaster.skillsAbleToPlaySlot2 = PlayerCombatSwordmaster.AbleToPlaySkills.None;
    }
}
