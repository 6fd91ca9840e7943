/*
 * Fills the skills panel with the player's acquired skills, grouped into categories by skill type.
 * Each time the container becomes active, it destroys the objects it built before and rebuilds
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SkillsPanel : MonoBehaviour
{
    List<GameObject> createdObjects = new List<GameObject>();
    List<Skill> usableSkills = new List<Skill>();

    public static HashSet<SkillType> skillTypesToSort = new HashSet<SkillType>
    {
        SkillType.Builder,
        SkillType.Mid_Finisher,
        SkillType.Finisher,
        SkillType.Wrath_of_Blades,
        SkillType.Protection_of_Blades,
        SkillType.Regeneration_of_Blades
    };

    public GameObject skillCategoryPrefab;
    public GameObject skillUIPrefab;
    public GameObject skillPrefab;
    public Transform skillContainer;
    bool isPanelActive = false;

    /// <summary>
    /// Tracks the container's active state so the panel is rebuilt once each time it opens, not
    /// every frame.
    /// </summary>
    void Update() 
    {
        if (skillContainer.gameObject.activeSelf && !isPanelActive)
        {
            isPanelActive = true;
            usableSkills = GetComponentInParent<PlayerSkillManager>().acquiredSkills;
            InitializeSkillsPanel();
        }
        else if (!skillContainer.gameObject.activeSelf && isPanelActive)
        {
            isPanelActive = false;
        }
    }
    void InitializeSkillsPanel()
{
    // Clear existing skills and objects
    foreach (GameObject obj in createdObjects)
    {
        Destroy(obj);
    }

    HashSet<int> addedSkillIDs = new HashSet<int>();
    Dictionary<SkillType, List<Skill>> skillTypes = new Dictionary<SkillType, List<Skill>>();

    // Skill types outside skillTypesToSort are ignored, so a skill with none of them is not shown.
    foreach (var skill in usableSkills)
    {
        foreach (var skillType in skill.SkillTypes)
        {
            if (skillTypesToSort.Contains(skillType))
            {
                if (!skillTypes.ContainsKey(skillType))
                {
                    skillTypes[skillType] = new List<Skill>();
                }

                skillTypes[skillType].Add(skill);
            }
        }
    }

    // Categories are ordered by enum name, so Builder comes before Finisher whatever their enum
    // order.
    var sortedSkillTypes = skillTypes.OrderBy(kvp => kvp.Key.ToString()); // Sort by SkillType key

    foreach (var skillTypeGroup in sortedSkillTypes)
    {
        GameObject newCategory = Instantiate(skillCategoryPrefab, skillContainer);
        SkillCategoryUI categoryUI = newCategory.GetComponent<SkillCategoryUI>();
        createdObjects.Add(newCategory);

        if (categoryUI != null)
        {
            // For example, Wrath_of_Blades is shown as "Wrath-of-Blades".
            categoryUI.SetCategoryName(skillTypeGroup.Key.ToString().Replace("_", "-")); // Replace underscore with dash

            var sortedSkills = skillTypeGroup.Value.OrderBy(s => s.SkillName); // Sort skills alphabetically

            foreach (var skill in sortedSkills)
            {
                // A skill with several sorted types appears only under the first category in
                // alphabetical order. A later category can then end up with no entries.
                if (!addedSkillIDs.Contains(skill.SkillID))
                {
                    GameObject newSkillUI = Instantiate(skillUIPrefab, categoryUI.GetSkillContainer());
                    SkillUI skillUI = newSkillUI.GetComponent<SkillUI>();
                    if (skillUI != null)
                    {
                        skillUI.SetSkillData(skill);
                    }

                    createdObjects.Add(newSkillUI);
                    addedSkillIDs.Add(skill.SkillID);
                }
            }
        }
    }
}

}
