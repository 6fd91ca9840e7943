/*
 * Drives the swordmaster's skill set on top of PlayerCombatClass. ExecuteSkill maps a requested
 * skill ID to a Use method, and each Use method hands the work to an inherited helper such as
 * StartInduction, BaseST, BaseAOEWithMaxTargetsAroundTarget, BaseSelfBuff or BaseTargetedHeal.
 * StartMethod must run before any cast, because it subscribes to the induction-completed and
 * took-damage events and attaches handlers to each Skill's three execute hooks;
 * FillSkillDictionary registers every skill's cooldown before generalCombat.InitiateCooldowns
 * runs. The six guards are inductions: a finished one comes back through InductionCompleted by
 * skill name, while damage ends one early through BreakInduction. Hook handlers ignore casts by
 * other players, then change the shared postureStances field or add effects to the target through
 * effectEventManager.
 */
using UnityEngine;
using Unity.Netcode;
using Unity.Collections;
using System;
using UnityEngine.EventSystems;
using System.ComponentModel.Design;

/// <summary>
/// Holds the Skill references, their cooldowns and the current posture, and relies on inherited
/// members such as playerStats, generalCombat, player, effectEventManager and isAnimating.
/// </summary>
public class PlayerCombatSwordmaster : PlayerCombatClass
{
    /// <summary>
    /// StartMethod and OnApplicationQuit dereference most of these Skill fields directly, so they
    /// must be set before StartMethod runs. QuickSlash, LieutenantsLitany, RiseToChallenge and
    /// Enrage only get a cooldown in FillSkillDictionary and have no hook handlers, so they do only
    /// what their Use method does.
    /// </summary>
    public Skill GuardOfWrathSkill;
    public Skill GuardOfOxSkill;
    public Skill PlowGuardSkill;
    public Skill GuardOfTheFoolSkill;
    public Skill GuardOfIronDoorsSkill;
    public Skill GuardOfDaySkill;
    public Skill QuickSlashSkill;
    public Skill TestTheirDefencesSkill;
    public Skill DeathByAThousandCutsSkill;
    public Skill MyPommelYourFaceSkill;
    public Skill BreakBondsSkill;
    public Skill LieutenantsLitanySkill;
    public Skill HammeringBlowsSkill;
    public Skill RiseToChallengeSkill;
    public Skill WrathCutSkill;
    public Skill LongPointSkill;
    public Skill DeceitfulStrikeSkill;
    public Skill OberhawSkill;
    public Skill TheFoolsGambitSkill;
    public Skill ForTheThroatSkill;
    public Skill SwordOfTheDawnSkill;
    public Skill DoubleDownSkill;
    public Skill EnrageSkill;

    /// <summary>
    /// CheckIfRedTreeThenChangeLieutanants picks between these two sprites for
    /// LieutenantsLitanySkill.Icon, depending on the player's spec.
    /// </summary>
    public Sprite LieutenantsLitanyIcon;
    public Sprite LieutenantsDirgeIcon;

    /// <summary>
    /// Each cooldown is passed, one per skill, to InitiateCooldownForSkill in FillSkillDictionary.
    /// GuardOfWrath's value is an int and is passed the same way as the floats.
    /// </summary>
    private readonly int GuardOfWrathCooldown = 30;
    private readonly float GuardOfOxCooldown = 30f;
    private float PlowGuardCooldown = 30f;
    private float GuardOfTheFoolCooldown = 60f;
    private float GuardOfIronDoorsCooldown = 30f;
    private float GuardOfDayCooldown = 45f;
    private readonly float QuickSlashCooldown = 5f;
    private readonly float TestTheirDefencesCooldown = 18f;
    private readonly float DeathByAThousandCutsCooldown = 20f;
    private readonly float MyPommelYourFaceCooldown = 12f;
    private readonly float BreakBondsCooldown = 15f;
    private readonly float LieutenantsLitanyCooldown = 75f;
    private float HammeringBlowsCooldown = 45f;
    private readonly float RiseToChallengeCooldown = 15f;
    private readonly float WrathCutCooldown = 30f;
    private readonly float LongPointCooldown = 40f;
    private readonly float DeceitfulStrikeCooldown = 30f;
    private readonly float OberhawCooldown = 40f;
    private readonly float TheFoolsGambitCooldown = 60f;
    private readonly float ForTheThroatCooldown = 30f;
    private readonly float SwordOfTheDawnCooldown = 25f;
    private readonly float DoubleDownCooldown = 20f;
    private readonly float EnrageCooldown = 120f;

    /// <summary>
    /// Written onto LieutenantsLitanySkill by CheckIfRedTreeThenChangeLieutanants when the spec is
    /// not Red.
    /// </summary>
    private string LieutenantsLitanyName = "Lieutant's Litany";
    private string LieutenantsLitanyDescription = "You bolster your allies with a quick heal.";
    private SkillType LieutenantsLitanySkillType = SkillType.Instant;
    private SkillEffectType LieutenantsLitanySkillEffectType = SkillEffectType.Heal;

    /// <summary>
    /// Written onto LieutenantsLitanySkill in place of the Litany text when the spec is Red.
    /// </summary>
    private string LieutenantsDirgeName = "Lieutenant's Dirge";
    private string LieutenantsDirgeDescription = "You bolster your allies with increased fervour.";
    private SkillType LieutenantsDirgeSkillType = SkillType.Induction_Skill;
    private int LieutenantsDirgeCooldown = 50;
    private SkillEffectType LieutenantsDirgeSkillEffectType;

