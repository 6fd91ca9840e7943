/*
 * Forces an enemy target onto the effect's source. On the server it points the enemy's movement at
 * the source's PlayerMovement object, turns ForcedAggro on, and shrinks the aggro table to the
 * source alone at 1.5 times its previous points. Removal only turns ForcedAggro off.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ForceTaunt", menuName = "Effect Scripts/OtherEffects/FocusEffect")]

public class ForceTaunt : EffectScript
{
    static float baseDuration = 5;

    public override string GetEffectEffect()
    {
        return "Forced attacks on " + Utility.FindPlayerScriptByID(sourceID.Value).characterStatsBaseClass.characterName + ".";
    }

    public override void DoBeforeDestroy()
    {
        (target as Enemy).AggroComponent.ForcedAggro = false;
    }

    public override void Initialize()
    {
        SetSource();
        GetTarget();

        if (!IsServer || initialized.Value)
        {
            return;
        }

        // The 5-second duration applies only when the effect data has a duration.
        if (defaultEffectData.hasDuration)
        {
            duration.Value = baseDuration;

            SetRemainingDuration();
        }

        Enemy enemy = target as Enemy;
        enemy.enemyMovement.SetTarget(((PlayerMovement)source.GetComponentInChildren(typeof(PlayerMovement))).gameObject);
        enemy.AggroComponent.ForcedAggro = true;
        // Example: 200 aggro points become 300 before the other entries are cleared.
        int highestAggro = (int)(enemy.AggroComponent.aggroPoints[source] * 1.5f);
        enemy.AggroComponent.aggroPoints.Clear();
        enemy.AggroComponent.aggroPoints.Add(source, highestAggro);
        // Marks itself initialized directly; base.Initialize is not called.
        initialized.Value = true;
    }
}
