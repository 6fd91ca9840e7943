/*
 * Holds the fighter class's networked combat stats: finisher damage multipliers, a healing
 * modifier, buff durations, and trait flags and tiers. Start fetches the Player and
 * PlayerCombatFighter components on the same object and hooks HarmonysBalanceEffect to
 * playerStats.healReceived. From then on, each qualifying heal advances a counter, and at a
 * tier-dependent threshold a self effect is applied and the counter resets. GetSkillEffect and
 * GetSkillParameters match a skill's ID against combatFighter's skill references in a fixed order
 * and return tooltip text or SkillParameters. The finisher entries read the finisher bonus
 * variables, capped at 3.5. Almost every variable can be written only by the server, so the
 * setters and Add methods must run there.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This Class is for all general and Blue specific Variables
/// </summary>
public class PlayerStatsFighter : PlayerStatsClass
{
    //Server Variables:
    public NetworkVariable<float> StrengthofHeartHealMod = new NetworkVariable<float>(1f, //Amount by which the healing is modified
    NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    /// <summary>
    /// Starts at 1 as a neutral multiplier. AddAOEFinisherBonus raises it, and GetSkillParameters
    /// passes it to Thunderous Strike, capped at 3.5.
    /// </summary>
    public NetworkVariable<float> AOEFinisherDMGBonus = new NetworkVariable<float>(1f, //Amount by which the AOE Finisher is modified
    NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    /// <summary>
    /// Starts at 1 as a neutral multiplier. AddSTFinisherBonus raises it, and GetSkillParameters
    /// passes it to both Sword of Justice and Blade Strike, capped at 3.5.
    /// </summary>
    public NetworkVariable<float> STFinisherDMGBonus = new NetworkVariable<float>(1f, //Amount by which the ST Finisher is modified
    NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    public NetworkVariable<float> DotDmgBonus = new NetworkVariable<float>(1f, //Amount by which the Damage over time is modifiefd
    NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    /// <summary>
    /// Counts heals received in combat while Harmony's Balance is traited. HarmonysBalanceEffect
    /// resets it to 0 each time it reaches the current tier's threshold.
    /// </summary>
    public NetworkVariable<int> HarmonysBalanceCounter = new NetworkVariable<int>(0,
    NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);


    //Traits

    [Header("Green Trait Last Stand")]
    public NetworkVariable<bool> LastStandTrait = new NetworkVariable<bool>(false,
    NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);


    [Header("Green Trait Heal on Dev Blow")]
    public NetworkVariable<bool> HealOnDevBlowTraited = new NetworkVariable<bool>(false,
    NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> HealOnDevBlowTier = new NetworkVariable<int>(0,
    NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    [Header("Green Trait Harmonys Balance")]
    public NetworkVariable<bool> HarmonysBalanceTraited = new NetworkVariable<bool>(false,
    NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    /// <summary>
    /// Unlike the neighbouring trait values, this is a plain int, so Netcode does not sync it.
    /// HarmonysBalanceEffect reads whatever this instance holds. Any value other than 1, 2 or 3,
    /// including the default 0, makes the effect do nothing.
    /// </summary>
    public int HarmonysBalanceTier;

    [Header("Green Trait Enfeeble Edge Healing")]
    public NetworkVariable<bool> EnfeebleHealTraited = new NetworkVariable<bool>(false,
    NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> enfeebleHealTraitTier = new NetworkVariable<int>(0,
    NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    [Header("Green Trait ChangingCombatGreen")]
    public NetworkVariable<bool> ChangingCombatGreen = new NetworkVariable<bool>(false, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<bool> ChangingCombatGreenTrait = new NetworkVariable<bool>(false, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> changingCombatUpgradeGreenTier = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    [Header("Blue Trait Feel the Pain")]
    public NetworkVariable<bool> FeelThePain = new NetworkVariable<bool>(false,
    NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    [Header("Blue Trait ChangingCombatBlue")]
    public NetworkVariable<bool> ChangingCombatBlue = new NetworkVariable<bool>(false, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<bool> ChangingCombatBlueTrait = new NetworkVariable<bool>(false, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> changingCombatUpgradeBlueTier = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    [Header("Blue Defensive Buffs")]
    private NetworkVariable<float> defensiveBuffDuration = new NetworkVariable<float>(0f,
    NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    /// <summary>
    /// Wraps the private networked duration. Reading works on every peer, but setting only succeeds
    /// on the server because of the write permission above.
    /// </summary>
    public float DefensiveBuffDuration
    {
        set
        {
            defensiveBuffDuration.Value = value;
        }
        get
        {
            return defensiveBuffDuration.Value;
        }
    }

    /// <summary>
    /// Adds mod with no clamp. A negative mod shortens the duration and can push it below zero.
    /// </summary>
    public void AddDefensiveBuffDuration(float mod)
    {
        defensiveBuffDuration.Value += mod;
    }

    [Header("Green Healing Buffs")]

    private NetworkVariable<float> healingBuffDuration = new NetworkVariable<float>(0f,
    NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public float HealingBuffDuration
    {
        set
        {
            healingBuffDuration.Value = value;
        }
        get
        {
            return healingBuffDuration.Value;
        }
    }

    /// <summary>
    /// Same pattern as AddDefensiveBuffDuration: an unclamped server-side addition to the healing
    /// buff duration.
    /// </summary>
    public void AddHealingBuffDuration(float mod)
    {
        healingBuffDuration.Value += mod;
    }

    [Header("Red Offensive Buffs")]
    private NetworkVariable<float> offensiveBuffDuration = new NetworkVariable<float>(0f,
    NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public float OffensiveBuffDuration
    {
        set
        {
            offensiveBuffDuration.Value = value;
        }
        get
        {
            return offensiveBuffDuration.Value;
        }
    }

    /// <summary>
    /// Same pattern for the offensive buff duration; negative values are not prevented.
    /// </summary>
    public void AddOffensiveBuffDuration(float mod)
    {
        offensiveBuffDuration.Value += mod;
    }

    // Red Traits Server Variables
    [Header("Red Trait Finding Gaps")]
    public NetworkVariable<bool> findingGapsActive = new NetworkVariable<bool>(false);
    /// <summary>
    /// The Red trait variables are declared without explicit permissions, so Netcode's defaults
    /// apply: everyone can read, only the server can write.
    /// </summary>
    public NetworkVariable<int> findingGapsTier = new NetworkVariable<int>(0);

    [Header("Red Trait Raging Frenzy")]
    public NetworkVariable<bool> rageFrenzyActive = new NetworkVariable<bool>(false);
    public NetworkVariable<int> rageFrenzyTier = new NetworkVariable<int>(0);

    [Header("Red Trait Swift Movements")]
    public NetworkVariable<bool> swiftMovementsActive = new NetworkVariable<bool>(false);

    [Header("Red Trait Deadly Precision")]
    public NetworkVariable<bool> deadlyPrecisionActive = new NetworkVariable<bool>(false);

    [Header("Red Trait Steady Aiming")]
    public NetworkVariable<bool> steadyAimingActive = new NetworkVariable<bool>(false);

    [Header("Red Trait Painful Bleeds")]
    public NetworkVariable<int> BleedCountIncrease = new NetworkVariable<int>(0);
    public NetworkVariable<bool> thounderousBleedSpreadActive = new NetworkVariable<bool>(false);

    [Header("Red Trait Exploit Injuries")]
    public NetworkVariable<bool> exploitInjuriesActive = new NetworkVariable<bool>(false);

    [Header("Red Trait Combat with Time")]
    public NetworkVariable<bool> combatWithTimeActive = new NetworkVariable<bool>(false);

    [Header("Red Trait Quick Focus")]
    public NetworkVariable<bool> finisherGiveFinishedActive = new NetworkVariable<bool>(false);
    public NetworkVariable<int> quickFocusTier = new NetworkVariable<int>(0);

    [Header("Red Trait Learn from Success")]
    public NetworkVariable<bool> learnFromSuccessActive = new NetworkVariable<bool>(false);

    [Header("Red Trait Blade Protection")]
    public NetworkVariable<int> bladeProtectionTier = new NetworkVariable<int>(0);

    /// <summary>
    /// Assigned in Start. Both skill lookups and the Harmony's Balance effect dereference it, so
    /// calling them before Start runs would fail.
    /// </summary>
    private PlayerCombatFighter combatFighter;

    public Player player;

    protected override void Start()
    {
        // The base start runs before the subscription below, so anything the base class prepares
        // is in place first.
        base.Start();
        player = GetComponent<Player>();
        combatFighter = GetComponent<PlayerCombatFighter>();

        // Each heal event raised by playerStats passes an ID here. HarmonysBalanceEffect filters
        // that ID against the player's base class.
        playerStats.healReceived += HarmonysBalanceEffect;
    }


    /// <summary>
    /// The guard ties the cap to the amount passed: at most five increments above the base of 1.
    /// With amount 0.5 the limit is 3.5, reached as 1, 1.5, 2, 2.5, 3, 3.5, after which further
    /// calls return early. Mixing different amounts shifts the limit. A value set higher through
    /// SetSTDmgBonus blocks all further additions.
    /// </summary>
    public void AddSTFinisherBonus(float amount)
    {
        if (STFinisherDMGBonus.Value >= ((5f * amount) + 1)) { return; }
        STFinisherDMGBonus.Value += amount;
    }

    public float GetSTFinisherBonus()
    {
        return STFinisherDMGBonus.Value;
    }

    public float GetAOEFinisherBonus()
    {
        return AOEFinisherDMGBonus.Value;
    }

    /// <summary>
    /// Same five-step rule as AddSTFinisherBonus. With amount 0.2 the value stops once it reaches
    /// 2.0.
    /// </summary>
    public void AddAOEFinisherBonus(float amount)
    {
        if (AOEFinisherDMGBonus.Value >= ((5f * amount) + 1)) { return; }
        AOEFinisherDMGBonus.Value += amount;
    }
    /// <summary>
    /// Unlike the finisher bonuses, the heal modifier has no limit and keeps growing with every
    /// call.
    /// </summary>
    public void AddHeartHealMod(float amount)
    {
        StrengthofHeartHealMod.Value += amount;
    }

    /// <summary>
    /// Overwrites the value directly, bypassing the five-step guard. Setting 1 restores the neutral
    /// multiplier.
    /// </summary>
    public void SetAOEDmgBonus(float amount)
    {
        AOEFinisherDMGBonus.Value = amount;
    }

    /// <summary>
    /// Direct overwrite of the single-target finisher bonus, with no guard.
    /// </summary>
    public void SetSTDmgBonus(float amount)
    {
        STFinisherDMGBonus.Value = amount;
    }

    /// <summary>
    /// The effect fires on the call where the counter already sits at the threshold; it does not
    /// fire on the call that reaches it. With tier 3 (threshold 20), heals 1 to 20 raise the
    /// counter from 0 to 20, and heal 21 applies the effect and resets. Tiers 1 and 2 therefore
    /// trigger on the 101st and 34th qualifying heal.
    /// </summary>
    public void HarmonysBalanceEffect(int ID)
    {
        // Heal events carrying any ID other than this player's base class ID are ignored entirely.
        if(ID !=  player.characterStatsBaseClass.BaseClassID) { return; }

        // Heals taken out of combat, or without the trait, neither advance nor reset the counter.
        if (HarmonysBalanceTraited.Value && playerStats.GetInCombat())
        {
            if (HarmonysBalanceTier == 1)
            {
                if(HarmonysBalanceCounter.Value >= 100)
                {
                    // Applies effect 101005 to the player through the combat component. The reset
                    // that follows starts the next cycle from 0.
                    combatFighter.AddEffectOnSelf(101005);
                    SetHarmonysBalanceCounter(0);
                }
                else
                {
                    AddHarmonysBalanceCounter(1);
                }
            }
            else if (HarmonysBalanceTier == 2)
            {
                if (HarmonysBalanceCounter.Value >= 33)
                {
                    combatFighter.AddEffectOnSelf(101005);
                    SetHarmonysBalanceCounter(0);
                }
                else
                {
                    AddHarmonysBalanceCounter(1);
                }
            }
            else if (HarmonysBalanceTier == 3)
            {
                if (HarmonysBalanceCounter.Value >= 20)
                {
                    combatFighter.AddEffectOnSelf(101005);
                    SetHarmonysBalanceCounter(0);
                }
                else
                {
                    AddHarmonysBalanceCounter(1);
                }
            }
        }
    }

    /// <summary>
    /// Writes the networked counter, so this must run on the server.
    /// </summary>
    public void SetHarmonysBalanceCounter(int amount)
    {
        HarmonysBalanceCounter.Value = amount;
    }

    /// <summary>
    /// No bound here; HarmonysBalanceEffect keeps the counter at or below the threshold by
    /// resetting it.
    /// </summary>
    public void AddHarmonysBalanceCounter(int amount)
    {
        HarmonysBalanceCounter.Value += amount;
    }


    //Skills:
    public override string GetSkillEffect(Skill assignedSkill)
    {

        //Effects:
        //Blue Balance skill
        if (assignedSkill.SkillID == combatFighter.GetBalanceSkill.SkillID)
        {
            
            // Checks run top to bottom and the first matching skill ID wins. The Balance skill is
            // read through GetBalanceSkill, while the others use direct skill references. This
            // tooltip is fixed text rather than a computed value.
            return EffectColors.healColor + "Frees you out of any Combat State and removes 2 negative Effects" + EffectColors.endColor;
        }

        //Blue Deep Strike
        else if (assignedSkill.SkillID == combatFighter.DeepStrikeSkill.SkillID)
        {
            // Damage tooltips wrap the value from GetSkillDamageTooltip in the damage colour tags.
            return $"{EffectColors.damageColor}" + GetSkillDamageTooltip(assignedSkill) + $" Damage{EffectColors.endColor}";
        }
        //Blue Fast Feet
        else if (assignedSkill.SkillID == combatFighter.FastFeetSkill.SkillID)
        {
            return $"{EffectColors.effectColor}+4 Runspeed" + EffectColors.endColor;
        }
        //Blue Swift Blade
        else if (assignedSkill.SkillID == combatFighter.SwiftBladeSkill.SkillID)
        {
            return $"{EffectColors.damageColor}" + GetSkillDamageTooltip(assignedSkill) + $" Damage{EffectColors.endColor}";
        }
        //Blue Aggressive Strike
        else if (assignedSkill.SkillID == combatFighter.AggressiveStrikeSkill.SkillID)
        {
            return $"{EffectColors.damageColor}" + GetSkillDamageTooltip(assignedSkill) + $" Damage{EffectColors.endColor}";
        }
        //Blue Sword of Justice
        else if (assignedSkill.SkillID == combatFighter.SwordOfJusticeSkill.SkillID)
        {
            return $"{EffectColors.damageColor}" + GetSkillDamageTooltip(assignedSkill) + $" Damage{EffectColors.endColor}";
        }
        //Blue Piercing Attack
        else if (assignedSkill.SkillID == combatFighter.PiercingAttackSkill.SkillID)
        {
            // Bleed skills append the bleed effect's preview on a new line, inside the same damage
            // colour block.
            return $"{EffectColors.damageColor}" + GetSkillDamageTooltip(assignedSkill) + $" Damage\n" + PiercingAttackBleedEffect.GetEffectPreview(playerStats, this) + EffectColors.endColor;
        }
        //Blue Make Him Bleed
        else if (assignedSkill.SkillID == combatFighter.MakeHimBleedSkill.SkillID)
        {
            return $"{EffectColors.damageColor}" + GetSkillDamageTooltip(assignedSkill) + $" Damage\n" + MakeHimBleedBleedEffect.GetEffectPreview(playerStats, this) + EffectColors.endColor;
        }
        //Blue Bleeding Out
        else if (assignedSkill.SkillID == combatFighter.BleedingOutSkill.SkillID)
        {
            return $"{EffectColors.damageColor}" + GetSkillDamageTooltip(assignedSkill) + $" Damage\n" + BleedingOutBleedEffect.GetEffectPreview(playerStats, this) + EffectColors.endColor;
        }
        //Blue Dance of Blades
        else if (assignedSkill.SkillID == combatFighter.DanceOfBladesSkill.SkillID)
        {
            return $"{EffectColors.damageColor}" + GetSkillDamageTooltip(assignedSkill) + $" Damage{EffectColors.endColor}";
        }
        //Blue Deep Cut
        else if (assignedSkill.SkillID == combatFighter.DeepCutSkill.SkillID)
        {
            return $"{EffectColors.damageColor}" + GetSkillDamageTooltip(assignedSkill) + $" Damage{EffectColors.endColor}";
        }
        //Blue Thunderous Strike
        else if (assignedSkill.SkillID == combatFighter.ThounderousStrikeSkill.SkillID)
        {
            return $"{EffectColors.damageColor}" + GetSkillDamageTooltip(assignedSkill) + $" Damage{EffectColors.endColor}";
        }
        //Blue Fleeting Strike
        else if (assignedSkill.SkillID == combatFighter.FleetingStrikeSkill.SkillID)
        {
            // Here the colour block closes before the Found Gaps debuff preview is added, so that
            // preview keeps its own formatting.
            return $"{EffectColors.damageColor}" + GetSkillDamageTooltip(assignedSkill) + $" Damage{EffectColors.endColor} \n{FoundGapsDebuff.GetEffectPreview(this)}";
        }

        //Red All In Skill
        else if (assignedSkill.SkillID == combatFighter.AllInSkill.SkillID)
        {
            // A null preview becomes an empty tooltip rather than a null string.
            return AllInEffectFighter.GetEffectPreview(this) ?? "";
        }

        //Red Furious Skill
        else if (assignedSkill.SkillID == combatFighter.FuriousSkill.SkillID)
        {
            // Same null handling as All In: a missing preview yields an empty string.
            return FuriousEffectFighter.GetEffectPreview(this) ?? "";
        }

        //Common Blade Strike Skill
        else if (assignedSkill.SkillID == combatFighter.BladeStrikeSkill.SkillID)
        {
            return $"{EffectColors.damageColor}" + GetSkillDamageTooltip(assignedSkill) + $" Damage{EffectColors.endColor}";
        }

        else
        {
            // Skill IDs with no match fall through to playerStats.NullRef(), whose result is
            // converted to the returned string.
            return playerStats.NullRef().ToString();
        }
    }

    public override SkillParameters GetSkillParameters(Skill assignedSkill)
    {

        //Effects:
        //Blue Deep Strike
        if (assignedSkill.SkillID == combatFighter.DeepStrikeSkill.SkillID)
        {
            // Every entry passes 0 as the third argument. The fourth argument is 1 except for the
            // three finishers, which pass a capped bonus.
            return new SkillParameters(assignedSkill, 1, 0, 1);
        }
        //Blue Swift Blade
        else if (assignedSkill.SkillID == combatFighter.SwiftBladeSkill.SkillID)
        {
            return new SkillParameters(assignedSkill, 1.2f, 0, 1);
        }
        //Blue Aggressive Strike
        else if (assignedSkill.SkillID == combatFighter.AggressiveStrikeSkill.SkillID)
        {
            return new SkillParameters(assignedSkill, 1.4f, 0, 1);
        }
        //Blue Sword of Justice
        else if (assignedSkill.SkillID == combatFighter.SwordOfJusticeSkill.SkillID)
        {
            // The bonus is capped at 3.5. For example, an STFinisherDMGBonus of 4 is passed as
            // 3.5, and one of 2.5 is passed unchanged.
            return new SkillParameters(assignedSkill, 3, 0, Mathf.Min(STFinisherDMGBonus.Value, 3.5f));
        }
        //Blue Piercing Attack
        else if (assignedSkill.SkillID == combatFighter.PiercingAttackSkill.SkillID)
        {
            return new SkillParameters(assignedSkill, 0.8f, 0, 1);
        }
        //Blue Make Him Bleed
        else if (assignedSkill.SkillID == combatFighter.MakeHimBleedSkill.SkillID)
        {
            return new SkillParameters(assignedSkill, 1.2f, 0, 1);
        }
        //Blue Bleeding Out
        else if (assignedSkill.SkillID == combatFighter.BleedingOutSkill.SkillID)
        {
            return new SkillParameters(assignedSkill, 1.6f, 0, 1);
        }
        //Blue Dance of Blades
        else if (assignedSkill.SkillID == combatFighter.DanceOfBladesSkill.SkillID)
        {
            return new SkillParameters(assignedSkill, 1.1f, 0, 1);
        }
        //Blue Deep Cut
        else if (assignedSkill.SkillID == combatFighter.DeepCutSkill.SkillID)
        {
            return new SkillParameters(assignedSkill, 1.3f, 0, 1);
        }
        //Blue Thunderous Strike
        else if (assignedSkill.SkillID == combatFighter.ThounderousStrikeSkill.SkillID)
        {
            // Thunderous Strike uses the AOE finisher bonus with the same 3.5 cap, paired with 2
            // as the second argument.
            return new SkillParameters(assignedSkill, 2, 0, Mathf.Min(AOEFinisherDMGBonus.Value, 3.5f));
        }
        //Blue Fleeting Strike
        else if (assignedSkill.SkillID == combatFighter.FleetingStrikeSkill.SkillID)
        {
            return new SkillParameters(assignedSkill, 1, 0, 1);
        }


        //Common Blade Strike Skill
        else if (assignedSkill.SkillID == combatFighter.BladeStrikeSkill.SkillID)
        {
            // Blade Strike receives exactly the same parameters as Sword of Justice, including the
            // single-target finisher bonus.
            return new SkillParameters(assignedSkill, 3, 0, Mathf.Min(STFinisherDMGBonus.Value, 3.5f));
        }

        else
        {
            // Any unmatched skill gets neutral parameters. This includes Balance, Fast Feet, All
            // In and Furious, which have tooltips but no entry above.
            return new SkillParameters(assignedSkill, 1, 0, 1);
        }


    }
}
