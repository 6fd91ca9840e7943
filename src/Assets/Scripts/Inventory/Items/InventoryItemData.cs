/*
 * Defines a ScriptableObject asset for one kind of item, created through the Custom/Inventory Item
 * menu, plus the CurrencyValues it carries. Inventory code reads its ID, Icon, MaxStackSize,
 * rarity and consumable settings.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CurrencyValues
{
    public int gold;
    public int silver;
    public int copper;
}

[System.Serializable]
[CreateAssetMenu(menuName = "Custom/Inventory Item")]
public class InventoryItemData : ScriptableObject
{
    public int ID;
    public string DisplayName;
    [TextArea(4, 4)]
    public string Description;
    public Sprite Icon;
    /// <summary>
    /// InventorySlot.RoomLeftInStack uses this as an inclusive upper limit, so a stack may reach
    /// exactly this size.
    /// </summary>
    public int MaxStackSize;
    public ItemType itemType;
    public ItemRarety itemRarety;
    public PlayerClass requiredClass;
    [SerializeField] public int minLevel;
    [SerializeField] public EquipmentSlot equipmentSlot;

    [Header("Only fill this if ItemType == Equipment && EquipmentSlot == Mainhand")]
    public WeaponType weaponType;

    [Header("Only fill this if ItemType == Consumable")]
    public ConsumableEffect consumableEffect;
    public bool consumedOnUse;

    [Header("Destroyable")]
    public bool NotDestroyable;

    [Header("Only fill this if ItemType == Equipment")]
    [SerializeField] public List<Stat> baseStats = new List<Stat>();

    [Header("Trader Values")]
    public CurrencyValues currencyValues = new CurrencyValues();
}
