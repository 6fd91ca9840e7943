using System;

// One character as it is saved in the database
[Serializable]
public class PlayerData
{
    public string playerName;
    public int playerLevel;
    public PlayerClass playerClass;
    public int currentXP;
    public int totalTraitPoints;
    public int availableTraitPoints;
    public Spec playerSpec;

    public TraitData traitData;
    public InventoryData inventoryData;
    public EquipmentData equipmentData;
    public AllQuestData questData;
}