    /// <summary>
    /// This is the current stance. It is only changed through OnPostureChange, which calls
    /// RemovePostureEffect before storing the new value. StartMethod sets it to Unguarded again,
    /// matching the initializer.
    /// </summary>
    PostureStances postureStances = PostureStances.Unguarded;
    /// <summary>
    /// Fetched in StartMethod from this GameObject. HookMethodForTheThroat2 reads its damage
    /// threshold from it, so it must be present before that hook fires.
    /// </summary>
    PlayerStatsSwordmaster playerStatsSwordmaster;
    /// <summary>
    /// Fetched in StartMethod with includeInactive set, so it is found even when the child object
    /// is disabled.
    /// </summary>
    HeavyBlows heavyBlows;
    /// <summary>
    /// Fetched like heavyBlows. Its DeathByAThousandBladeTrait flag is read on every Death By A
    /// Thousand Cuts hit to decide whether the extra effect is added.
    /// </summary>
    DeathByAThousandBlades thousandBlades;

    /// <summary>
    /// Guards other than the Fool move to Guard. The Fool, Wrath Cut and the Fool's Gambit move to
    /// Vulnerable. A completed induction and several strikes move to Neutral. Break Bonds,
    /// Hammering Blows and For The Throat move to Unguarded.
    /// </summary>
    public enum PostureStances
    {
        Neutral,
        Unguarded,
        Vulnerable,
        Guard,
    }

    /// <summary>
    /// StartMethod resets this to None. This class does not read it.
    /// </summary>
    public AbleToPlaySkills skillAbleToPlay = AbleToPlaySkills.None;

    /// <summary>
    /// None is declared last, so its underlying value is 10, while default(AbleToPlaySkills) is
    /// WrathCut (0). That is why both fields are given None explicitly rather than left at their
    /// default.
    /// </summary>
    public enum AbleToPlaySkills
    {
        WrathCut,
        Long_Point,
        DeceitfulStrike,
        Oberhaw,
        TheFoolsGambit,
        ForTheThroat,
        LieutenantsLitany,
        HammeringBlows,
        SwordOfTheDawn,
        DoubleDown,
        None,
    }

    /// <summary>
    /// Second slot with the same rules as skillAbleToPlay; StartMethod also resets it to None.
    /// </summary>
    public AbleToPlaySkills skillsAbleToPlaySlot2 = AbleToPlaySkills.None;

    /// <summary>
    /// The base setup runs first, and the subscriptions and component lookups follow. Every hooked
    /// Skill gets a handler on all three hooks, with NoMethodHook filling the slots that have no
    /// work. OnApplicationQuit removes the same hook pairs.
    /// </summary>
    public override void StartMethod()
    {
        base.StartMethod();

        // The event is raised with an induction name and a character. The string overload of
        // InductionCompleted filters out other characters before matching the name.
        playerStats.inductionCompleted += InductionCompleted;

        // Any damage reported here goes to BreakInduction, which cuts a running guard induction
        // short.
        playerStats.tookDamage += BreakInduction;

        skillAbleToPlay = AbleToPlaySkills.None;
        skillsAbleToPlaySlot2 = AbleToPlaySkills.None;

        // Goes through OnPostureChange rather than assigning the field, so RemovePostureEffect
        // also runs at startup.
        OnPostureChange(PostureStances.Unguarded);

        playerStatsSwordmaster = GetComponent<PlayerStatsSwordmaster>();

        // Passing true includes inactive children, so trait objects are found even while switched
        // off.
        heavyBlows = GetComponentInChildren<HeavyBlows>(true);
        thousandBlades = GetComponentInChildren<DeathByAThousandBlades>(true);

        // Each Skill exposes three hooks, OnExecuteHook, OnExecute2Hook and
        // OnExecuteHookWithFloat. The float variant also passes the damage dealt, which is why
        // only the damage-based handlers sit on it.
        GuardOfWrathSkill.OnExecuteHook += HookMethodGuardOfWrath;
        GuardOfWrathSkill.OnExecute2Hook += NoMethodHook;
        GuardOfWrathSkill.OnExecuteHookWithFloat += NoMethodHook;

        GuardOfOxSkill.OnExecuteHook += HookMethodGuardOfOx;
        GuardOfOxSkill.OnExecute2Hook += NoMethodHook;
        GuardOfOxSkill.OnExecuteHookWithFloat += NoMethodHook;

        PlowGuardSkill.OnExecuteHook += HookMethodPlowGuard;
        PlowGuardSkill.OnExecute2Hook += NoMethodHook;
        PlowGuardSkill.OnExecuteHookWithFloat += NoMethodHook;

        GuardOfTheFoolSkill.OnExecuteHook += HookMethodGuardOfTheFool;
        GuardOfTheFoolSkill.OnExecute2Hook += NoMethodHook;
        GuardOfTheFoolSkill.OnExecuteHookWithFloat += NoMethodHook;

        GuardOfIronDoorsSkill.OnExecuteHook += HookMethodGuardOfIronDoors;
        GuardOfIronDoorsSkill.OnExecute2Hook += NoMethodHook;
        GuardOfIronDoorsSkill.OnExecuteHookWithFloat += NoMethodHook;

        GuardOfDaySkill.OnExecuteHook += HookMethodGuardOfDay;
        GuardOfDaySkill.OnExecute2Hook += NoMethodHook;
        GuardOfDaySkill.OnExecuteHookWithFloat += NoMethodHook;

        TestTheirDefencesSkill.OnExecuteHook += HookMethodTestTheirDefences;
        TestTheirDefencesSkill.OnExecute2Hook += NoMethodHook;
        TestTheirDefencesSkill.OnExecuteHookWithFloat += NoMethodHook;

        MyPommelYourFaceSkill.OnExecuteHook += HookMethodMyPommelYourFace;
        MyPommelYourFaceSkill.OnExecute2Hook += NoMethodHook;
        MyPommelYourFaceSkill.OnExecuteHookWithFloat += NoMethodHook;

        HammeringBlowsSkill.OnExecuteHook += HookMethodHammeringBlows;
        HammeringBlowsSkill.OnExecute2Hook += NoMethodHook;
        HammeringBlowsSkill.OnExecuteHookWithFloat += NoMethodHook;

        WrathCutSkill.OnExecuteHook += HookMethodWrathCut;
        WrathCutSkill.OnExecute2Hook += NoMethodHook;
        WrathCutSkill.OnExecuteHookWithFloat += NoMethodHook;

        LongPointSkill.OnExecuteHook += HookMethodLongPoint;
        LongPointSkill.OnExecute2Hook += NoMethodHook;
        LongPointSkill.OnExecuteHookWithFloat += NoMethodHook;

        DeceitfulStrikeSkill.OnExecuteHook += HookMethodDeceitfulStrike;
        DeceitfulStrikeSkill.OnExecute2Hook += NoMethodHook;
        DeceitfulStrikeSkill.OnExecuteHookWithFloat += NoMethodHook;

        OberhawSkill.OnExecuteHook += HookMethodOberhaw;
        OberhawSkill.OnExecute2Hook += NoMethodHook;
        OberhawSkill.OnExecuteHookWithFloat += NoMethodHook;

        TheFoolsGambitSkill.OnExecuteHook += HookMethodTheFoolsGambit;
        // The Fool's Gambit is the only skill here with a real handler on the second hook.
        TheFoolsGambitSkill.OnExecute2Hook += HookMethod2TheFoolsGambit;
        TheFoolsGambitSkill.OnExecuteHookWithFloat += NoMethodHook;

        ForTheThroatSkill.OnExecuteHook += HookMethodForTheThroat;
        ForTheThroatSkill.OnExecute2Hook += NoMethodHook;
        // For The Throat compares the damage of the hit in this float hook, while its plain hook
        // only changes posture.
        ForTheThroatSkill.OnExecuteHookWithFloat += HookMethodForTheThroat2;

        SwordOfTheDawnSkill.OnExecuteHook += HookMethodSwordOfTheDawn;
        SwordOfTheDawnSkill.OnExecute2Hook += NoMethodHook;
        SwordOfTheDawnSkill.OnExecuteHookWithFloat += HookMethodSwordOfTheDawn2;

        // Both handlers add the same effects. Whether one cast triggers one or both depends on
        // which hooks the Skill invokes.
        DeathByAThousandCutsSkill.OnExecuteHook += HookMethodDeathByAThousandCuts1;
        DeathByAThousandCutsSkill.OnExecute2Hook += NoMethodHook;
        DeathByAThousandCutsSkill.OnExecuteHookWithFloat += HookMethodDeathByAThousandCuts2;

        BreakBondsSkill.OnExecuteHook += HookMethodBreakBonds;
        BreakBondsSkill.OnExecute2Hook += NoMethodHook;
        BreakBondsSkill.OnExecuteHookWithFloat += NoMethodHook;

        DoubleDownSkill.OnExecuteHook += HookMethodDoubleDown;
        DoubleDownSkill.OnExecute2Hook += NoMethodHook;
        DoubleDownSkill.OnExecuteHookWithFloat += NoMethodHook;
    }

