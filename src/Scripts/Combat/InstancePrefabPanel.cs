/*
 * One selectable entry in the instance list. InitInstance binds it to an InstanceSO and to the
 * first scene Instance with the same ID. A click forwards that ID to the parent InstanceFinder,
 * and Update disables the select button while that Instance is in use.
 */
using UnityEngine;
using UnityEngine.UI;

public class InstancePrefabPanel : MonoBehaviour
{
    public Instance assignedInstance;
    public InstanceSO instanceSO;
    public Text instanceName;
    public Button SelectButton;
    public InstanceFinder instanceFinder;
    public Image selectedIndicator;
    public void SelectInstance()
    {
        instanceFinder.SelectInstance(instanceSO.InstanceID);
    }

    public void InitInstance(InstanceSO instanceSO)
    {
        instanceFinder = GetComponentInParent<InstanceFinder>();
        this.instanceSO = instanceSO;
        assignedInstance = GetInstanceByID(this.instanceSO.InstanceID);
        instanceName.text = instanceSO.InstanceName;
    }

    // Update is called once per frame
    public void Update()
    {
        // When no scene Instance matches, the button's state is left as it is.
        if (assignedInstance != null)
        {
            if (assignedInstance.isUsed.Value)
            {
                SelectButton.interactable = false;
                return;
            }
            SelectButton.interactable = true;
        }
    }


    public Instance GetInstanceByID(int id)
    {
        foreach (Instance instance in FindObjectsOfType<Instance>())
        {
            if (id == instance.instanceSO.InstanceID)
            {
                return instance;
            }

        }
        return null;
    }


}
