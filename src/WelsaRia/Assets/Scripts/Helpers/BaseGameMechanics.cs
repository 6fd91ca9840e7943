/*
 * Shared targeting queries built on a physics sphere overlap. Each collider is mapped through its
 * parent NetworkObject to a character stats component. A character is kept once, and only if it is
 * not invincible, is of an allowed type and lies within a cone of the given full angle. The
 * lowest-HP search runs a full 360-degree query and picks the smallest health percentage below a
 * threshold.
 */
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public static class BaseGameMechanics
{
    public static List<CharacterStatsBaseClass> GetCharactersInAOEFromTarget(Vector3 ownPosition, Vector3 targetPosition, float radius, float angle, List<CharacterType> validTargets)
    {
        Collider[] colliders = Physics.OverlapSphere(targetPosition, radius);
        List<CharacterStatsBaseClass> hitTargets = new List<CharacterStatsBaseClass>();

        foreach (Collider collider in colliders)
        {
            if(collider.GetComponentInParent<NetworkObject>() == null)
            {
                continue;
            }
            CharacterStatsBaseClass target = collider.GetComponentInParent<NetworkObject>().GetComponentInChildren<CharacterStatsBaseClass>();
            // A character with several colliders would otherwise be counted once per collider.
            if (target == null || hitTargets.Contains(target))
            {
                continue;
            }
            if(target.invincable.Value)
            {
                continue;
            }
            if (!validTargets.Contains(target.CharacterType))
            {
                continue;
            }
            //check if the target is in the angle to the targetPosition
            Vector3 targetVector = (collider.transform.position - targetPosition).normalized;
            float angleBetween = Vector3.Angle(targetPosition - ownPosition, targetVector);
            if (angleBetween <= angle / 2)
            {
                hitTargets.Add(target);
            }
        }
        return hitTargets;
    }

    public static List<CharacterStatsBaseClass> GetCharactersInAOE(Vector3 ownPosition, Vector3 forward, float radius, float angle, List<CharacterType> validTargets)
    {
        // Find all colliders in the area of effect
        Collider[] colliders = Physics.OverlapSphere(ownPosition, radius);
        List<CharacterStatsBaseClass> hitTargets = new List<CharacterStatsBaseClass>();

        foreach (Collider collider in colliders)
        {
            if(collider.GetComponentInParent<NetworkObject>() == null)
            {
                continue;
            }
            CharacterStatsBaseClass target = collider.GetComponentInParent<NetworkObject>().GetComponentInChildren<CharacterStatsBaseClass>();
            if (target == null || hitTargets.Contains(target))
            {
                continue;
            }
            if(target.invincable.Value)
            {
                continue;
            }
            if (!validTargets.Contains(target.CharacterType))
            {
                continue;
            }
            //check if the target is in the angle ahead of the ownPosition
            Vector3 targetVector = (collider.transform.position - ownPosition).normalized;
            float angleBetween = Vector3.Angle(forward, targetVector);
            // At 360 or more every direction qualifies, which makes the area a full sphere.
            if (angle >= 360 || angleBetween <= angle / 2)
            {
                hitTargets.Add(target);
            }
        }
        return hitTargets;
    }


    public static CharacterStatsBaseClass GetTargetWithLowestHPBelowThreshold(Vector3 aoeCenter, float aoeRadius, float hpThreshold, List<CharacterType> validTargets)
    {
        List<CharacterStatsBaseClass> targetsInAOE = GetCharactersInAOE(aoeCenter, Vector3.forward, aoeRadius, 360, validTargets);
        CharacterStatsBaseClass targetWithLowestHP = null;
        // This starts above any percentage, so the first qualifying target wins; if nobody is
        // below the threshold, null is returned.
        float lowestHP = float.MaxValue;
        foreach (CharacterStatsBaseClass target in targetsInAOE)
        {
            // For example, 30 of 120 health gives 25, which qualifies for a threshold of 50.
            float hpPercentage = (target.currentHealth.Value / target.maxHealth.Value) * 100;
            if (hpPercentage < hpThreshold && hpPercentage < lowestHP)
            {
                targetWithLowestHP = target;
                lowestHP = hpPercentage;
            }
        }
        return targetWithLowestHP;
    }

    public static bool MeetsHPThreshold(CharacterStatsBaseClass source, float threshold)
    {
        // The test is strictly below, so 50 of 100 health with a threshold of 50 returns false.
        if((source.currentHealth.Value  / source.maxHealth.Value) * 100 < threshold)
        {
            return true;
        }
        return false;
    }
    
}
