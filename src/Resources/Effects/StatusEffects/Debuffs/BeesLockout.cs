/*
 * Supplies only tooltip text saying a beehive can't be picked up; it changes no stats itself.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BeesLockout", menuName = "Effect Scripts/StatusEffects/Debuffs/BeesLockout")]
public class BeesLockout : EffectScript
{
	public override string GetEffectEffect()
    {
        return $"<color=#FF0000>You are not able to pick a beehive up.</color>";
	}
}
