/*
 * Asset data for one instance: an ID matched against scene Instance objects and database lookups,
 * plus a display name, description and prefab.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewInstance", menuName = "Custom/Instances/Instance")]
public class InstanceSO : ScriptableObject
{
    public int InstanceID;
    public string InstanceName;
    [TextArea(3, 10)]
    public string InstanceDescription;


    public GameObject instancePrefab;
}
