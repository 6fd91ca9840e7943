/*
 * Unlocks Wrath Cut in the first skill slot after a 0.02-second delay. If the player's Wrathful
 * trait is set, it also adds 25 outgoing damage, and it removes both on destroy.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class CompletedGuardOfWrath : EffectScript
{
    /// <summary>
    /// Holds the amount added in Initialize: 25, or the default 0 without the trait. OnDestroy then
    /// subtracts exactly what was added.
    /// </summary>
    int Dmgincrease;
    public override void Initialize()
    {

        StartCoroutine(UseLater());
        target = GetComponentInParent<PlayerStats>();
        // Passing true lets GetComponentInChildren also find an inactive Wrathful component.
        if (GetComponentInParent<Player>().GetComponentInChildren<Wrathful>(true).WrathfulTrait)
        {
            target.AddOutgoingDamageIncrease(25);
            Dmgincrease = 25;
        }



    }
    IEnumerator UseLater()
    {
        yield return new WaitForSeconds(0.02f);
        GetComponentInParent<PlayerCombatSwordmaster>().skillAbleToPlay = PlayerCombatSwordmaster.AbleToPlaySkills.WrathCut;
    }
    public override string GetEffectEffect()
    {
        // Reads the trait again on every call, so the text follows the current flag even if it
        // differs from what Initialize applied.
        if (GetComponentInParent<Player>().GetComponentInChildren<Wrathful>(true).WrathfulTrait)
        {
            return $"<color=#00FF00>+ 25% Outgoing Damage </color>\n<color=#FFFFFF>You are able to play Wrath Cut.</color>";
        }
        else return "<color=#FFFFFF>You are able to play Wrath Cut.</color>";

    }

    public override void OnDestroy()
    {
        GetComponentInParent<PlayerCombatSwordmaster>().skillAbleToPlay = PlayerCombatSwordmaster.AbleToPlaySkills.None;
        target.AddOutgoingDamageIncrease(-Dmgincrease);
    }
}