    /// <summary>
    /// Each skill is registered with its cooldown first, and generalCombat.InitiateCooldowns is
    /// called only after all registrations, so it sees the full set. A skill missing here has no
    /// entry for GetRemainingCooldown or SetRemainingCooldown to work with.
    /// </summary>
    public override void FillSkillDictionary()
    {
        InitiateCooldownForSkill(GuardOfWrathSkill, GuardOfWrathCooldown);
        InitiateCooldownForSkill(GuardOfOxSkill, GuardOfOxCooldown);
        InitiateCooldownForSkill(PlowGuardSkill, PlowGuardCooldown);
        InitiateCooldownForSkill(GuardOfTheFoolSkill, GuardOfTheFoolCooldown);
        InitiateCooldownForSkill(GuardOfIronDoorsSkill, GuardOfIronDoorsCooldown);
        InitiateCooldownForSkill(GuardOfDaySkill, GuardOfDayCooldown);
        InitiateCooldownForSkill(QuickSlashSkill, QuickSlashCooldown);
        InitiateCooldownForSkill(TestTheirDefencesSkill, TestTheirDefencesCooldown);
        InitiateCooldownForSkill(DeathByAThousandCutsSkill, DeathByAThousandCutsCooldown);
        InitiateCooldownForSkill(MyPommelYourFaceSkill, MyPommelYourFaceCooldown);
        InitiateCooldownForSkill(BreakBondsSkill, BreakBondsCooldown);
        InitiateCooldownForSkill(LieutenantsLitanySkill, LieutenantsLitanyCooldown);
        InitiateCooldownForSkill(HammeringBlowsSkill, HammeringBlowsCooldown);
        InitiateCooldownForSkill(RiseToChallengeSkill, RiseToChallengeCooldown);
        InitiateCooldownForSkill(WrathCutSkill, WrathCutCooldown);
        InitiateCooldownForSkill(LongPointSkill, LongPointCooldown);
        InitiateCooldownForSkill(DeceitfulStrikeSkill, DeceitfulStrikeCooldown);
        InitiateCooldownForSkill(OberhawSkill, OberhawCooldown);
        InitiateCooldownForSkill(TheFoolsGambitSkill, TheFoolsGambitCooldown);
        InitiateCooldownForSkill(ForTheThroatSkill, ForTheThroatCooldown);
        InitiateCooldownForSkill(SwordOfTheDawnSkill, SwordOfTheDawnCooldown);
        InitiateCooldownForSkill(DoubleDownSkill, DoubleDownCooldown);
        InitiateCooldownForSkill(EnrageSkill, EnrageCooldown);
        generalCombat.InitiateCooldowns();
    }

