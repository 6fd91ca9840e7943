/*
 * While a player carries a beehive, this effect slows them by 4 and keeps pointing the
 * EnemyMovement above the GrizzleClaw fight controller at them. It can also heal them once per
 * second for 11 ticks. The server computes the heal once, as max HP times a group-size fraction
 * times a difficulty multiplier, and shares it through the heal network variable. A tick heals
 * only in the 100–70 health zone, or in the 29–0 zone when the group size is below Duo. On removal
 * the speed is given back, and in the 100–70 zone a networked puddle spawns at the carrier's
 * position.
 */
using Unity.Netcode;
using UnityEngine;

[CreateAssetMenu(fileName = "BeehiveCarry", menuName = "Effect Scripts/OtherEffects/BeehiveCarry")]
public class BeeHiveCarryEffect : EffectScript
{
  	NetworkVariable<float> heal = new();

	/// <summary>
	/// With a 1-second interval and 11 ticks, healing lasts 11 seconds.
	/// </summary>
	private int tickInterval = 1;
	private int totalTicks = 11;
	private PlayerMovement playerMovement;
	private GameObject puddlePrefab;

	/// <summary>
	/// tickCount counts down from totalTicks; timer collects seconds between ticks.
	/// </summary>
	int tickCount = 0;
	float timer = 0;

	GrizzleClawBossFightController grizzleClawBossFightController;
	float healAmount = 0;
	float healMultiplier = 0;
	EnemyMovement movement;
	InstanceManager grizzlyCave;


	public override void Initialize()
	{
		target = ReturnTarget();

		// These lookups run before the server guard, so clients also have the references that
		// GetEffectEffect and DoBeforeDestroy use.
		grizzleClawBossFightController = FindObjectOfType<GrizzleClawBossFightController>();

		grizzlyCave = grizzleClawBossFightController.GetComponentInParent<Instance>().manager;

		playerMovement = base.GetComponentInParent<Player>().GetComponentInChildren<PlayerMovement>();

		movement = grizzleClawBossFightController.GetComponentInParent<EnemyMovement>();

		GrizzleClawFightManager fightManager = FindObjectOfType<GrizzleClawFightManager>();
		puddlePrefab = fightManager.beeHiveDropPuddle;

		if (!IsServer || initialized.Value)
		{
			return;
		}

		playerMovement.AddSpeedServerRpc(-4f);
		tickCount = totalTicks;

		// A difficulty not listed leaves healMultiplier at 0, so the heal is 0.
		switch (grizzlyCave.difficultyLevel)
		{
			case GroupContentDifficultyLevel.Tier1:
				healMultiplier = 1;
				break;
			case GroupContentDifficultyLevel.Tier2:
				healMultiplier = 0.66f;
				break;
			case GroupContentDifficultyLevel.Tier3:
				healMultiplier = 0.33f;
				break;
		}

		// A group size not listed leaves healAmount at 0, which also makes the heal 0.
		switch (grizzlyCave.groupSize)
		{
			case GroupSize.Solo:
				healAmount = 0.1f;
				break;
			case GroupSize.Duo:
				healAmount = 0.08f;
				break;
			case GroupSize.Trio:
				healAmount = 0.07f;
				break;
			case GroupSize.SmallGroup:
				healAmount = 0.06f;
				break;
			case GroupSize.LargeGroup:
				healAmount = 0.04f;
				break;
		}

		// Example: 1000 max HP, Duo (0.08) and Tier2 (0.66) give 52.8 per tick.
		heal.Value = target.GetMaxHP() * healAmount * healMultiplier;

		// The comparison uses enum order, so it covers Tier2 and any later tier, and SmallGroup
		// and any later size. In that case the target also receives 201003 from itself.
		if (grizzlyCave.difficultyLevel >= GroupContentDifficultyLevel.Tier2 && grizzlyCave.groupSize >= GroupSize.SmallGroup)
		{
			EffectEventManager effectEventManager = FindObjectOfType<EffectEventManager>();

			effectEventManager.AddEffectOnCharacterStatsBaseClass(target, target, 201003);
		}
		
		base.Initialize();
	}

    public override void Update()
    {
        base.Update();

		if (!initialized.Value || !IsServer)
		{
			return;
		}

		// This runs on every server frame, so the movement target stays on the carrier.
		movement.SetTarget(playerMovement.gameObject);

        if (tickCount > 0)
        {
			timer += Time.deltaTime;

            // timer resets to 0 rather than subtracting the interval, so any fraction over one
            // second is dropped.
            if (timer >= tickInterval)
            {
                tickCount--;
                
				if (grizzleClawBossFightController.GetHealthZone() == GrizzleClawBossFightController.HealthZone.HealthZone100_70)
				{
					target.RestoreHealth(heal.Value, source);
				}

				// The 70–29 band and larger groups in the last zone still use up ticks, but they
				// heal nothing.
				if (grizzleClawBossFightController.GetHealthZone() == GrizzleClawBossFightController.HealthZone.HealthZone29_0 && grizzlyCave.groupSize < GroupSize.Duo)
				{
					target.RestoreHealth(heal.Value, source);
				}

				timer = 0;
            }
        }
    }

	public override void DoBeforeDestroy()
    {
        // The 4 speed taken away in Initialize is restored only if the movement reference was
        // found.
        if (playerMovement != null)
		{
			playerMovement.AddSpeedServerRpc(4);
		}

		// The puddle appears only when the effect ends while the boss is in the 100–70 zone.
		if (grizzleClawBossFightController.GetHealthZone() == GrizzleClawBossFightController.HealthZone.HealthZone100_70)
		{
			SpawnPuddleUnderPlayer();
		}
	}

	void SpawnPuddleUnderPlayer()
	{
		// The puddle copies the player's position and rotation, and Spawn replicates it over the
		// network.
		if (puddlePrefab != null)
		{
			Vector3 spawnPosition = playerMovement.transform.position;

			Quaternion spawnRotation = playerMovement.transform.rotation;

			GameObject puddle = Instantiate(puddlePrefab, spawnPosition, spawnRotation);

			NetworkObject networkObject = puddle.GetComponent<NetworkObject>();

			networkObject.Spawn();
		}
	}

	public override string GetEffectEffect()
	{
		// The tooltip text matches the heal conditions in Update and is empty in any other zone.
		if (grizzleClawBossFightController.GetHealthZone() == GrizzleClawBossFightController.HealthZone.HealthZone100_70)
		{
			return $"<color=#00FF00>Heals yourself by {(Mathf.Round(heal.Value))} every second for {totalTicks * tickInterval} seconds.</color>";
		}

		if (grizzleClawBossFightController.GetHealthZone() == GrizzleClawBossFightController.HealthZone.HealthZone29_0 && grizzlyCave.groupSize < GroupSize.Duo)
		{
			return $"<color=#00FF00>Heals yourself by {(Mathf.Round(heal.Value))} every second for {totalTicks * tickInterval} seconds.</color>";
		}
		return "";
	}
}
