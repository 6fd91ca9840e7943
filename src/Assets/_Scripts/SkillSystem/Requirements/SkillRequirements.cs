using System;

using UnityEngine;

/// <summary>
/// Struct containing all requirements a skill can have. A skill may have none.
/// </summary>
[System.Serializable]
public struct SkillRequirements
{
    /// <summary>
    /// What class does the skill need to have in order to learn it?
    /// </summary>
    public PlayerClass playerClass;

    /// <summary>
    /// What level does the player need to have in order to learn it?
    /// </summary>
    public int playerLevel;

    /// <summary>
    /// Does the skill have a trait as requirement?
    /// </summary>
    public bool hasTraitRequirement;
}