    /// <summary>
    /// Overrides the base Update with an empty body and does not call base.Update, so any per-frame
    /// logic in PlayerCombatClass.Update does not run for this class.
    /// </summary>
    public override void Update()
    {
    }

    #region MarkingSkillsAsUnlocked

    public void MarkingSkillsAsLocked()
    {
    }
    #endregion

    #region EventHandlerCalls



    /// <summary>
    /// Maps a finished induction back to its guard by comparing InductionName with each guard's
    /// SkillName. The ifs are independent, so a name shared by two guards completes both. For
    /// example, a name equal to PlowGuardSkill.SkillName calls InductionCompleted(PlowGuardSkill,
    /// 102010), and that number is the effect ID given to AddEffectOnSelf. Names matching no guard
    /// do nothing.
    /// </summary>
    public void InductionCompleted(string InductionName, CharacterStatsBaseClass player)
    {
        // The event is raised for every character, so only a reference equal to this GameObject's
        // CharacterStatsBaseClass is handled.
        if (player != GetComponent<CharacterStatsBaseClass>())
        {
            return;
        }

        if (InductionName == GuardOfWrathSkill.SkillName)
        {
            InductionCompleted(GuardOfWrathSkill, 102008);
        }
        if (InductionName == GuardOfOxSkill.SkillName)
        {
            InductionCompleted(GuardOfOxSkill, 102007);
        }
        if (InductionName == PlowGuardSkill.SkillName)
        {
            InductionCompleted(PlowGuardSkill, 102010);
        }
        if (InductionName == GuardOfTheFoolSkill.SkillName)
        {
            InductionCompleted(GuardOfTheFoolSkill, 102006);
        }
        if (InductionName == GuardOfIronDoorsSkill.SkillName)
        {
            InductionCompleted(GuardOfIronDoorsSkill, 102005);
        }
        if (InductionName == GuardOfDaySkill.SkillName)
        {
            InductionCompleted(GuardOfDaySkill, 102004);
        }
    }

    /// <summary>
    /// Looks up the executing active skill whose name equals the current InductionSkillName before
    /// calling playerStats.BreakInduction, so the search sees the name as it was when the damage
    /// arrived. With a null generalCombat the lookup yields null, and only the break itself runs.
    /// The executing flag is cleared only when a match exists and attackState is None; otherwise
    /// the skill keeps isExecuting set.
    /// </summary>
    public void BreakInduction(CharacterStatsBaseClass target, CharacterStatsBaseClass source, float damage)
    {
        var guard = generalCombat?.activeSkills.Find(s => s.isExecuting && s.skill.SkillName == playerStats.InductionSkillName.Value.ToString());
        playerStats.BreakInduction(target);
        if (guard != null && playerStats.attackState.Value == AttackStates.None) generalCombat.SetIsExecuting(guard.skill, false); // the broken guard runs no more
    }

    /// <summary>
    /// RemovePostureEffect always runs first, even when the new stance equals the current one, so
    /// reapplying a stance still clears the old effect.
    /// </summary>
    public void OnPostureChange(PostureStances postureStance)
    {
        RemovePostureEffect();
        postureStances = postureStance;
    }

    public void RemovePostureEffect()
    {

    }

