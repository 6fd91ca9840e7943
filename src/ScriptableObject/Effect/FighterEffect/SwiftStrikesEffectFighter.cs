/*
 * Buff that adds .05 to the target's attack duration while active. When the source next uses a
 * Finisher-type skill, it applies 100007 to the source and cuts the remaining time to 0.1 seconds.
 * Its duration is 3 seconds plus the source's OffensiveBuffDuration.
 */
using Unity.Netcode;
using UnityEngine;

[CreateAssetMenu(fileName = "SwiftStrikesEffect", menuName = "Effect Scripts/Combat/ST-Low/SwiftStrikesEffect")]
public class SwiftStrikesEffectFighter : EffectScript
{
    PlayerCombatClass combatClass;
    static float baseDuration = 3;
    public override void Initialize()
    {
        SetSource();

        if (!IsServer || initialized.Value)
        {
            return;
        }

        duration.Value = baseDuration;

        base.Initialize();

        target.AddAttackDuration(.05f);

        combatClass = source.GetComponent<PlayerCombatClass>();
        // combatClass and this subscription exist only on the server.
        combatClass.skillExecuted += GrantAgilityStack;
    }

    public void GrantAgilityStack(Skill skill, int playerID, CharacterStatsBaseClass target)
    {
        // skillExecuted can report other players' skills, so anything that is not the source's is
        // ignored.
        if (playerID != source.BaseClassID)
        {
            return;
        }
        if (!IsServer)
        {
            return;
        }
        if (skill.SkillTypes.Contains(SkillType.Finisher))
        {
            EffectEventManager _eventManager = FindObjectOfType<EffectEventManager>();
            _eventManager.AddEffectOnCharacterStatsBaseClass(source, source, 100007);
            // Unsubscribing right away means a single Finisher grants 100007 only once.
            combatClass.skillExecuted -= GrantAgilityStack;

            // The network variable is written only while the object is spawned.
            if (IsSpawned)
            {
                remainingDuration.Value = 0.1f;
            }
        }
    }

	public override void SetRemainingDuration()
	{
        // Example: a 3-second duration with an OffensiveBuffDuration of 2 gives 5 seconds.
        remainingDuration.Value = duration.Value + source.GetComponent<PlayerStatsFighter>().OffensiveBuffDuration;
	}

	public override void DoBeforeDestroy()
    {
        target.AddAttackDuration(-.05f);
        combatClass.skillExecuted -= GrantAgilityStack;
    }

    public override string GetEffectEffect()
    {
        return EffectColors.effectColor + ($"Reduces Attack Duration by 5% and grants Agility on Finisher.") + EffectColors.endColor;
    }
}
