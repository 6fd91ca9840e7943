using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Threat table of an enemy: the character with the most aggro points is its target.
/// </summary>
public class AggroComponent
{
    public Dictionary<CharacterStatsBaseClass, float> aggroPoints = new Dictionary<CharacterStatsBaseClass, float>();
    public event Action<CharacterStatsBaseClass> OnAggroTargetChanged;

    private CharacterStatsBaseClass owner;
    private CharacterStatsBaseClass currentTarget;
    private bool forcedAggro = false;

    public CharacterStatsBaseClass ownerClass
    {
        get { return owner; }
        set
        {
            owner = value;
            owner.died += LeaveFight;
        }
    }

    // A taunt sets this and leaves only the taunter in the table, so he is the next target and keeps it while it is set.
    public bool ForcedAggro
    {
        get { return forcedAggro; }
        set
        {
            forcedAggro = value;
            currentTarget = null;
        }
    }

    public void UpdateAggro(CharacterStatsBaseClass source, float amount)
    {
        // The target of a taunt is settled before the new aggro counts
        CheckAggroTarget();

        aggroPoints.TryGetValue(source, out float points);
        aggroPoints[source] = points + amount;
        CheckAggroTarget();
    }

    public void ClearAggro(CharacterStatsBaseClass character)
    {
        aggroPoints.Remove(character);
        CheckAggroTarget();
    }

    public void ClearAggroPoints()
    {
        aggroPoints.Clear();
        CheckAggroTarget();
    }

    public CharacterStatsBaseClass GetCurrentAggroTarget()
    {
        CheckAggroTarget();
        return currentTarget;
    }

    private void CheckAggroTarget()
    {
        UpdateAggroLists();

        if (currentTarget != null && aggroPoints.TryGetValue(currentTarget, out float currentPoints) && (ForcedAggro || currentPoints >= aggroPoints.Values.Max()))
        {
            return;
        }

        currentTarget = aggroPoints.Count == 0 ? null : aggroPoints.OrderByDescending(entry => entry.Value).First().Key;

        if (currentTarget != null)
        {
            OnAggroTargetChanged?.Invoke(currentTarget);
        }
    }

    // The owner and everyone in its table are in each other's aggro list, which keeps them in combat.
    private void UpdateAggroLists()
    {
        foreach (CharacterStatsBaseClass character in owner.characterStatsBaseClassesInAggroList.Where(c => !aggroPoints.ContainsKey(c)).ToList())
        {
            owner.characterStatsBaseClassesInAggroList.Remove(character);
            character.characterStatsBaseClassesInAggroList.Remove(owner);
        }

        foreach (CharacterStatsBaseClass character in aggroPoints.Keys.Where(c => !owner.characterStatsBaseClassesInAggroList.Contains(c)))
        {
            owner.characterStatsBaseClassesInAggroList.Add(character);
            character.characterStatsBaseClassesInAggroList.Add(owner);
        }
    }

    // A dead owner is in combat with nobody; its table stays for the loot.
    private void LeaveFight(CharacterStatsBaseClass deadOwner)
    {
        foreach (CharacterStatsBaseClass character in owner.characterStatsBaseClassesInAggroList)
        {
            character.characterStatsBaseClassesInAggroList.Remove(owner);
        }
        owner.characterStatsBaseClassesInAggroList.Clear();
    }
}
