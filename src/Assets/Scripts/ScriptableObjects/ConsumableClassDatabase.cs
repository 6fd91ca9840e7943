/*
 * Asset listing ConsumableTypeAndCooldown entries, created from the Custom/ConsumableClassDatabase
 * menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Custom/ConsumableClassDatabase")]
[System.Serializable]
public class ConsumableClassDatabase : ScriptableObject {
    public List<ConsumableTypeAndCooldown> cooldownClasses;
}