    /// <summary>
    /// Tests skills in a fixed order and runs the first whose SkillID equals assignedSkillID and
    /// whose requirements are met, then returns. The &amp;&amp; short-circuits, so
    /// GetSkillInstanceToSkill is only queried for a matching ID. If the ID matches but
    /// requirements fail, checking continues with the later skills, and an ID matching nothing does
    /// nothing.
    /// </summary>
    public void ExecuteSkill(int assignedSkillID)
    {
        if (assignedSkillID == GuardOfWrathSkill.SkillID && generalCombat.GetSkillInstanceToSkill(GuardOfWrathSkill).GetRequirementsMet())
        {
            UseGuardOfWrath();
            return;
        }
        if (assignedSkillID == GuardOfOxSkill.SkillID && generalCombat.GetSkillInstanceToSkill(GuardOfOxSkill).GetRequirementsMet())
        {
            UseGuardOfOx();
            return;
        }
        if (assignedSkillID == PlowGuardSkill.SkillID && generalCombat.GetSkillInstanceToSkill(PlowGuardSkill).GetRequirementsMet())
        {
            UsePlowGuard();
            return;
        }
        if (assignedSkillID == GuardOfTheFoolSkill.SkillID && generalCombat.GetSkillInstanceToSkill(GuardOfTheFoolSkill).GetRequirementsMet())
        {
            UseGuardOfTheFool();
            return;
        }
        if (assignedSkillID == GuardOfIronDoorsSkill.SkillID && generalCombat.GetSkillInstanceToSkill(GuardOfIronDoorsSkill).GetRequirementsMet())
        {
            UseGuardOfIronDoors();
            return;
        }
        if (assignedSkillID == GuardOfDaySkill.SkillID && generalCombat.GetSkillInstanceToSkill(GuardOfDaySkill).GetRequirementsMet())
        {
            UseGuardOfDay();
            return;
        }
        if (assignedSkillID == QuickSlashSkill.SkillID && generalCombat.GetSkillInstanceToSkill(QuickSlashSkill).GetRequirementsMet())
        {
            UseQuickSlash();
            return;
        }
        if (assignedSkillID == TestTheirDefencesSkill.SkillID && generalCombat.GetSkillInstanceToSkill(TestTheirDefencesSkill).GetRequirementsMet())
        {
            UseTestTheirDefences();
            return;
        }
        if (assignedSkillID == DeathByAThousandCutsSkill.SkillID && generalCombat.GetSkillInstanceToSkill(DeathByAThousandCutsSkill).GetRequirementsMet())
        {
            UseDeathByAThousandCuts();
            return;
        }
        if (assignedSkillID == MyPommelYourFaceSkill.SkillID && generalCombat.GetSkillInstanceToSkill(MyPommelYourFaceSkill).GetRequirementsMet())
        {
            UseMyPommelYourFace();
            return;
        }
        if (assignedSkillID == BreakBondsSkill.SkillID && generalCombat.GetSkillInstanceToSkill(BreakBondsSkill).GetRequirementsMet())
        {
            UseBreakBonds();
            return;
        }
        if (assignedSkillID == LieutenantsLitanySkill.SkillID && generalCombat.GetSkillInstanceToSkill(LieutenantsLitanySkill).GetRequirementsMet())
        {
            UseLieutenantsLitany();
            return;
        }
        if (assignedSkillID == HammeringBlowsSkill.SkillID && generalCombat.GetSkillInstanceToSkill(HammeringBlowsSkill).GetRequirementsMet())
        {
            UseHammeringBlows();
            return;
        }

        if (assignedSkillID == RiseToChallengeSkill.SkillID && generalCombat.GetSkillInstanceToSkill(RiseToChallengeSkill).GetRequirementsMet())
        {
            UseRiseToChallenge();
            return;
        }
        if (assignedSkillID == WrathCutSkill.SkillID && generalCombat.GetSkillInstanceToSkill(WrathCutSkill).GetRequirementsMet())
        {
            UseWrathCut();
            return;
        }
        if (assignedSkillID == LongPointSkill.SkillID && generalCombat.GetSkillInstanceToSkill(LongPointSkill).GetRequirementsMet())
        {
            UseLongPoint();
            return;
        }
        if (assignedSkillID == DeceitfulStrikeSkill.SkillID && generalCombat.GetSkillInstanceToSkill(DeceitfulStrikeSkill).GetRequirementsMet())
        {
            UseDeceitfulStrike();
            return;
        }
        if (assignedSkillID == OberhawSkill.SkillID && generalCombat.GetSkillInstanceToSkill(OberhawSkill).GetRequirementsMet())
        {
            UseOberhaw();
            return;
        }
        if (assignedSkillID == TheFoolsGambitSkill.SkillID && generalCombat.GetSkillInstanceToSkill(TheFoolsGambitSkill).GetRequirementsMet())
        {
            UseTheFoolsGambit();
            return;
        }
        if (assignedSkillID == ForTheThroatSkill.SkillID && generalCombat.GetSkillInstanceToSkill(ForTheThroatSkill).GetRequirementsMet())
        {
            UseForTheThroat();
            return;
        }
        if (assignedSkillID == SwordOfTheDawnSkill.SkillID && generalCombat.GetSkillInstanceToSkill(SwordOfTheDawnSkill).GetRequirementsMet())
        {
            UseSwordOfTheDawn();
            return;
        }
        if (assignedSkillID == DoubleDownSkill.SkillID && generalCombat.GetSkillInstanceToSkill(DoubleDownSkill).GetRequirementsMet())
        {
            UseDoubleDown();
            return;
        }
        if (assignedSkillID == EnrageSkill.SkillID && generalCombat.GetSkillInstanceToSkill(EnrageSkill).GetRequirementsMet())
        {
            UseEnrage();
            return;
        }
    }
    #endregion

    #region Guards

    #region GuardOfWrath

    /// <summary>
    /// All six guards start an induction with the same 6f value. The finish arrives later through
    /// InductionCompleted and an interruption through BreakInduction.
    /// </summary>
    public void UseGuardOfWrath()
    {
        StartInduction(GuardOfWrathSkill, 6f);
    }

    /// <summary>
    /// The hook carries the casting Player, and every guard handler returns unless it is this
    /// class's player, so another player's cast changes nothing here.
    /// </summary>
    public void HookMethodGuardOfWrath(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if (player != this.player)
        {
            return;
        }
        OnPostureChange(PostureStances.Guard);
    }

    #endregion

    #region GuardOfOx

    public void UseGuardOfOx()
    {
        StartInduction(GuardOfOxSkill, 6f);
    }

    public void HookMethodGuardOfOx(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if (player != this.player)
        {
            return;
        }
        OnPostureChange(PostureStances.Guard);
    }

    #endregion

    #region PlowGuard

    public void UsePlowGuard()
    {
        StartInduction(PlowGuardSkill, 6f);
    }

    public void HookMethodPlowGuard(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if (player != this.player)
        {
            return;
        }
        OnPostureChange(PostureStances.Guard);
    }

    #endregion

    #region GuardOfTheFool

    public void UseGuardOfTheFool()
    {
        StartInduction(GuardOfTheFoolSkill, 6f);
    }

    /// <summary>
    /// Unlike the other guards, the Fool's handler moves to Vulnerable rather than Guard.
    /// </summary>
    public void HookMethodGuardOfTheFool(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if (player != this.player)
        {
            return;
        }
        OnPostureChange(PostureStances.Vulnerable);
    }

    #endregion

    #region GuardOfIronDoors

    public void UseGuardOfIronDoors()
    {
        StartInduction(GuardOfIronDoorsSkill, 6f);
    }

