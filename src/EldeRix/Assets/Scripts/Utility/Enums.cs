#region Character Stuff #

/// <summary>
/// Character types that exist.
/// </summary>
public enum CharacterType
{
    /// <summary>
    /// Unity stores enum fields by their numeric value. Inserting or reordering members in any enum
    /// here remaps values already saved in scenes and assets.
    /// </summary>
    Player,
    Enemy,
    NPC
}

/// <summary>
/// Our Classes.
/// </summary>
public enum PlayerClass
{
    /// <summary>
    /// None is 0, so an unset PlayerClass field reads as None.
    /// </summary>
    None,
    Fighter,
    Mage,
    Skinchanger,
    Swordmaster,
}

public enum Spec
{
    Blue,
    Green,
    Red,
    /// <summary>
    /// None is last (3), so an unset Spec field reads as Blue, not None.
    /// </summary>
    None,
}


#endregion
#region Item Stuff
/// <summary>
/// Different types of items that exist and are defined in the database.
/// </summary>
public enum ItemType
{
    Other,
    Equipment,
    Consumable,
}

public enum ItemRarety
{
    Common,
    Uncommon,
    Rare,
    Epic,
    Legendary,
}

public enum ConsumableType
{
    healPotion,
    gainEffect,
    ItemGain,
}

#endregion

#region Skill Stuff
/// <summary>
/// Affects the channel factor.
/// </summary>
public enum SkillType
{
    Melee,
    Ranged,
    Tactical,
    Instant,
    Induction_Skill,
    Toggle_Skill,
    Induction_Interrupt,
    CC_Breaker,
    Builder,
    Mid_Finisher,
    Finisher,
    Wrath_of_Blades,
    Protection_of_Blades,
    Regeneration_of_Blades
}
public enum WeaponType
{
    OneHanded,
    TwoHanded,
    TwoHandedAxe
}

/// <summary>
/// States a Character can Have affecting his combat Behaviour
/// </summary>
public enum CombatStates
{
    Stunned,
    Dazed,
    /// <summary>
    /// None is 2, so an unset CombatStates field reads as Stunned.
    /// </summary>
    None,
    Rooted,
    Feared
}

/// <summary>
/// States a player Can Have while Moving
/// </summary>
public enum PlayerStates
{
    Idle,
    Running,
    Jumping,
    Swimming,
    Sliding
}

public enum AttackStates
{
    None,
    Attacking,
    Inducting
}

#endregion

#region Enemy Stuff
/// <summary>
/// All the different enemies that exists within the game.
/// </summary>
public enum EnemyType
{
    /// <summary>
    /// Bear is the only member, so every unset EnemyType reads as Bear.
    /// </summary>
    Bear
}

public enum EnemyDifficultyLevel
{
    Easy,
    Normal,
    Hard,
    Legendary
}

public enum EnemyState
{
    Idle,
    Moving,
    Attacking
}
#endregion
#region Quests

public enum QuestState
{
    REQUIREMENTS_NOT_MET,
    CAN_START,
    IN_PROGRESS,
    CAN_FINISH,
    FINISHED
}

public enum QuestStepType
{
    KillEnemies,
    GatherItems,
    ExploreLocation,
    TalkToNPC,
    CompleteQuest
}

public enum Areas
{
    StarterZone,
    GrizzlyCave
}

#endregion

#region Groups

/// <summary>
/// Size of groups.
/// </summary>
public enum GroupSize
{
    Solo,
    Duo,
    Trio,
    SmallGroup,
    LargeGroup
}

public enum GroupContentDifficultyLevel
{
    Tier1,
    Tier2,
    Tier3
}
#endregion

#region NPC

/// <summary>
/// Defines type of NPC
/// </summary>
public enum NPCType
{
    QuestNPC,
    Trader,
    SellBuy,
    PickUpItem,
    NormalNPC
}

#endregion

#region Skill Effect
public enum SkillEffectType
{
    Buff,
    Damage,
    Heal,
    Debuff
}
#endregion

#region Character

public enum EquipmentSlot
{
    Mainhand,
    Offhand,
    Head,
    Chest,
    Legs,
    Boots,
    Relic,
}

public enum HealthZone
{
    /// <summary>
    /// Zones are 20 points wide down to 20, then 10 points wide.
    /// </summary>
    Zone100_80,
    Zone80_60,
    Zone60_40,
    Zone40_20,
    Zone20_10,
    Zone10_0
}
#endregion
