/*
 * A timed buff that gives its target +3% critical chance (0.03) and listens for critical hits by
 * its source. On the server, Initialize applies the bonus and subscribes to the source's
 * hitCritical event. The first critical Finisher hit by the source adds effect 100015 to each
 * player found within 12 units, unsubscribes, and sets the remaining time to 0.1 seconds.
 * DoBeforeDestroy takes the bonus back and unsubscribes. The duration is 3 seconds plus the
 * source's OffensiveBuffDuration.
 */
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class AccurateHitsEffectFighter : EffectScript
{
    static float baseDuration = 3;
    private PlayerStatsClass statsClass;

    public override void Initialize()
    {
        SetSource();
        if (!IsServer || initialized.Value) { return; }
        duration.Value = baseDuration;
        base.Initialize();
        target.AddCritChanceIncrease(0.03f);
        statsClass = source.GetComponent<PlayerStatsClass>();
        statsClass.hitCritical += GrantAccuracyStackAroundYourself;
    }

    public void GrantAccuracyStackAroundYourself(Skill skill, int playerID, CharacterStatsBaseClass target)
    {
        // The event also carries other characters' critical hits; only hits whose ID matches the
        // source's ID count here.
        if (playerID != source.BaseClassID) { return; }
        if (!IsServer) { return; }

        if (skill.SkillTypes.Contains(SkillType.Finisher))
        {
            EffectEventManager effectEventManager = FindObjectOfType<EffectEventManager>();
            List<CharacterStatsBaseClass> playersInRadius = GetPlayersInRadius(12);

            if (playersInRadius.Count > 0)
            {
                foreach (CharacterStatsBaseClass player in playersInRadius)
                {
                    effectEventManager.AddEffectOnCharacterStatsBaseClass(player, source, 100015);
                }
            }
            // After this, later critical Finishers no longer reach this instance, so the area
            // grant happens at most once.
            statsClass.hitCritical -= GrantAccuracyStackAroundYourself;
            if (IsSpawned)
            {
                remainingDuration.Value = 0.1f;
            }

        }
    }

    public List<CharacterStatsBaseClass> GetPlayersInRadius(float radius)
    {
        List<CharacterStatsBaseClass> validPlayers = new List<CharacterStatsBaseClass>();
        if(GetComponentInParent<CharacterStatsBaseClass>() == null)
        {
            return validPlayers;
        }

        // The sphere is centred on the parent character's CharacterMovement child, not on this
        // effect's transform, so the character carrying this effect can be among the players
        // returned.
        Collider[] colliders = Physics.OverlapSphere(GetComponentInParent<CharacterStatsBaseClass>().GetComponentInChildren<CharacterMovement>().transform.position, radius);
        foreach (Collider collider in colliders)
        {
            if (collider.GetComponentInParent<NetworkObject>() == null)
            {
                continue;
            }
            CharacterStatsBaseClass target = collider.GetComponentInParent<NetworkObject>().GetComponentInChildren<CharacterStatsBaseClass>();
            if (target != null && target.CharacterType == CharacterType.Player)
            {
                validPlayers.Add(target);
            }

        }
        return validPlayers;
    }

    public override void SetRemainingDuration()
    {
        remainingDuration.Value = CalcDuration(source.GetComponent<PlayerStatsFighter>());
    }

    public override void DoBeforeDestroy()
    {
        target.AddCritChanceIncrease(-0.03f);
        // Removing a handler that the Finisher path already removed does nothing for a C# event.
        statsClass.hitCritical -= GrantAccuracyStackAroundYourself;
    }

    public override string GetEffectEffect()
    {
        return EffectColors.effectColor + $"+3% Critical Chance\nGrants Accuracy on Finishercrits." + EffectColors.endColor;
    }

    public static float CalcDuration(PlayerStatsFighter playerStats)
    {
        // A missing fighter stats component falls back to the 3-second base; otherwise an
        // OffensiveBuffDuration of 2 gives 5.
        if(playerStats == null)
        {
            return baseDuration;
        }
        return baseDuration + playerStats.OffensiveBuffDuration;
    }
}