    public void HookMethodGuardOfIronDoors(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if (player != this.player)
        {
            return;
        }
        OnPostureChange(PostureStances.Guard);
    }

    #endregion

    #region GuardOfDay

    public void UseGuardOfDay()
    {
        StartInduction(GuardOfDaySkill, 6f);
    }

    public void HookMethodGuardOfDay(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if (player != this.player)
        {
            return;
        }
        OnPostureChange(PostureStances.Guard);
    }

    #endregion

    #endregion

    #region Focussed Strikes

    #region QuickSlash

    /// <summary>
    /// Runs only the base single-target strike. Quick Slash has no hooks, so no posture change or
    /// effect follows.
    /// </summary>
    public void UseQuickSlash()
    {
        BaseST(QuickSlashSkill, "Focussed Strike");
    }

    #endregion

    #region TestTheirDefences

    public void UseTestTheirDefences()
    {
        BaseST(TestTheirDefencesSkill, "Focussed Strike");
    }

    /// <summary>
    /// Adds effect 102002 with this player's stats as the source.
    /// </summary>
    public void HookMethodTestTheirDefences(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if (player != this.player)
        {
            return;
        }
        effectEventManager.AddEffectOnCharacterStatsBaseClass(target, playerStats, 102002); //Affects target
    }
    #endregion

    #region DeathByAThousandCuts

    public void UseDeathByAThousandCuts()
    {
        // Strikes around the target and is limited to at most 5 targets. Each hit reaches the
        // Death By A Thousand Cuts hooks.
        BaseAOEWithMaxTargetsAroundTarget(DeathByAThousandCutsSkill, "Focussed Strike", 5);
    }

    public void HookMethodDeathByAThousandCuts1(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if (player != this.player)
        {
            return;
        }
        effectEventManager.AddEffectOnCharacterStatsBaseClass(target, playerStats, 102025); //This is Bleed
        // The trait flag is read on each hit, so turning the trait on or off takes effect on the
        // next hit.
        if (thousandBlades.DeathByAThousandBladeTrait)
        {
            effectEventManager.AddEffectOnCharacterStatsBaseClass(target, playerStats, 102001); //This is Thousand Blades Effect
        }
    }

    public void HookMethodDeathByAThousandCuts2(Skill assignedSkill, float damage, Player player, CharacterStatsBaseClass target)
    {
        if (player != this.player)
        {
            return;
        }
        effectEventManager.AddEffectOnCharacterStatsBaseClass(target, playerStats, 102025); //This is Bleed
        if (thousandBlades.DeathByAThousandBladeTrait)
        {
            effectEventManager.AddEffectOnCharacterStatsBaseClass(target, playerStats, 102001); //This is Thousand Blades Effect
        }
    }
    #endregion

    #region MyPommelYourFace

    public void UseMyPommelYourFace()
    {
        BaseST(MyPommelYourFaceSkill, "Focussed Strike");
    }

    public void HookMethodMyPommelYourFace(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if (player != this.player)
        {
            return;
        }
        inductionInterruptManager.InvokeInterruptOnCharacterStatsBaseClass(target); //This is interrupt
    }
    #endregion

    #region BreakBondsSkill

    /// <summary>
    /// A self-buff whose hook drops posture to Unguarded and clears the combat state.
    /// </summary>
    public void UseBreakBonds()
    {
        BaseSelfBuff(BreakBondsSkill, "a");
    }

    public void HookMethodBreakBonds(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if (player != this.player)
        {
            return;
        }
        OnPostureChange(PostureStances.Unguarded);
        // Resetting combatState to None here is what lets Break Bonds leave the current combat
        // state, beyond the posture change.
        playerStats.combatState.Value = CombatStates.None;
    }
    #endregion

    #region LieutenantsLitany

    /// <summary>
    /// A targeted heal with no hook handler. CheckIfRedTreeThenChangeLieutanants can rename this
    /// Skill to the Dirge without changing its cooldown or what this method calls.
    /// </summary>
    public void UseLieutenantsLitany()
    {
        BaseTargetedHeal(LieutenantsLitanySkill, "a");
    }

    #endregion

    #region HammeringBlowsSkill

    public void UseHammeringBlows()
    {
        BaseST(HammeringBlowsSkill, "Focussed Strike");
    }

    public void HookMethodHammeringBlows(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if (player != this.player)
        {
            return;
        }
        // Hammering Blows drops posture to Unguarded.
        OnPostureChange(PostureStances.Unguarded);
    }

    #endregion

    #region RiseToChallengeSkill

    public void UseRiseToChallenge()
    {

    }

    #endregion

    #region WrathCutSkill

    public void UseWrathCut()
    {
        BaseST(WrathCutSkill, "Focussed Strike");
    }

    public void HookMethodWrathCut(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if (player != this.player)
        {
            return;
        }
        // Wrath Cut leaves the swordmaster Vulnerable.
        OnPostureChange(PostureStances.Vulnerable);
    }

    #endregion

    #region LongPointSkill

    public void UseLongPoint()
    {
        BaseST(LongPointSkill, "Focussed Strike");
    }

    public void HookMethodLongPoint(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if (player != this.player)
        {
            return;
        }
        // Without the includeInactive flag, GetComponentInChildren only finds an active
        // CompletedPlowGuard on this object or its children. Long Point reaches Neutral only while
        // such a component is active; otherwise posture is left as it was.
        if (GetComponentInChildren<CompletedPlowGuard>())
        {
            OnPostureChange(PostureStances.Neutral);
        }
    }

    #endregion

    #region DeceitfulStrikeSkill

    public void UseDeceitfulStrike()
    {
        BaseST(DeceitfulStrikeSkill, "Focussed Strike");
    }

