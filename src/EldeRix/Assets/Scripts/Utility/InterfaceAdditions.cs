using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Interface to add additions to tooltips.
/// </summary>
public interface IToolTipSkillAddition
{
    /// <summary>
    /// Only a getter is required, so implementers choose where this list comes from.
    /// </summary>
    List<Skill> skills { get; }

    /// <summary>
    /// Modify a skill tooltip.
    /// </summary>
    /// <param name="skillID">ID of the skill to modify.</param>
    /// <returns>Returns description as string.</returns>
    string ModifyTooltip(int skillID);


}
