/*
 * Shows one instance invitation's name, description, difficulty and group size. On click it raises
 * travelToInstance with the clicking player's ID and the stored instance details, then destroys
 * itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class InstancePanelPrefabScript : MonoBehaviour
{
    public Text instanceNameText;
    public Text instanceDescriptionText;
    public Text InstanceDifficultyText;
    public Text InstanceGroupSizeText;

    public GroupSize instanceGroupSize;
    public GroupContentDifficultyLevel instanceGroupContentDifficultyLevel;
    public int instanceID;
    public InstancingManager instancingManager;

    public int groupID;
    public int level;

    public event Action<int, int, int, GroupSize, GroupContentDifficultyLevel, int> travelToInstance;

    public void OnButtonClick()
    {
        // The event is invoked without a null check, so a subscriber must be attached before the
        // button is clicked; the panel is destroyed after one use.
        travelToInstance(GetComponentInParent<Player>().characterStatsBaseClass.BaseClassID, groupID, instanceID, instanceGroupSize, instanceGroupContentDifficultyLevel, level);
        Destroy(gameObject);
    }

    public void SetInformation(int instanceID, int groupID,  GroupSize groupSize, GroupContentDifficultyLevel groupContentDifficultyLevel, int level)
    {
        this.instanceID = instanceID;
        instanceGroupSize = groupSize;
        instanceGroupContentDifficultyLevel = groupContentDifficultyLevel;
        this.groupID = groupID;
        this.level = level;
        instancingManager = FindObjectOfType<InstancingManager>();
        // This lookup returns null for an unknown ID, so the ID passed in must exist in the
        // instance database.
        InstanceSO instanceSO = instancingManager.GetInstanceByID(instanceID);
        instanceNameText.text = instanceSO.InstanceName;
        instanceDescriptionText.text = instanceSO.InstanceDescription;
        InstanceDifficultyText.text = groupContentDifficultyLevel.ToString();
        InstanceGroupSizeText.text = groupSize.ToString();

    }



}