    public void HookMethodDeceitfulStrike(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if (player != this.player)
        {
            return;
        }
        // Deceitful Strike, Oberhaw, Sword of the Dawn and Double Down all settle posture to
        // Neutral.
        OnPostureChange(PostureStances.Neutral);
    }

    #endregion

    #region OberhawSkill

    public void UseOberhaw()
    {
        BaseST(OberhawSkill, "Focussed Strike");
    }

    public void HookMethodOberhaw(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if (player != this.player)
        {
            return;
        }
        OnPostureChange(PostureStances.Neutral);
    }

    #endregion

    #region TheFoolsGambitSkill

    public void UseTheFoolsGambit()
    {
        BaseST(TheFoolsGambitSkill, "Focussed Strike");
    }

    public void HookMethodTheFoolsGambit(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if (player != this.player)
        {
            return;
        }
        // The Fool's Gambit leaves the swordmaster Vulnerable through its first hook, and its
        // second hook is handled separately below.
        OnPostureChange(PostureStances.Vulnerable);
    }

    public void HookMethod2TheFoolsGambit(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if (player != this.player)
        {
            return;
        }
        float f = UnityEngine.Random.Range(0f, 1f);
    }
    #endregion

    #region ForTheThroatSkill

    public void UseForTheThroat()
    {
        BaseST(ForTheThroatSkill, "Focussed Strike");
    }

    public void HookMethodForTheThroat(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if (player != this.player)
        {
            return;
        }
        // For The Throat drops posture to Unguarded. The effect on the target is decided by the
        // damage check in the float hook.
        OnPostureChange(PostureStances.Unguarded);
        DoubleDownTraitSwordmaster doubleDownSwordmasterTrait = GetComponentInChildren<DoubleDownTraitSwordmaster>(true);
        float rank = (float)doubleDownSwordmasterTrait.traitRank;
    }

    public void HookMethodForTheThroat2(Skill assignedSkill, float damage, Player player, CharacterStatsBaseClass target)
    {
        if (player != this.player)
        {
            return;
        }
        // Uses a strict greater-than. With a threshold of 100, a 100-damage hit adds nothing,
        // while a 101-damage hit adds effect 102015 to the target.
        if (damage > playerStatsSwordmaster.ForTheThroatCalcToolTip())
        {
            effectEventManager.AddEffectOnCharacterStatsBaseClass(target, playerStats, 102015);
        }
    }
    #endregion

    #region SwordOfTheDawnSkill

    public void UseSwordOfTheDawn()
    {
        BaseST(SwordOfTheDawnSkill, "Focussed Strike");
    }

    public void HookMethodSwordOfTheDawn(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if (player != this.player)
        {
            return;
        }
        OnPostureChange(PostureStances.Neutral);
    }

    public void HookMethodSwordOfTheDawn2(Skill assignedSkill, float damage, Player player, CharacterStatsBaseClass target)
    {
        if (player != this.player)
        {
            return;
        }
        // The spec is read from the Player passed with the hook, which has already been checked to
        // be this player, so only a Red-spec caster triggers effect 102023.
        if (player.GetPlayerSpec() == Spec.Red)
        {
            effectEventManager.InvokeOnCharacterStatsBaseClass(target, playerStats, 102023);
        }
    }
    #endregion

    #region DoubleDown

    public void UseDoubleDown()
    {
        BaseST(DoubleDownSkill, "Focussed Strike");
    }

    public void HookMethodDoubleDown(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if (player != this.player)
        {
            return;
        }

        // Adding the negative of the remaining time brings Rise To Challenge to zero. For example,
        // 9 remaining plus -9 gives 0, so it is ready to use at once.
        generalCombat.AddRemainingCooldown(RiseToChallengeSkill, -generalCombat.GetRemainingCooldown(RiseToChallengeSkill));
        OnPostureChange(PostureStances.Neutral);
    }

    #endregion

    #region Enrage

    public void UseEnrage()
    {
        // Unlike the other Use methods, Enrage checks its own cooldown and isAnimating. When
        // neither blocks, the only shown step is starting the cooldown.
        if (generalCombat.GetRemainingCooldown(EnrageSkill) > 0 || isAnimating.Value)
        {
            return;
        }

        generalCombat.SetRemainingCooldown(EnrageSkill);
    }

    #endregion

    #endregion

