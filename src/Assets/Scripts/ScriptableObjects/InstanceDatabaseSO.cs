/*
 * Asset holding a list of InstanceSO entries, created from the Custom/Instances/InstanceDatabase
 * menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewInstanceDatabase", menuName = "Custom/Instances/InstanceDatabase")]
public class InstanceDatabaseSO : ScriptableObject {
    public List<InstanceSO> instances = new List<InstanceSO>();
}
