/*
 * Heals whoever damages the effect's target by a share of that damage: 2% for each
 * enfeebleHealTraitTier of the player who applied it. The share is kept in a network variable so
 * clients can display it.
 */
using Unity.Netcode;
using UnityEngine;

[CreateAssetMenu(fileName = "EnfeebleEdgeHeal", menuName = "Effect Scripts/EnfeebleEdgeHeal")]
public class EnfeebleEdgeHeal : EffectScript
{
	public NetworkVariable<float> HealInPercent = new(0);
	public PlayerStatsFighter stats;

    public override void Initialize()
    {
        SetSource();

		stats = source.GetComponent<PlayerStatsFighter>();

		if (!IsServer || initialized.Value)
		{
			return;
		}

		// Example: tier 3 gives 0.06, so 100 damage heals the attacker 6.
		HealInPercent.Value = stats.enfeebleHealTraitTier.Value * .02f;

		ReturnTarget().tookDamage += HealOnDamage;

		base.Initialize();
    }

	public void HealOnDamage(CharacterStatsBaseClass target, CharacterStatsBaseClass source, float damage)
	{
		// The event arrives with its own target, so damage to other characters is ignored here.
		if (target.BaseClassID != ReturnTarget().BaseClassID)
		{
			return;
		}


		// source is the handler's parameter, the damage dealer, and it hides the effect's own
		// source field.
		source.RestoreHealth(damage * HealInPercent.Value, source);
	}

	public override void DoBeforeDestroy()
    {
		HealInPercent.Value = 0;

		ReturnTarget().tookDamage -= HealOnDamage;
	}

    public override string GetEffectEffect()
    {
		return $"{EffectColors.healColor}" + $"Returns " + Mathf.Round(HealInPercent.Value * 100) + $"% of Damage done to this Target as healing." + $"{EffectColors.endColor}";
    }
}
