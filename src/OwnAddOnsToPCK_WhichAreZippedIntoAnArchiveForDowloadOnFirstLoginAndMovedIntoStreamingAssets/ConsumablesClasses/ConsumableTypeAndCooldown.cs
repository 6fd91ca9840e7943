/*
 * Defines a menu-creatable asset that pairs a numeric ID with a consumable type and a cooldown
 * value.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Custom/ConsumableClass")]
public class ConsumableTypeAndCooldown : ScriptableObject
{
    public int ID;
    
    public ConsumableType consumableType;
    
    public float cooldown;
}
