/*
 * Supplies only tooltip text saying a beehive can't be picked up; it changes no stats itself.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BeesLockout2", menuName = "Effect Scripts/StatusEffects/Debuffs/BeesLockout2")]
public class BeesLockout2 : EffectScript
{
	public override string GetEffectEffect()
    {
        return $"<color=#FF0000>You are not able to pick a beehive up.</color>";
	}
}
