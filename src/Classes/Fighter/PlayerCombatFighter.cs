/*
 * Runs one fighter player's skills. Awake looks up each skill in the SkillDatabase resource by
 * numeric ID. RegisterSkillHooks attaches callbacks to three execution events on every skill.
 * FillSkillDictionary sets up cooldowns on the server and, through a ClientRpc, on every client.
 * ExecuteSkill maps an incoming ID to a method that passes the skill to the base class's
 * single-target, area or self-buff routine. The hooks and the skillExecuted and hitCritical
 * handlers read talent flags and tiers from PlayerStatsFighter to add effects, spend effect
 * stacks, shorten cooldowns or act on the caster's damage-over-time effects on targets.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Unity.Netcode;
using System.Collections;

/// <summary>
/// Each skill has a hidden Skill field, filled in Awake, and a constant cooldown.
/// FillSkillDictionary and AddSkillsToDictionaryClientRpc pair them up, so a new skill needs a
/// field, a constant, an Awake lookup, hook registration and removal, both cooldown lists and an
/// ExecuteSkill branch.
/// </summary>
public class PlayerCombatFighter : PlayerCombatClass
{
    /// <summary>
    /// Hidden from the inspector because Awake replaces it with the database entry at runtime, so
    /// any value set in the editor would be overwritten.
    /// </summary>
    [HideInInspector]
    public Skill GetBalanceSkill;
    /// <summary>
    /// Cooldown constants are used only as the second argument of InitiateCooldownForSkill; the
    /// matching pair must appear in both cooldown lists below.
    /// </summary>
    public const float GetBalanceCooldown = 60;
    [HideInInspector]
    public Skill DeepStrikeSkill;
    public const float DeepStrikeCooldown = 30;
    [HideInInspector]
    public Skill FastFeetSkill;
    public const float FastFeetCooldown = 90;
    [HideInInspector]
    public Skill DanceOfBladesSkill;
    public const float DanceOfBladesCooldown = 3;
    [HideInInspector]
    public Skill DeepCutSkill;
    public const float DeepCutCooldown = 8;
    [HideInInspector]
    public Skill ThounderousStrikeSkill;
    public const float ThounderousStrikeCooldown = 17f;
    [HideInInspector]
    public Skill SwiftBladeSkill;
    public const float SwiftBladeCooldown = 2;
    [HideInInspector]
    public Skill AggressiveStrikeSkill;
    public const float AggressiveStrikeCooldown = 8;
    [HideInInspector]
    public Skill SwordOfJusticeSkill;
    public const float SwordOfJusticeCooldown = 15;
    [HideInInspector]
    public Skill FleetingStrikeSkill;
    public const float FeeltingStrikeCooldown = 1.5f;
    [HideInInspector]
    public Skill PiercingAttackSkill;
    public const float PiercingAttackCooldown = 4;
    [HideInInspector]
    public Skill MakeHimBleedSkill;
    public const float MakeHimBleedCooldown = 10;
    [HideInInspector]
    public Skill BleedingOutSkill;
    public const float BleedingOutCooldown = 8;
    [HideInInspector]
    public Skill AllInSkill;
    public const float AllInCooldown = 180;
    [HideInInspector]
    public Skill FuriousSkill;
    public const float FuriousCooldown = 180;
    [HideInInspector]
    public Skill BladeStrikeSkill;
    public const float BladeStrikeSkillCooldown = 20;

    /// <summary>
    /// Cached in StartMethod. Every hook and handler reads talent flags and tiers through it, so
    /// none of them may run before StartMethod.
    /// </summary>
    private PlayerStatsFighter playerStatsFighter;

    /// <summary>
    /// Resolves all sixteen skills before any other method here touches them. A missing
    /// "SkillDatabase" asset under Resources leaves skillDatabase null, and the first lookup then
    /// throws.
    /// </summary>
    public void Awake()
    {
        skillDatabase = Resources.Load<SkillDatabase>("SkillDatabase");
        GetBalanceSkill = skillDatabase.GetSkillCopy(100007);
        DeepStrikeSkill = skillDatabase.GetSkillCopy(100004);
        FastFeetSkill = skillDatabase.GetSkillCopy(100005);
        SwiftBladeSkill = skillDatabase.GetSkillCopy(100010);
        AggressiveStrikeSkill = skillDatabase.GetSkillCopy(100000);
        SwordOfJusticeSkill = skillDatabase.GetSkillCopy(100011);
        PiercingAttackSkill = skillDatabase.GetSkillCopy(100009);
        MakeHimBleedSkill = skillDatabase.GetSkillCopy(100008);
        BleedingOutSkill = skillDatabase.GetSkillCopy(100001);
        DanceOfBladesSkill = skillDatabase.GetSkillCopy(100002);
        DeepCutSkill = skillDatabase.GetSkillCopy(100003);
        ThounderousStrikeSkill = skillDatabase.GetSkillCopy(100012);
        FleetingStrikeSkill = skillDatabase.GetSkillCopy(100006);
        // The last three skills come through GetSkillByID rather than GetSkillCopy, unlike the
        // thirteen above.
        AllInSkill = skillDatabase.GetSkillByID(100013);
        FuriousSkill = skillDatabase.GetSkillByID(100014);
        BladeStrikeSkill = skillDatabase.GetSkillByID(100015);
    }

    /// <summary>
    /// Calls the base setup first, then caches the fighter stats and subscribes OnSkillCrit to
    /// their critical-hit event.
    /// </summary>
    public override void StartMethod()
    {
        base.StartMethod();
        this.playerStatsFighter = GetComponent<PlayerStatsFighter>();
        // Subscribed here rather than in RegisterSkillHooks, and OnApplicationQuit does not remove
        // it.
        this.playerStatsFighter.hitCritical += OnSkillCrit;
    }

    /// <summary>
    /// Gives every skill a handler on all three events. OnExecuteHook and OnExecute2Hook take
    /// (skill, player, target). OnExecuteHookWithFloat also receives a damage value. Slots with no
    /// behaviour get NoMethodHook. Each handler added here has a matching removal in
    /// OnApplicationQuit, and the two lists must stay in step.
    /// </summary>
    public override void RegisterSkillHooks()
    {
        this.GetBalanceSkill.OnExecuteHook += HookGetBalance;
        this.GetBalanceSkill.OnExecute2Hook += NoMethodHook;
        this.GetBalanceSkill.OnExecuteHookWithFloat += NoMethodHook;

        this.DeepStrikeSkill.OnExecuteHook += HookDeepStrike;
        this.DeepStrikeSkill.OnExecute2Hook += NoMethodHook;
        this.DeepStrikeSkill.OnExecuteHookWithFloat += NoMethodHook;

        this.FastFeetSkill.OnExecuteHook += HookFastFeet;
        this.FastFeetSkill.OnExecute2Hook += NoMethodHook;
        this.FastFeetSkill.OnExecuteHookWithFloat += NoMethodHook;

        this.SwiftBladeSkill.OnExecuteHook += HookSwiftBlade;
        this.SwiftBladeSkill.OnExecute2Hook += NoMethodHook;
        this.SwiftBladeSkill.OnExecuteHookWithFloat += NoMethodHook;

        this.AggressiveStrikeSkill.OnExecuteHook += NoMethodHook;
        this.AggressiveStrikeSkill.OnExecute2Hook += NoMethodHook;
        this.AggressiveStrikeSkill.OnExecuteHookWithFloat += NoMethodHook;

        this.SwordOfJusticeSkill.OnExecuteHook += NoMethodHook;
        // Sword of Justice, Thounderous Strike and Blade Strike use the damage-carrying slot
        // because their hooks scale or react to the hit.
        this.SwordOfJusticeSkill.OnExecuteHookWithFloat += HookMethodSwordOfJustice;
        this.SwordOfJusticeSkill.OnExecute2Hook += NoMethodHook;

        this.PiercingAttackSkill.OnExecuteHook += HookPiercingStrike1;
        this.PiercingAttackSkill.OnExecute2Hook += HookPiercingStrike2;
        this.PiercingAttackSkill.OnExecuteHookWithFloat += NoMethodHook;

        this.MakeHimBleedSkill.OnExecuteHook += HookMakeHimBleed1;
        this.MakeHimBleedSkill.OnExecute2Hook += HookMakeHimBleed2;
        this.MakeHimBleedSkill.OnExecuteHookWithFloat += NoMethodHook;

        this.BleedingOutSkill.OnExecuteHook += NoMethodHook;
        this.BleedingOutSkill.OnExecute2Hook += HookBleedingOut;
        this.BleedingOutSkill.OnExecuteHookWithFloat += NoMethodHook;

        this.DanceOfBladesSkill.OnExecuteHook += HookDanceOfBlades1;
        this.DanceOfBladesSkill.OnExecute2Hook += NoMethodHook;
        this.DanceOfBladesSkill.OnExecuteHookWithFloat += NoMethodHook;

        this.DeepCutSkill.OnExecuteHook += NoMethodHook;
        this.DeepCutSkill.OnExecute2Hook += NoMethodHook;
        this.DeepCutSkill.OnExecuteHookWithFloat += NoMethodHook;

        this.ThounderousStrikeSkill.OnExecuteHook += NoMethodHook;
        this.ThounderousStrikeSkill.OnExecuteHookWithFloat += HookThounderousStrike1;
        this.ThounderousStrikeSkill.OnExecute2Hook += NoMethodHook;

        this.FleetingStrikeSkill.OnExecuteHook += HookFleetingStrike1;
        this.FleetingStrikeSkill.OnExecute2Hook += NoMethodHook;
        this.FleetingStrikeSkill.OnExecuteHookWithFloat += NoMethodHook;

        this.AllInSkill.OnExecuteHook += HookAllIn;
        this.AllInSkill.OnExecute2Hook += NoMethodHook;
        this.AllInSkill.OnExecuteHookWithFloat += NoMethodHook;

        this.FuriousSkill.OnExecuteHook += HookFurious;
        this.FuriousSkill.OnExecute2Hook += NoMethodHook;
        this.FuriousSkill.OnExecuteHookWithFloat += NoMethodHook;

        this.BladeStrikeSkill.OnExecuteHook += NoMethodHook;
        this.BladeStrikeSkill.OnExecute2Hook += NoMethodHook;
        this.BladeStrikeSkill.OnExecuteHookWithFloat += HookBladeStrike;

        // Routes every executed skill to OnSkillExecuted, which filters by caster ID itself.
        this.skillExecuted += OnSkillExecuted;
    }

    /// <summary>
    /// Registers each skill's cooldown locally, then sends the same registrations to clients, and
    /// only then asks generalCombat to start tracking. InitiateCooldowns therefore sees the full
    /// set on this side.
    /// </summary>
    public override void FillSkillDictionary()
    {
        InitiateCooldownForSkill(GetBalanceSkill, GetBalanceCooldown);
        InitiateCooldownForSkill(DeepStrikeSkill, DeepStrikeCooldown);
        InitiateCooldownForSkill(FastFeetSkill, FastFeetCooldown);
        InitiateCooldownForSkill(SwiftBladeSkill, SwiftBladeCooldown);
        InitiateCooldownForSkill(AggressiveStrikeSkill, AggressiveStrikeCooldown);
        InitiateCooldownForSkill(SwordOfJusticeSkill, SwordOfJusticeCooldown);
        InitiateCooldownForSkill(PiercingAttackSkill, PiercingAttackCooldown);
        InitiateCooldownForSkill(MakeHimBleedSkill, MakeHimBleedCooldown);
        InitiateCooldownForSkill(BleedingOutSkill, BleedingOutCooldown);
        InitiateCooldownForSkill(DanceOfBladesSkill, DanceOfBladesCooldown);
        InitiateCooldownForSkill(DeepCutSkill, DeepCutCooldown);
        InitiateCooldownForSkill(ThounderousStrikeSkill, ThounderousStrikeCooldown);
        InitiateCooldownForSkill(FleetingStrikeSkill, FeeltingStrikeCooldown);
        InitiateCooldownForSkill(AllInSkill, AllInCooldown);
        InitiateCooldownForSkill(FuriousSkill, FuriousCooldown);
        InitiateCooldownForSkill(BladeStrikeSkill, BladeStrikeSkillCooldown);

        // The RPC body repeats the list above. A skill added to one list but not the other would
        // have a cooldown on only one side.
        AddSkillsToDictionaryClientRpc();
        generalCombat.InitiateCooldowns();
    }

    /// <summary>
    /// Netcode ClientRpc: invoked on the server, it runs on each connected client, so client-side
    /// cooldown state is built from the same skill and constant pairs.
    /// </summary>
    [ClientRpc]
    public void AddSkillsToDictionaryClientRpc()
    {
        InitiateCooldownForSkill(GetBalanceSkill, GetBalanceCooldown);
        InitiateCooldownForSkill(DeepStrikeSkill, DeepStrikeCooldown);
        InitiateCooldownForSkill(FastFeetSkill, FastFeetCooldown);
        InitiateCooldownForSkill(SwiftBladeSkill, SwiftBladeCooldown);
        InitiateCooldownForSkill(AggressiveStrikeSkill, AggressiveStrikeCooldown);
        InitiateCooldownForSkill(SwordOfJusticeSkill, SwordOfJusticeCooldown);
        InitiateCooldownForSkill(PiercingAttackSkill, PiercingAttackCooldown);
        InitiateCooldownForSkill(MakeHimBleedSkill, MakeHimBleedCooldown);
        InitiateCooldownForSkill(BleedingOutSkill, BleedingOutCooldown);
        InitiateCooldownForSkill(DanceOfBladesSkill, DanceOfBladesCooldown);
        InitiateCooldownForSkill(DeepCutSkill, DeepCutCooldown);
        InitiateCooldownForSkill(ThounderousStrikeSkill, ThounderousStrikeCooldown);
        InitiateCooldownForSkill(FleetingStrikeSkill, FeeltingStrikeCooldown);
        InitiateCooldownForSkill(AllInSkill, AllInCooldown);
        InitiateCooldownForSkill(FuriousSkill, FuriousCooldown);
        InitiateCooldownForSkill(BladeStrikeSkill, BladeStrikeSkillCooldown);
    }

    //Execute Skill
    public void ExecuteSkill(int assignedSkillID)
    {
        // A dead player can trigger nothing. The ID is then compared with each skill in turn; the
        // first match runs and returns, and an unknown ID falls through with no effect.
        if(playerStats.GetIsDeadBool())
            return;

        if (assignedSkillID == GetBalanceSkill.SkillID)
        {
            GetBalance();
            return;
        }

        if (assignedSkillID == DeepStrikeSkill.SkillID)
        {
            DeepStrike();
            return;
        }

        if (assignedSkillID == FastFeetSkill.SkillID)
        {
            FastFeet();
            return;
        }

        if (assignedSkillID == SwiftBladeSkill.SkillID)
        {
            SwiftBlade();
            return;
        }

        if (assignedSkillID == AggressiveStrikeSkill.SkillID)
        {
            AggressiveStrike();
            return;
        }

        if (assignedSkillID == SwordOfJusticeSkill.SkillID)
        {
            SwordOfJustice();
            return;
        }

        if (assignedSkillID == PiercingAttackSkill.SkillID)
        {
            PiercingAttack();
            return;
        }

        if (assignedSkillID == MakeHimBleedSkill.SkillID)
        {
            MakeHimBleed();
            return;
        }

        if (assignedSkillID == BleedingOutSkill.SkillID)
        {
            BleedingOut();
            return;
        }

        if (assignedSkillID == DanceOfBladesSkill.SkillID)
        {
            DanceOfBlades();
            return;
        }

        if (assignedSkillID == DeepCutSkill.SkillID)
        {
            DeepCut();
            return;
        }

        if (assignedSkillID == ThounderousStrikeSkill.SkillID)
        {
            ThounderousStrike();
            return;
        }

        if (assignedSkillID == FleetingStrikeSkill.SkillID)
        {
            FleetingStrike();
            return;
        }

        if (assignedSkillID == AllInSkill.SkillID)
        {
            AllIn();
            return;
        }

        if (assignedSkillID == FuriousSkill.SkillID)
        {
            Furious();
            return;
        }

        if (assignedSkillID == BladeStrikeSkill.SkillID)
        {
            BladeStrike();
            return;
        }
    }

    /// <summary>
    /// Runs the base update on every peer. The server check ends the method with no further work in
    /// either branch.
    /// </summary>
    public override void Update()
    {
        base.Update();

        if(!IsServer)
            return;
    }

    //---Skill Executions---//
    public void GetBalance()
    {
        // Each skill method only picks the base routine (self-buff, single-target or area) and
        // passes its Skill plus a second string argument, kept exactly as written.
        BaseSelfBuff(GetBalanceSkill, "a");
    }

    /// <summary>
    /// Cleanse for Get Balance. It calls RemoveEffect on every hard and soft crowd-control effect
    /// component found on this object or its children, resets the networked isCCed flag, and then
    /// calls CureEffects(2). Unlike the other hooks, it does not compare the triggering player with
    /// this.player.
    /// </summary>
    public void HookGetBalance(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        var hardCCEffects = GetComponentsInChildren<HardCCEffectScript>();
        foreach(var effect in hardCCEffects)
        {
            effect.RemoveEffect();
        }
        var softCCEffects = GetComponentsInChildren<SoftCCEffectScript>();
        foreach(var effect in softCCEffects)
        {
            effect.RemoveEffect();
        }
        // Written directly as well as through the removals, so the networked flag reads false even
        // if some effect did not clear it.
        this.generalCombat.isCCed.Value = false;
        CureEffects(2);
    }

    public void DeepStrike()
    {
        BaseST(DeepStrikeSkill, "Focussed Strike");
    }

    public void HookDeepStrike(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        // Hook events can fire for any player's cast. Every hook below returns early unless the
        // caster is this component's player, so effects land only for its owner.
        if(player != this.player)
        {
            return;
        }
        
        // Asks the shared interrupt manager to break whatever the hit target is inducing.
        InductionInterruptManager.instance.InvokeInterruptOnCharacterStatsBaseClass(target);
    }

    public void FastFeet()
    {
        BaseSelfBuff(FastFeetSkill, "a");
    }

    public void HookFastFeet(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if(player != this.player)
        {
            return;
        }

        AddEffectOnSelf(101003);
    }

    public void SwiftBlade()
    {
        BaseST(SwiftBladeSkill, "Focussed Strike");
    }

    public void HookSwiftBlade(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if(player != this.player)
        {
            return;
        }

        // Adds stack effect 101004, the one Sword of Justice and Blade Strike later clear with
        // RemoveFullStackEffectOnSelf, plus effect 100003.
        AddEffectOnSelf(101004);
        AddEffectOnSelf(100003);
    }

    public void AggressiveStrike()
    {
        BaseST(AggressiveStrikeSkill, "Focussed Strike");
    }

    public void SwordOfJustice()
    {
        BaseST(SwordOfJusticeSkill, "Sword of Justice");
    }

    /// <summary>
    /// Damage-slot hook for Sword of Justice. It may first clear the 101004 stacks and reset the
    /// single-target bonus to 1. With the exploit-injuries talent it then consumes each
    /// damage-over-time effect this caster owns on the target. For example, a 100-damage hit on a
    /// target with three of the caster's DoTs deals three extra hits of 20 and queues three 2-unit
    /// cooldown reductions.
    /// </summary>
    public void HookMethodSwordOfJustice(Skill assignedSkill, float damage, Player player, CharacterStatsBaseClass target)
    {
        if(player != this.player)
        {
            return;
        }

        // clean up stack
        if(ShouldRemoveStack())
        {
            RemoveFullStackEffectOnSelf(101004);
            // Resets the multiplier together with the stacks so the bonus cannot outlive the
            // stacks that produced it.
            this.playerStatsFighter.SetSTDmgBonus(1f);
        }

        if(this.playerStatsFighter.exploitInjuriesActive.Value)
        {
            // DoTs are looked up as children of the target's NetworkObject, not of the stats
            // component, so effects attached anywhere under that object are found.
            var targetDots = target.GetComponentInParent<NetworkObject>().GetComponentsInChildren<DotEffectScript>();
            foreach(var dot in targetDots)
            {
                // Only DoTs whose sourceID matches this player's BaseClassID count, so other
                // players' bleeds on the same target are left alone.
                if(dot != null && dot.sourceID.Value == this.playerStats.BaseClassID)
                {
                    if(!IsEffectActive<FuriousEffectFighter>())  // does not apply perma-dots
                    {
                        // Cuts the DoT's remaining time to 0.1 instead of removing it. While the
                        // Furious effect is active, the DoT keeps its duration but still triggers
                        // the bonus damage and cooldown cut.
                        dot.remainingDuration.Value = 0.1f;
                    }
                    target.TakeDamage(damage*0.2f, this.playerStats);
                    // The adjustment is queued because the skill's cooldown may not have started
                    // when this hook runs. A negative value shortens it.
                    StartCoroutine(WaitTillSkillOnCDToApplyCDAdjustment(assignedSkill, -2));
                }
            }
        }
    }

    /// <summary>
    /// Waits frame by frame until this skill's entry in activeSkills reports more than zero
    /// cooldown remaining, then applies the adjustment once. The skill must be present in
    /// activeSkills, because the wait relies on Find returning an entry.
    /// </summary>
    public IEnumerator WaitTillSkillOnCDToApplyCDAdjustment(Skill skill, float adjustment) {
        yield return new WaitUntil(() => this.generalCombat.activeSkills.Find(s => s.skill.SkillID == skill.SkillID).GetCooldownRemaining() > 0f);
        this.generalCombat.AddRemainingCooldown(skill, adjustment);
    }

    public void PiercingAttack()
    {
        BaseST(PiercingAttackSkill, "Cutting Attack");
    }

    private void HookPiercingStrike1(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if(player != this.player)
        {
            return;
        }

        // First piercing hook buffs the caster with effect 100005; the second hook applies effect
        // 101009 to the hit target.
        AddEffectOnSelf(100005);
    }

    private void HookPiercingStrike2(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if(player != this.player)
        {
            return;
        }

        AddEffectOnTargetEnemy(101009, target);
    }

    public void MakeHimBleed()
    {
        BaseST(MakeHimBleedSkill, "Make him Bleed");
    }

    public void HookMakeHimBleed1(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if(player != this.player)
        {
            return;
        }
    }

    public void HookMakeHimBleed2(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if(player != this.player)
        {
            return;
        }
        // A null target is skipped, so Make Him Bleed applies effect 101011 only when something
        // was hit.
        if(target != null)
        {
            AddEffectOnTargetEnemy(101011, target);
        }
    }

    public void BleedingOut()
    {
        BaseST(BleedingOutSkill, "Deeper Wounds");
    }

    public void HookBleedingOut(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if(player != this.player)
        {
            return;
        }
        // Same null guard as Make Him Bleed, applying effect 101010.
        if(target != null)
        {
            AddEffectOnTargetEnemy(101010, target);
        }
    }

    public void DanceOfBlades()
    {
        BaseAOE(DanceOfBladesSkill, "Quick Strike");
    }

    private void HookDanceOfBlades1(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if(player != this.player)
        {
            return;
        }

        // Adds stack effect 101002, which Thounderous Strike later clears along with the area
        // bonus, plus effect 100004.
        AddEffectOnSelf(101002);
        AddEffectOnSelf(100004);
    }

    private void HookDanceOfBlades2(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if(player != this.player)
        {
            return;
        }
    }

    public void DeepCut()
    {
        BaseAOE(DeepCutSkill, "Quick Strike");
    }

    public void ThounderousStrike()
    {
        BaseAOE(ThounderousStrikeSkill, "Devastating Blow");
    }

    /// <summary>
    /// Damage-slot hook for Thounderous Strike, taking each hit target through the target
    /// parameter. It may clear the 101002 stacks and reset the area bonus, and then runs two talent
    /// branches against the caster's current selection.
    /// </summary>
    public void HookThounderousStrike1(Skill assignedSkill, float damage, Player player, CharacterStatsBaseClass target)
    {
        if(player != this.player)
        {
            return;
        }

        // clean up stacks
        if(ShouldRemoveStack())
        {
            RemoveFullStackEffectOnSelf(101002);
            this.playerStatsFighter.SetAOEDmgBonus(1f);
        }

        if(this.playerStatsFighter.thounderousBleedSpreadActive.Value)
        {
            // The main target comes from the current selection, not from the hit target passed in.
            // When nothing is selected the method returns here, which also skips the Furious block
            // below.
            CharacterStatsBaseClass mainTarget = targetSelection.GetSelectedObject();
            if(mainTarget == null)
            {
                return;
            }
            // The true argument includes inactive children, so DoT components on disabled objects
            // are copied too.
            var mainTargetDots = mainTarget.GetComponentInParent<NetworkObject>().GetComponentsInChildren<DotEffectScript>(true);
            foreach(var dot in mainTargetDots)
            {
                if(dot.sourceID.Value == this.playerStats.BaseClassID)
                {
                    // Applies a fresh effect with the same effect ID to the hit target, spreading
                    // each of the caster's DoTs from the main target to everything the area hit.
                    AddEffectOnTargetEnemy(dot.defaultEffectData.effectID, target);
                }
            }
        }

        // Furious addon
        if(IsEffectActive<FuriousEffectFighter>())
        {
            // Furious branch: with the spread talent off, a null selection ends the method here as
            // well.
            CharacterStatsBaseClass mainTarget = targetSelection.GetSelectedObject();
            if(mainTarget == null)
            {
                return;
            }
            var mainTargetDots = mainTarget.GetComponentInParent<NetworkObject>().GetComponentsInChildren<DotEffectScript>(true);
            foreach(var dot in mainTargetDots)
            {
                if(dot.sourceID.Value == this.playerStats.BaseClassID)
                {
                    // Refreshes the duration of each DoT this caster owns on the main target,
                    // keeping them running while Furious lasts.
                    dot.RefreshRemainingDuration(this.playerStats.BaseClassID);
                }
            }
        }
    }

    public void FleetingStrike()
    {
        BaseST(FleetingStrikeSkill, "Enfeeble Edge");
    }

    public void HookFleetingStrike1(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if(player != this.player)
        {
            return;
        }

        // Effect 101013 goes on the target only while the finding-gaps talent is active; otherwise
        // the hook does nothing.
        if(this.playerStatsFighter.findingGapsActive.Value)
        {
            AddEffectOnTargetEnemy(101013, target);
        }
    }

    public void AllIn()
    {
        BaseSelfBuff(AllInSkill, "a");
    }

    public void HookAllIn(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if(player != this.player)
        {
            return;
        }

        AddEffectOnSelf(100010);
    }

    private void Furious()
    {
        BaseSelfBuff(FuriousSkill, "a");
    }

    public void HookFurious(Skill assignedSkill, Player player, CharacterStatsBaseClass target)
    {
        if(player != this.player)
        {
            return;
        }

        AddEffectOnSelf(100013);
    }

    private void BladeStrike()
    {
        BaseST(BladeStrikeSkill, "Enfeeble Edge");
    }

    /// <summary>
    /// Damage-slot hook for Blade Strike. It has the same stack clean-up as Sword of Justice, then
    /// consumes the caster's DoTs on the target. Each consumed DoT separately shortens all damage
    /// skills and may add effect 100014, so the effect scales with DoT count.
    /// </summary>
    public void HookBladeStrike(Skill assignedSkill, float damage, Player player, CharacterStatsBaseClass target)
    {
        if(player != this.player)
        {
            return;
        }

        if(ShouldRemoveStack())
        {
            RemoveFullStackEffectOnSelf(101004);
            this.playerStatsFighter.SetSTDmgBonus(1f);
        }

        var targetDots = target.GetComponentInParent<NetworkObject>().GetComponentsInChildren<DotEffectScript>();
        foreach(var dot in targetDots)
        {
            if(dot != null && dot.sourceID.Value == this.playerStats.BaseClassID)
            {
                if(!IsEffectActive<FuriousEffectFighter>())  // does not apply perma-dots
                {
                    dot.remainingDuration.Value = 0.1f;
                }

                // reduce damage skill cds
                foreach(var activeSkill in this.generalCombat.activeSkills)
                {
                   // Runs once per matching DoT. With four of the caster's DoTs, every damage
                   // skill in activeSkills loses 4 × 0.5 = 2 units of cooldown.
                   if(activeSkill.skill.SkillEffectTypes.Contains(SkillEffectType.Damage)) // if it s a damage skill
                   {
                    this.generalCombat.AddRemainingCooldown(activeSkill.skill, -0.5f);
                   }
                }

                // shield
                if(this.playerStatsFighter.bladeProtectionTier.Value > 0)
                {
                    AddEffectOnSelf(100014);
                }
                
            }
        }
    }

    /// <summary>
    /// Handles every skill execution but acts only for this player's BaseClassID. Each talent
    /// branch below is checked independently, so one skill can trigger several.
    /// </summary>
    public void OnSkillExecuted(Skill skill, int playerID, CharacterStatsBaseClass target)
    {
        if(playerID != this.playerStats.BaseClassID)
        {
            return;
        }

        if(this.playerStatsFighter.rageFrenzyActive.Value)
        {
            if(skill.SkillEffectTypes.Contains(SkillEffectType.Damage)) // if it s a damage skill
            {
                // Heals 0.5% of max HP per rage-frenzy tier. For example, tier 2 with 1000 max HP
                // gives 1000 × 1.0 / 100 = 10 HP for each damage skill.
                this.playerStats.RestoreHealth(this.playerStats.GetMaxHP()*(0.5f*this.playerStatsFighter.rageFrenzyTier.Value)/100f, this.playerStats);
            }
        }

        if(skill.SkillTypes.Contains(SkillType.Builder) && this.playerStatsFighter.swiftMovementsActive.Value)
        {
            // Random.Range with float bounds includes both ends, so the test below passes for
            // about half of all rolls.
            float random = UnityEngine.Random.Range(0f, 1f);
            if(random < 0.5f)
            {
                AddEffectOnSelf(100006);
            }
        }

        // Rolled separately from the builder check, so a builder that also deals damage can earn
        // both effects in one cast.
        if(skill.SkillEffectTypes.Contains(SkillEffectType.Damage) && this.playerStatsFighter.deadlyPrecisionActive.Value)
        {
            float random = UnityEngine.Random.Range(0f, 1f);
            if(random < 0.5f)
            {
                AddEffectOnSelf(100008);
            }
        }
    }

    /// <summary>
    /// Critical-hit handler subscribed in StartMethod, filtered to this player's ID like
    /// OnSkillExecuted.
    /// </summary>
    private void OnSkillCrit(Skill skill, int playerID, CharacterStatsBaseClass target)
    {
        if(playerID != this.playerStats.BaseClassID)
        {
            return;
        }

        // finisher addon
        if(skill.SkillTypes.Contains(SkillType.Finisher) && this.playerStatsFighter.finisherGiveFinishedActive.Value)
        {
            AddEffectOnSelf(100012);
        }

        if(skill.SkillEffectTypes.Contains(SkillEffectType.Damage) && this.playerStatsFighter.learnFromSuccessActive.Value)
        {
            // With the learn-from-success talent, each damage crit takes 1 unit off every damage
            // skill's remaining cooldown.
            foreach(var activeSkill in this.generalCombat.activeSkills)
            {
                if(activeSkill.skill.SkillEffectTypes.Contains(SkillEffectType.Damage)) // if it s a damage skill
                {
                    this.generalCombat.AddRemainingCooldown(activeSkill.skill, -1f);
                }
            }
        }

        if(skill.SkillEffectTypes.Contains(SkillEffectType.Damage) && this.playerStatsFighter.steadyAimingActive.Value)
        {
            AddEffectOnSelf(100016);
        }
    }

    /// <summary>
    /// Rolls 0 to 100 against quickFocusTier × 5 and returns true when the roll is above that
    /// threshold. Tier 0 gives a threshold of 0, so it returns true on almost every roll. Tier 3
    /// gives 15, so about 85%. Tier 20 or higher never returns true, because the roll cannot exceed
    /// 100.
    /// </summary>
    private bool ShouldRemoveStack()
    {
        float probabilityOfRemove = this.playerStatsFighter.quickFocusTier.Value*5f;
        float random = UnityEngine.Random.Range(0f, 100f);

        if(random > probabilityOfRemove)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Mirrors RegisterSkillHooks line for line, removing each handler from the Skill objects on
    /// quit.
    /// </summary>
    public void OnApplicationQuit()
    {
        this.GetBalanceSkill.OnExecuteHook -= HookGetBalance;
        this.GetBalanceSkill.OnExecute2Hook -= NoMethodHook;
        this.GetBalanceSkill.OnExecuteHookWithFloat -= NoMethodHook;

        this.DeepStrikeSkill.OnExecuteHook -= HookDeepStrike;
        this.DeepStrikeSkill.OnExecute2Hook -= NoMethodHook;
        this.DeepStrikeSkill.OnExecuteHookWithFloat -= NoMethodHook;

        this.FastFeetSkill.OnExecuteHook -= HookFastFeet;
        this.FastFeetSkill.OnExecute2Hook -= NoMethodHook;
        this.FastFeetSkill.OnExecuteHookWithFloat -= NoMethodHook;

        this.SwiftBladeSkill.OnExecuteHook -= HookSwiftBlade;
        this.SwiftBladeSkill.OnExecute2Hook -= NoMethodHook;
        this.SwiftBladeSkill.OnExecuteHookWithFloat -= NoMethodHook;

        this.AggressiveStrikeSkill.OnExecuteHook -= NoMethodHook;
        this.AggressiveStrikeSkill.OnExecute2Hook -= NoMethodHook;
        this.AggressiveStrikeSkill.OnExecuteHookWithFloat -= NoMethodHook;

        this.SwordOfJusticeSkill.OnExecuteHook -= NoMethodHook;
        this.SwordOfJusticeSkill.OnExecuteHookWithFloat -= HookMethodSwordOfJustice;
        this.SwordOfJusticeSkill.OnExecute2Hook -= NoMethodHook;

        this.PiercingAttackSkill.OnExecuteHook -= HookPiercingStrike1;
        this.PiercingAttackSkill.OnExecute2Hook -= HookPiercingStrike2;
        this.PiercingAttackSkill.OnExecuteHookWithFloat -= NoMethodHook;

        this.MakeHimBleedSkill.OnExecuteHook -= HookMakeHimBleed1;
        this.MakeHimBleedSkill.OnExecute2Hook -= HookMakeHimBleed2;
        this.MakeHimBleedSkill.OnExecuteHookWithFloat -= NoMethodHook;

        this.BleedingOutSkill.OnExecuteHook -= NoMethodHook;
        this.BleedingOutSkill.OnExecute2Hook -= HookBleedingOut;
        this.BleedingOutSkill.OnExecuteHookWithFloat -= NoMethodHook;

        this.DanceOfBladesSkill.OnExecuteHook -= HookDanceOfBlades1;
        this.DanceOfBladesSkill.OnExecute2Hook -= NoMethodHook;
        this.DanceOfBladesSkill.OnExecuteHookWithFloat -= NoMethodHook;

        this.DeepCutSkill.OnExecuteHook -= NoMethodHook;
        this.DeepCutSkill.OnExecute2Hook -= NoMethodHook;
        this.DeepCutSkill.OnExecuteHookWithFloat -= NoMethodHook;

        this.ThounderousStrikeSkill.OnExecuteHook -= NoMethodHook;
        this.ThounderousStrikeSkill.OnExecuteHookWithFloat -= HookThounderousStrike1;
        this.ThounderousStrikeSkill.OnExecute2Hook -= NoMethodHook;

        this.FleetingStrikeSkill.OnExecuteHook -= HookFleetingStrike1;
        this.FleetingStrikeSkill.OnExecute2Hook -= NoMethodHook;
        this.FleetingStrikeSkill.OnExecuteHookWithFloat -= NoMethodHook;

        this.AllInSkill.OnExecuteHook -= HookAllIn;
        this.AllInSkill.OnExecute2Hook -= NoMethodHook;
        this.AllInSkill.OnExecuteHookWithFloat -= NoMethodHook;

        this.FuriousSkill.OnExecuteHook -= HookFurious;
        this.FuriousSkill.OnExecute2Hook -= NoMethodHook;
        this.FuriousSkill.OnExecuteHookWithFloat -= NoMethodHook;

        this.BladeStrikeSkill.OnExecuteHook -= NoMethodHook;
        this.BladeStrikeSkill.OnExecute2Hook -= NoMethodHook;
        this.BladeStrikeSkill.OnExecuteHookWithFloat -= HookBladeStrike;

        this.skillExecuted -= OnSkillExecuted;
    }
}
