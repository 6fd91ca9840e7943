/*
 * Keeps a player's skills for its class and the state of each one (cooldown, executing, queued,
 * toggled, usable). The server owns this state and copies each change to clients by ClientRpc.
 * Start finds the sibling components, then a coroutine waits until the class is set, builds the
 * skill list and, on the server, subscribes to level, trait and effect changes so requirements and
 * usability are checked again. Clients report back through SetInitializedServerRpc, and the server
 * waits for that flag before sending acquisitions or cooldowns. Every ClientRpc carries
 * BaseClassID so only the matching instance applies it, and the server skips its own copy.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Unity.Netcode;
using UnityEngine;

public class PlayerSkillManager : NetworkBehaviour
{
    /// <summary>
    /// Skills whose static requirements are met. The server rebuilds this list from scratch in
    /// Wait, while clients only add or remove entries when the RPCs below tell them to.
    /// </summary>
    public List<Skill> acquiredSkills = new List<Skill>();
    /// <summary>
    /// One entry per database skill of the player's class, unique by SkillID, holding that skill's
    /// runtime state. The setters below look entries up by ID and assume the skill belongs to this
    /// class.
    /// </summary>
    public List<ActiveSkillClass> activeSkills = new List<ActiveSkillClass>();
    public SkillDatabase skillDatabase;
    private Player player;
    private CharacterStatsBaseClass characterStats;
    private QuickslotManager quickslotManager;
    private TraitPointsInLines traitsInLines;
    private PlayerLevel playerLevel;

    /// <summary>
    /// Rewritten by the server every frame in Update from the current combat state.
    /// </summary>
    public NetworkVariable<bool> isCCed = new NetworkVariable<bool>(false);
    /// <summary>
    /// Set once a client has finished StartWithClass. Wait and WaitUntilPlayerIDIsNotNull block
    /// until it is true, so no RPC goes out before a client has built its skill list.
    /// </summary>
    public NetworkVariable<bool> initialized = new NetworkVariable<bool>(false);
    /// <summary>
    /// Holds the running Wait coroutine so that a burst of change events starts only one
    /// requirements pass; Wait sets it back to null when it ends.
    /// </summary>
    Coroutine startCoroutine;
    private CharacterEffectManager characterEffectManager;
    public bool IsInAttack() => quickslotManager.IsAnySkillExecuting();

    public void Start()
    {
        player = GetComponent<Player>();
        characterStats = GetComponent<CharacterStatsBaseClass>();
        characterEffectManager = GetComponent<CharacterEffectManager>();
        quickslotManager = GetComponentInChildren<QuickslotManager>();
        traitsInLines = GetComponentInChildren<TraitPointsInLines>(true);
        playerLevel = GetComponent<PlayerLevel>();

        // Runs before the class is known and loads the fighter trait grid whatever the class is.
        SetTraitProperties();
        StartCoroutine(StartWithClass());
    }

    // The class comes with the loaded character (S) or the server's value (C)
    IEnumerator StartWithClass()
    {
        // The skill list depends on the class, so nothing below can run while the class is still
        // None.
        yield return new WaitUntil(() => player.GetPlayerClass() != PlayerClass.None);
        SyncAllSkillsIntoList();
        SetCombatProperties();
        GetComponentInChildren<TraitPointSpecScript>(true).StartMethod(); // the spec texts of the class, now known

        if (IsServer)
        {
            // CheckSkillsForRequirements ignores the int these events pass in, so the argument
            // here (and the 1 below) has no effect.
            playerLevel.playerLevelChanged += CheckSkillsForRequirements;
            traitsInLines.traitsChanged += CheckSkillsForRequirements;
            CheckSkillsForRequirements(1);
            // The event hands its effect set straight to the usability check.
            characterEffectManager.EffectsChanged += CheckAllSkillsForUsability;
        }
        // On a host both branches run, so the host also sets the flag through the ServerRpc.
        if (IsClient)
        {
            SetInitializedServerRpc();
        }
    }
    /// <summary>
    /// RequireOwnership is false because every client's copy of this object calls it, not only the
    /// owner's; the first call sets the flag.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    public void SetInitializedServerRpc()
    {
        initialized.Value = true;
    }
    /// <summary>
    /// Adds one entry with state 0 for each database skill of the current class and skips IDs
    /// already present. Calling it again adds nothing, which is why the cooldown RPC can safely
    /// call it.
    /// </summary>
    public void SyncAllSkillsIntoList()
    {
        foreach (SkillSO cachedSkill in skillDatabase.skills.Where(s => s.skill.SkillRequirement.playerClass == player.GetPlayerClass()))
        {
            if (!activeSkills.Any(s => s.skill.SkillID == cachedSkill.skill.SkillID))
            {
                activeSkills.Add(new ActiveSkillClass(cachedSkill.skill, 0));
            }
        }
    }
    private void SetTraitProperties()
    {
        TraitPointSpecScript traitSpecs = GetComponentInChildren<TraitPointSpecScript>(true);
        traitSpecs.StartMethod();
        TraitPointManager traitsInPlayer = GetComponentInChildren<TraitPointManager>();
        traitsInPlayer.LoadGrid(TraitGrids.fighterTraits);
    }
    /// <summary>
    /// Starts every PlayerCombatClass component on this object, once the class is known.
    /// </summary>
    private void SetCombatProperties()
    {
        foreach (PlayerCombatClass playerCombatClass in GetComponents<PlayerCombatClass>())
        {
            playerCombatClass.StartMethod();
        }
    }

    /// <summary>
    /// Asks each skill's entry whether the given effects allow its use. SetCanUseOfSkill only sends
    /// an RPC when the flag actually changes.
    /// </summary>
    public void CheckAllSkillsForUsability(HashSet<(EffectData, int)> effects)
    {
        foreach (ActiveSkillClass skillUsable in activeSkills)
        {
            SetCanUseOfSkill(skillUsable.skill, skillUsable.MeetsRequirementsForSkillUsage(effects));
        }
    }

    /// <summary>
    /// Server only. It resends each skill's stored cooldown once the player has a nonzero
    /// BaseClassID and a client has reported in.
    /// </summary>
    public void InitiateCooldowns()
    {
        if (!IsServer) return;
        StartCoroutine(WaitUntilPlayerIDIsNotNull());
    }
    
    
    public IEnumerator WaitUntilPlayerIDIsNotNull()
    {
        // A BaseClassID of 0 counts as not yet assigned, so clients could not match the RPC's
        // playerID before then.
        yield return new WaitUntil(() => characterStats.BaseClassID != 0 && initialized.Value);
        
        foreach (ActiveSkillClass skillUsable in activeSkills)
        {
            SetCooldownForSkillClientRpc(characterStats.BaseClassID, skillUsable.skill.SkillID, skillUsable.cooldown);
        }
    }

    public void CheckSkillsForRequirements(int id)
    {
        if (!IsServer) return;
        // ??= starts a pass only if none is running. For example, if a level-up and a trait change
        // fire in the same frame, the second call finds the coroutine set and does nothing; the
        // single pass reads both changes.
        startCoroutine ??= StartCoroutine(Wait());
    }

    public IEnumerator Wait()
    {
        // Waiting one frame lets events raised in the same frame fold into this one pass.
        yield return null;
        yield return new WaitUntil(()=>initialized.Value);
        // After the clear, every qualifying skill goes through AcquireSkill again and its RPC is
        // sent again. Clients drop duplicates in AddSkillsToUseableSkillsClientRpc.
        acquiredSkills.Clear();
        foreach (ActiveSkillClass skill in activeSkills)
        {
            if (MeetsStaticSkillRequirements(skill.skill.SkillRequirement))
            {
                if (!acquiredSkills.Any(s => s.SkillID == skill.skill.SkillID))
                {
                    AcquireSkill(skill.skill.SkillID);
                }
            }
            else
            {
                // Failing skills are only marked on the server here; no RPC is sent in this
                // branch.
                GetSkillInstanceToSkill(skill.skill).SetRequirements(false);
            }
        }
        // Usability is recomputed after requirements, using the effects active right now.
        CheckAllSkillsForUsability(characterEffectManager.activeEffects);
        // Clearing the handle lets the next change event start a fresh pass.
        startCoroutine = null;
    }
    public void AcquireSkill(int skillToAcquire)
    {
        GetSkillInstanceToSkillID(skillToAcquire).SetRequirements(true);
        acquiredSkills.Add(GetSkillByID(skillToAcquire));
        AddSkillsToUseableSkillsClientRpc(characterStats.BaseClassID, skillToAcquire);
    }
    [ClientRpc]
    public void AddSkillsToUseableSkillsClientRpc(int playerID, int skillID)
    {
        // On clients only. A client skips the call when it is for another player's instance or
        // when it already holds the skill, so repeated server passes don't add duplicate skillbar
        // entries.
        if (IsServer) return;
        // Fetched here in case this RPC runs before Start has cached the component.
        if (characterStats == null)
        {
            characterStats = GetComponent<CharacterStatsBaseClass>();
        }
        if (playerID != characterStats.BaseClassID || acquiredSkills.Any(s => s.SkillID == skillID))
        {
            return;
        }
        acquiredSkills.Add(GetSkillByID(skillID));
        GetSkillInstanceToSkillID(skillID).SetRequirements(true);
        
        if (quickslotManager == null)
        {
            quickslotManager = GetComponentInChildren<QuickslotManager>(true);
        }
        // Only clients put the newly acquired skill into the skillbar here.
        quickslotManager.AddSkillIntoSkillbar(GetSkillInstanceToSkillID(skillID).skill);
    }
    public void RemoveSkill(int skillToRemove)
    {
        GetSkillInstanceToSkillID(skillToRemove).SetRequirements(false);
        acquiredSkills.Remove(GetSkillByID(skillToRemove));
        RemoveSkillsToUseableSkillsClientRpc(characterStats.BaseClassID, skillToRemove);
    }
    [ClientRpc]
    public void RemoveSkillsToUseableSkillsClientRpc(int playerID, int skillID)
    {
        if (IsServer) return;
        if (playerID != characterStats.BaseClassID)
        {
            return;
        }
        acquiredSkills.Remove(GetSkillByID(skillID));
        GetSkillInstanceToSkillID(skillID).SetRequirements(false);
    }
    /// <summary>
    /// A class of None means any class. The level must be at or below the current level, so a level
    /// 5 skill fails at level 4. Any skill with a trait requirement is rejected by this check.
    /// </summary>
    public bool MeetsStaticSkillRequirements(SkillRequirements skill)
    {
        if (skill.playerClass != PlayerClass.None && skill.playerClass != player.GetPlayerClass()) return false;
        if (skill.playerLevel > playerLevel.GetCurrentLevel()) return false;
        if (skill.hasTraitRequirement) return false;
        return true;
    }

    /// <summary>
    /// Returns ready time minus now, so the result goes negative once the skill is ready: a ready
    /// time of 12.5 at time 10 gives 2.5, and at time 14 gives -1.5.
    /// </summary>
    public float GetRemainingCooldown(Skill skill)
    {
        var cooldown = activeSkills.Find(s => s.skill.SkillID == skill.SkillID).cooldownReadyAt;
        return cooldown - Time.time;
    }
    
    public Skill GetSkillByID(int id)
    {
        // Returns null when no database entry has this ID.
        return skillDatabase.skills.Find(skill => skill.skill.SkillID == id)?.skill;
    }
    public ActiveSkillClass GetSkillInstanceToSkill(Skill skill)
    {
        return activeSkills.Find(s => s.skill.SkillID == skill.SkillID);
    }
    public ActiveSkillClass GetSkillInstanceToSkillID(int skillID)
    {
        return activeSkills.Find(s => s.skill.SkillID == skillID);
    }

    
    /// <summary>
    /// Returns 0 for a skill not in activeSkills.
    /// </summary>
    public float GetCooldownForSkill(Skill skill) 
        => activeSkills.Find(activeSkill => activeSkill.skill.SkillID == skill.SkillID)?.GetCooldown() ?? 0;

    /// <summary>
    /// Server only. It changes the stored cooldown length, not the time when the current cooldown
    /// ends.
    /// </summary>
    public void SetCooldownForSkill(Skill skill, float cooldown)
    {
        if (!IsServer || GetSkillInstanceToSkill(skill) == null) return;
        activeSkills.Find(s => s.skill.SkillID == skill.SkillID).cooldown = cooldown;
        SetCooldownForSkillClientRpc(characterStats.BaseClassID, skill.SkillID, cooldown);
    }
    [ClientRpc]
    public void SetCooldownForSkillClientRpc(int playerID, int skillID, float cooldown)
    {
        if (IsServer) return;
        if (playerID != characterStats.BaseClassID)
        {
            return;
        }
        SyncAllSkillsIntoList(); // the class can come in the same batch as this call, while loading the character's traits
        activeSkills.Find(s => s.skill.SkillID == skillID).cooldown = cooldown;
    }

    /// <summary>
    /// Starts the cooldown. Clients receive the length rather than the ready time and add their own
    /// Time.time, because Time.time differs between processes. With a cooldown of 8, server time
    /// 100 gives 108, and client time 40 gives 48.
    /// </summary>
    public void SetRemainingCooldown(Skill assignedSkill)
    {
        float cooldown = GetCooldownForSkill(assignedSkill);
        activeSkills.Find(s => s.skill.SkillID == assignedSkill.SkillID).cooldownReadyAt = cooldown + Time.time;
        SetRemainingCooldownForSkillClientRpc(characterStats.BaseClassID, assignedSkill.SkillID, cooldown);
    }
    
    [ClientRpc]
    public void SetRemainingCooldownForSkillClientRpc(int playerID, int skillID, float cooldown)
    {
        if (IsServer) return;
        if (playerID != characterStats.BaseClassID)
        {
            return;
        }
        activeSkills.Find(s => s.skill.SkillID == skillID).cooldownReadyAt = cooldown + Time.time;
    }

    /// <summary>
    /// Only extends a cooldown that is still running. With a ready time of 20, time 18 and an
    /// amount of 3, the new ready time is 23; at time 21 nothing changes.
    /// </summary>
    public void AddRemainingCooldown(Skill skill, float amount)
    {
        if (activeSkills.Find(s => s.skill.SkillID == skill.SkillID).cooldownReadyAt < Time.time)
            return;
        activeSkills.Find(s => s.skill.SkillID == skill.SkillID).cooldownReadyAt += amount;
        AddRemainingCooldownClientRpc(characterStats.BaseClassID, skill.SkillID, amount);
    }
    [ClientRpc]
    public void AddRemainingCooldownClientRpc(int playerID, int skillID, float amount)
    {
        if (IsServer) return;
        if (playerID != characterStats.BaseClassID)
        {
            return;
        }
        activeSkills.Find(s => s.skill.SkillID == skillID).cooldownReadyAt += amount;
    }
    
    /// <summary>
    /// Like the queued, toggled and canUse setters below, it skips the RPC when the value is
    /// unchanged.
    /// </summary>
    public void SetIsExecuting(Skill skill, bool value)
    {
        if (activeSkills.Find(s => s.skill.SkillID == skill.SkillID).isExecuting == value)
            return;
        activeSkills.Find(s => s.skill.SkillID == skill.SkillID).isExecuting = value;
        
        SetIsExecutingClientRpc(characterStats.BaseClassID, skill.SkillID, value);
    }
    [ClientRpc]
    public void SetIsExecutingClientRpc(int playerID, int skillID, bool value)
    {
        if (IsServer) return;
        if (playerID != characterStats.BaseClassID)
        {
            return;
        }
        activeSkills.Find(s => s.skill.SkillID == skillID).isExecuting = value;
    }
    
    public void SetIsQueued(Skill skill, bool value)
    {
        if (activeSkills.Find(s => s.skill.SkillID == skill.SkillID).isQueued == value)
            return;
        activeSkills.Find(s => s.skill.SkillID == skill.SkillID).isQueued = value;

        SetIsQueuedClientRpc(characterStats.BaseClassID, skill.SkillID, value);
    }
    [ClientRpc]
    public void SetIsQueuedClientRpc(int playerID, int skillID, bool value)
    {
        if (IsServer) return;
        if (playerID != characterStats.BaseClassID)
        {
            return;
        }
        activeSkills.Find(s => s.skill.SkillID == skillID).isQueued = value;
    }
    public void SetIsToggled(Skill skill, bool value)
    {
        if (activeSkills.Find(s => s.skill.SkillID == skill.SkillID).ToggleOn == value)
            return;
        activeSkills.Find(s => s.skill.SkillID == skill.SkillID).ToggleOn = value;
        
        SetIsToggledClientRpc(characterStats.BaseClassID, skill.SkillID, value);
    }
    [ClientRpc]
    public void SetIsToggledClientRpc(int playerID, int skillID, bool value)
    {
        if (IsServer) return;
        if (playerID != characterStats.BaseClassID)
        {
            return;
        }
        activeSkills.Find(s => s.skill.SkillID == skillID).ToggleOn = value;
    }

    public void SetCanUseOfSkill(Skill skill, bool value)
    {
        if (activeSkills.Find(s => s.skill.SkillID == skill.SkillID).canUse == value)
            return;
        activeSkills.Find(s => s.skill.SkillID == skill.SkillID).canUse = value;

        SetCanUseOfSkillClientRpc(characterStats.BaseClassID, skill.SkillID, value);
    }
    [ClientRpc]
    public void SetCanUseOfSkillClientRpc(int playerID, int skillID, bool value)
    {
        if (IsServer) return;
        if (characterStats == null)
        {
            characterStats = GetComponent<CharacterStatsBaseClass>();
        }
        if (playerID != characterStats.BaseClassID)
        {
            return;
        }
        activeSkills.Find(s => s.skill.SkillID == skillID).canUse = value;
    }
    /// <summary>
    /// Without RequireOwnership set, only the owning client can request a skill.
    /// </summary>
    [ServerRpc]
    public void ExecuteFunctionServerRpc(int id)
    {
        UpdateCombatFunction( id);
    }

    /// <summary>
    /// Rejects unknown skills, skills whose requirements aren't met, unusable skills and ID 0, then
    /// passes the skill to the combat component for the player's class. Classes without a branch do
    /// nothing.
    /// </summary>
    public void UpdateCombatFunction( int skillID)
    {
        // The != true check treats a missing entry (null) the same as unmet requirements.
        if (GetSkillInstanceToSkillID(skillID)?.requirementsMet != true || !GetSkillInstanceToSkillID(skillID).canUse) return;
        if (skillID == 0) return;
        switch (player.GetPlayerClass())
        {
            case PlayerClass.Fighter:
                player.GetComponent<PlayerCombatFighter>().ExecuteSkill(skillID);
                break;
            case PlayerClass.Swordmaster:
                player.GetComponent<PlayerCombatSwordmaster>().ExecuteSkill(skillID);
                break;
            case PlayerClass.None:
                break;
            case PlayerClass.Skinchanger:
                break;
            case PlayerClass.Mage:
                break;
        }
    }

    public void Update()
    {
        if (!IsServer) return;
        // Stunned, Dazed and Feared count as crowd control; any other combat state clears the
        // flag.
        if (characterStats.combatState.Value == CombatStates.Stunned || characterStats.combatState.Value == CombatStates.Dazed || characterStats.combatState.Value == CombatStates.Feared)
        {
            isCCed.Value = true;
        }
        else
        {
            isCCed.Value = false;
        }
    }
}
