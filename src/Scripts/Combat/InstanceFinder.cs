/*
 * Builds the instance-selection list in a UI panel, tracks the chosen instance and asks
 * InstancingManager through a server RPC to launch it. Each OnEnable rebuilds one
 * InstancePrefabPanel per InstanceSO in the manager's database. Panels call back into
 * SelectInstance, which records the ID and recolours the buttons. Update keeps the launch button
 * disabled while nothing is selected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InstanceFinder : MonoBehaviour
{
    public Dropdown GroupSizeDropDown;
    public Dropdown TierDropDown;
    public GameObject InstancePrefabGameobject;
    public InstancingManager instancingManager;
    public GroupingManager groupingManager;
    public Button launchButton;

    public int selectedInstance;
    public GameObject parentGameobject;
    List<GameObject> instances = new List<GameObject>();

    public void OnEnable()
    {
        instancingManager = FindObjectOfType<InstancingManager>();
        groupingManager = FindObjectOfType<GroupingManager>();
        launchButton.interactable = false;
        InitInstances();
    }

    public void OnDisable()
    {
        // Resetting to 0 makes the next opening start with launch disabled.
        selectedInstance = 0;
    }

    // Update is called once per frame
    public void Update()
    {
        // ID 0 means no selection, so an instance whose ID is 0 can never enable the launch
        // button.
        if(selectedInstance == 0)
        {
            launchButton.interactable = false;
        }
        else
        {
            launchButton.interactable = true;
        }
    }

    public GroupSize GetGroupsizeFromDropDown()
    {
        // The dropdown index is cast straight to the enum, so the option order must match the
        // enum's declaration order.
        return (GroupSize)GroupSizeDropDown.value;
    }
    public GroupContentDifficultyLevel GetGroupContentDifficultyLevelFromDropDown()
    {
        return (GroupContentDifficultyLevel)TierDropDown.value;
    }

    public void LaunchInstance()
    {
        instancingManager.StartLaunchingProcessServerRpc(selectedInstance, GetGroupsizeFromDropDown(), GetGroupContentDifficultyLevelFromDropDown(), groupingManager.playerOnThisClient.characterStatsBaseClass.BaseClassID, 10);
    }

    public void SelectInstance(int instance)
    {
        selectedInstance = instance;

        // The first pass makes the normal colour of every non-selected button fully transparent;
        // the second pass gives the matching button a translucent red.
        foreach (GameObject instanceObj in instances)
        {
            InstancePrefabPanel instanceButton = instanceObj.GetComponentInChildren<InstancePrefabPanel>();
            if (instanceButton.instanceSO.InstanceID != selectedInstance)
            {
                ColorBlock colors = instanceButton.SelectButton.colors;
                colors.normalColor = new Color(255, 255, 255, 0);
                instanceButton.SelectButton.colors = colors;
            }
        }
        foreach (GameObject instanceObj in instances)
        {
            InstancePrefabPanel instanceButton = instanceObj.GetComponentInChildren<InstancePrefabPanel>();
            if (instanceButton.instanceSO.InstanceID == selectedInstance)
            {
                ColorBlock colors = instanceButton.SelectButton.colors;
                colors.normalColor = new Color(243 / 255f, 84 / 255f, 84 / 255f, 100 / 255f);
                instanceButton.SelectButton.colors = colors;
            }
        }
    }


    public void InitInstances()
    {
        // Clear old instances
        foreach (GameObject instance in instances)
        {
            // Destroy is deferred to the end of the frame, but the list is cleared at once, so no
            // old panel stays referenced.
            Destroy(instance);
        }
        instances.Clear();

        foreach (InstanceSO instanceSO in instancingManager.instanceDatabase.instances)
        {
            GameObject instanceObj = Instantiate(InstancePrefabGameobject, parentGameobject.transform);
            // Passing true lets the lookup find the panel component even on inactive children of
            // the prefab.
            instanceObj.GetComponentInChildren<InstancePrefabPanel>(true).InitInstance(instanceSO);
            instances.Add(instanceObj);
        }
    }
}