    /// <summary>
    /// On application quit, removes the tookDamage handler and the same handler-to-hook pairs that
    /// StartMethod added.
    /// </summary>
    void OnApplicationQuit()
    {

        playerStats.tookDamage -= BreakInduction;

        GuardOfWrathSkill.OnExecuteHook -= HookMethodGuardOfWrath;
        GuardOfWrathSkill.OnExecute2Hook -= NoMethodHook;
        GuardOfWrathSkill.OnExecuteHookWithFloat -= NoMethodHook;

        GuardOfOxSkill.OnExecuteHook -= HookMethodGuardOfOx;
        GuardOfOxSkill.OnExecute2Hook -= NoMethodHook;
        GuardOfOxSkill.OnExecuteHookWithFloat -= NoMethodHook;

        PlowGuardSkill.OnExecuteHook -= HookMethodPlowGuard;
        PlowGuardSkill.OnExecute2Hook -= NoMethodHook;
        PlowGuardSkill.OnExecuteHookWithFloat -= NoMethodHook;

        GuardOfTheFoolSkill.OnExecuteHook -= HookMethodGuardOfTheFool;
        GuardOfTheFoolSkill.OnExecute2Hook -= NoMethodHook;
        GuardOfTheFoolSkill.OnExecuteHookWithFloat -= NoMethodHook;

        GuardOfIronDoorsSkill.OnExecuteHook -= HookMethodGuardOfIronDoors;
        GuardOfIronDoorsSkill.OnExecute2Hook -= NoMethodHook;
        GuardOfIronDoorsSkill.OnExecuteHookWithFloat -= NoMethodHook;

        GuardOfDaySkill.OnExecuteHook -= HookMethodGuardOfDay;
        GuardOfDaySkill.OnExecute2Hook -= NoMethodHook;
        GuardOfDaySkill.OnExecuteHookWithFloat -= NoMethodHook;

        TestTheirDefencesSkill.OnExecuteHook -= HookMethodTestTheirDefences;
        TestTheirDefencesSkill.OnExecute2Hook -= NoMethodHook;
        TestTheirDefencesSkill.OnExecuteHookWithFloat -= NoMethodHook;

        MyPommelYourFaceSkill.OnExecuteHook -= HookMethodMyPommelYourFace;
        MyPommelYourFaceSkill.OnExecute2Hook -= NoMethodHook;
        MyPommelYourFaceSkill.OnExecuteHookWithFloat -= NoMethodHook;

        HammeringBlowsSkill.OnExecuteHook -= HookMethodHammeringBlows;
        HammeringBlowsSkill.OnExecute2Hook -= NoMethodHook;
        HammeringBlowsSkill.OnExecuteHookWithFloat -= NoMethodHook;

        WrathCutSkill.OnExecuteHook -= HookMethodWrathCut;
        WrathCutSkill.OnExecute2Hook -= NoMethodHook;
        WrathCutSkill.OnExecuteHookWithFloat -= NoMethodHook;

        LongPointSkill.OnExecuteHook -= HookMethodLongPoint;
        LongPointSkill.OnExecute2Hook -= NoMethodHook;
        LongPointSkill.OnExecuteHookWithFloat -= NoMethodHook;

        DeceitfulStrikeSkill.OnExecuteHook -= HookMethodDeceitfulStrike;
        DeceitfulStrikeSkill.OnExecute2Hook -= NoMethodHook;
        DeceitfulStrikeSkill.OnExecuteHookWithFloat -= NoMethodHook;

        OberhawSkill.OnExecuteHook -= HookMethodOberhaw;
        OberhawSkill.OnExecute2Hook -= NoMethodHook;
        OberhawSkill.OnExecuteHookWithFloat -= NoMethodHook;

        TheFoolsGambitSkill.OnExecuteHook -= HookMethodTheFoolsGambit;
        TheFoolsGambitSkill.OnExecute2Hook -= HookMethod2TheFoolsGambit;
        TheFoolsGambitSkill.OnExecuteHookWithFloat -= NoMethodHook;

        ForTheThroatSkill.OnExecuteHook -= HookMethodForTheThroat;
        ForTheThroatSkill.OnExecute2Hook -= NoMethodHook;
        ForTheThroatSkill.OnExecuteHookWithFloat -= HookMethodForTheThroat2;

        SwordOfTheDawnSkill.OnExecuteHook -= HookMethodSwordOfTheDawn;
        SwordOfTheDawnSkill.OnExecute2Hook -= NoMethodHook;
        SwordOfTheDawnSkill.OnExecuteHookWithFloat -= HookMethodSwordOfTheDawn2;

        DeathByAThousandCutsSkill.OnExecuteHook -= HookMethodDeathByAThousandCuts1;
        DeathByAThousandCutsSkill.OnExecute2Hook -= NoMethodHook;
        DeathByAThousandCutsSkill.OnExecuteHookWithFloat -= HookMethodDeathByAThousandCuts2;

        BreakBondsSkill.OnExecuteHook -= HookMethodBreakBonds;
        BreakBondsSkill.OnExecute2Hook -= NoMethodHook;
        BreakBondsSkill.OnExecuteHookWithFloat -= NoMethodHook;

        DoubleDownSkill.OnExecuteHook -= HookMethodDoubleDown;
        DoubleDownSkill.OnExecute2Hook -= NoMethodHook;
        DoubleDownSkill.OnExecuteHookWithFloat -= NoMethodHook;
    }

    /// <summary>
    /// The order is: apply effect ID to self, start the cooldown, reset combat and attack states to
    /// None, move posture to Neutral, then clear the executing flag. The cooldown starts when the
    /// induction finishes, not when it began.
    /// </summary>
    public void InductionCompleted(Skill assignedSkill, int ID)
    {
        AddEffectOnSelf(ID);
        generalCombat.SetRemainingCooldown(assignedSkill);
        playerStats.combatState.Value = CombatStates.None;
        playerStats.attackState.Value = AttackStates.None;
        OnPostureChange(PostureStances.Neutral);
        generalCombat.SetIsExecuting(assignedSkill, false);
    }

    /// <summary>
    /// Rewrites the icon, name and description on LieutenantsLitanySkill itself, choosing the Dirge
    /// text for a Red spec and the Litany text for any other spec. Cooldown, skill type and effect
    /// type are not touched here.
    /// </summary>
    public void CheckIfRedTreeThenChangeLieutanants()
    {
        if (player.GetPlayerSpec() == Spec.Red)
        {
            LieutenantsLitanySkill.Icon = LieutenantsDirgeIcon;
            LieutenantsLitanySkill.SkillName = LieutenantsDirgeName;
            LieutenantsLitanySkill.Description = LieutenantsDirgeDescription;
        }
        else
        {
            LieutenantsLitanySkill.Icon = LieutenantsLitanyIcon;
            LieutenantsLitanySkill.SkillName = LieutenantsLitanyName;
            LieutenantsLitanySkill.Description = LieutenantsLitanyDescription;
        }
    }
}
