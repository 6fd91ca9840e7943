/*
 * The shared base for ranked traits, plus the prerequisite record each trait carries. A subclass
 * sets its rank cap, row and spec, then calls StartMethod, which caches the player's components
 * and resolves the required trait. On the server, IncreaseSelection and DecreaseSelection spend or
 * refund a point, change traitRank, run the subclass's IncreaseAction or DecreaseAction, notify
 * clients and save to the database. Update resets the trait whenever its requirements stop
 * holding, and stored ranks are applied through IncreaseSelectionLoad.
 */
using System;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using System.Linq;

/// <summary>
/// A trait's prerequisite: traitPointsInTrait ranks in the trait with traitID. A traitID of 0 means
/// there is no prerequisite trait.
/// </summary>
[Serializable] // This enables the attribute to be seen in the inspector
public class TraitRequirement
{
    public int traitID;
    public int traitPointsInTrait;
}

/// <summary>
/// Subclasses supply IncreaseAction and DecreaseAction, which see traitRank after it has changed.
/// They can also override load and reset, which work from the whole current rank.
/// </summary>
public abstract class TraitClass : NetworkBehaviour
{
    [HideInInspector] public Spec spec = Spec.None;
    /// <summary>
    /// When this is not None, the player's spec must equal it for the trait to be bought or kept.
    /// </summary>
    [HideInInspector] public Spec requiredSpec = Spec.None;
    protected int traitID;
    protected PlayerLevel playerLevel;
    protected TraitPointsInLines traits;
    protected PlayerCombatSwordmaster swordmasterCombat;
    protected PlayerStats playerStats;
    protected PlayerCombatFighter fighterCombat;
    protected PlayerStatsFighter statsFighter;
    protected Player player;
    protected PlayerSkillManager skillManager;

    /// <summary>
    /// The current rank, from 0 up to MaxTraitRank; subclasses choose their stat amounts from it.
    /// </summary>
    public int traitRank = 0;
    [HideInInspector] public PlayerClass playerClass;
    [HideInInspector] public int MaxTraitRank;
    [HideInInspector] public int row;

    [HideInInspector] public TraitRequirement traitRequirement;

    //tooltipdata
    public TraitTooltipData referencedTooltipData;
    protected TraitPointManager traitPointManager;

    /// <summary>
    /// Resolved by ID at start, and again whenever the requirement checks find it null.
    /// </summary>
    protected TraitClass requiredTrait;

    public int TraitID { get { return traitID; } }

    public TraitClass ReturnRequiredTrait()
    {
        return requiredTrait;
    }

    #region Start
    public virtual void StartMethod()
    {
        // Subclasses set MaxTraitRank, row and spec before calling this base method.
        referencedTooltipData = LoadDataWithID(traitID);
        player = GetComponentInParent<Player>();
        playerLevel = GetComponentInParent<PlayerLevel>();
        swordmasterCombat = GetComponentInParent<PlayerCombatSwordmaster>();
        // Searched downward from the player and including inactive objects, unlike the parent
        // lookups around it.
        traits = player.GetComponentInChildren<TraitPointsInLines>(true);
        playerStats = GetComponentInParent<PlayerStats>();
        fighterCombat = GetComponentInParent<PlayerCombatFighter>();
        statsFighter = GetComponentInParent<PlayerStatsFighter>();
        skillManager = GetComponentInParent<PlayerSkillManager>();
        traitPointManager = GetComponentInChildren<TraitPointManager>(true);

        // Looked up among the TraitClass components on this same GameObject; an ID with no match
        // leaves it null.
        requiredTrait = GetTraitClassByID(traitRequirement.traitID);
    }
    #endregion

    #region Tooltip stuff
    /// <summary>
    /// Loads the database asset from Resources on every call and returns the first entry whose
    /// traitID equals id.
    /// </summary>
    public TraitTooltipData LoadDataWithID(int id)
    {
        // Access the toolTipDatabase
        TraitToolTipDatabase toolTipDatabase = Resources.Load("TraitToolTipDatabase") as TraitToolTipDatabase;

        // Find the data with the matching ID
        return toolTipDatabase.data.Find(s => s.traitID == id);
    }
    #endregion

    #region Trait reset stuff

    /// <summary>
    /// Runs every frame but acts only on the server. A held trait whose line points, spec or
    /// prerequisite rank no longer qualify is fully reset, so lowering a prerequisite resets its
    /// dependents on later frames.
    /// </summary>
    public void Update()
    {
        if (!player.IsServer)
        {
            return;
        }

        if (traitRank > 0 && !MeetsReqs())
        {
            ResetTrait();
        }
    }

    /// <summary>
    /// Checks whether a held rank is still valid. Unlike MeetsTraitRequirements, it ignores
    /// available points and the rank cap, which only matter for buying another rank.
    /// </summary>
    public bool MeetsReqs()
    {
        if (GetTraitPointsInLine() < GetTraitPointsNeeded())
            return false;

        if (requiredTrait == null)
        {
            requiredTrait = GetTraitClassByID(traitRequirement.traitID);
        }

        if (requiredSpec != Spec.None && requiredSpec != player.GetPlayerSpec())
            return false;

        // This is checked before requiredTrait is read, so a trait without a prerequisite never
        // dereferences it.
        if (traitRequirement.traitID == 0)
            return true;

        if (requiredTrait.traitRank >= traitRequirement.traitPointsInTrait)
            return true;

        return false;
    }

    /// <summary>
    /// Refunds all traitRank points at once. Overrides must remove their effects before calling
    /// this, while traitRank still holds the old value; ResetTrait sets traitRank to 0 afterward.
    /// </summary>
    public virtual void ResetTraitpoints()
    {
        playerLevel.IncreaseTraitPoints(traitRank);
        OnSkillSelectionChanged();

        ResetSelectionClient(playerStats.BaseClassID, TraitID);
    }

    /// <summary>
    /// The load hook: overrides apply the whole effect for the current traitRank in one call.
    /// </summary>
    protected virtual void IncreaseSelectionLoad(int amount)
    {

    
    }

    // This method will be used to call IncreaseSelectionLoad and then IncreaseTraitClientRpc in a loop
    public void IncreaseSelectionLoadNotProt(int amount)
    {
        // traitRank must already hold the loaded rank, because nothing here changes it and the
        // overrides branch on it.
        IncreaseSelectionLoad(amount);

        // Sends one client RPC per point, each carrying the final rank; for example, amount 3
        // sends three RPCs that each carry rank 3.
        for (int i = 0; i < amount; i++)
        {
            player.GetComponentInChildren<TraitPointManager>(true).IncreaseTraitClientRpc(playerStats.BaseClassID, traitID, traitRank);
        }
    }

    public void ResetTrait()
    {
        // Subclass cleanup and the refund run first, while traitRank still holds the rank to undo.
        ResetTraitpoints();
        traitRank = 0;

        #region update to database 

        // Copies the refunded point count and the new rank into the save data before writing it.
        player.playerData.availableTraitPoints = playerLevel.availableTraitPoints.Value;

        var traitSaveList = player.playerData.traitData.traitSaveList;
        var trait = traitSaveList.Find(t => t.traitID == TraitID);
        trait.selection = traitRank;

        DatabaseManager.instance.CreateOrUpdateUser(player.playerData);
        #endregion;
    }
    #endregion

    #region trait changing Methods
    public void IncreaseSelection()
    {
        IncreaseSelectionServer();
    }

    public void DecreaseSelection()
    {
        DecreaseSelectionServer();
    }

    protected virtual void IncreaseSelectionServer()
    {
        // The point is spent and traitRank raised before IncreaseAction runs, so the action
        // applies the step for the new rank (for example, the step from 2 to 3).
        if (MeetsTraitRequirements(traitRequirement))
        {
            playerLevel.IncreaseTraitPoints(-1);
            traitRank++;
            IncreaseAction();

            OnSkillSelectionChanged();

            IncreaseSelectionClient(playerStats.BaseClassID, TraitID, traitRank);

            #region update to database 

            player.playerData.availableTraitPoints = playerLevel.availableTraitPoints.Value;

            var traitSaveList = player.playerData.traitData.traitSaveList;
            var trait = traitSaveList.Find(t => t.traitID == TraitID);
            trait.selection = traitRank;

            DatabaseManager.instance.CreateOrUpdateUser(player.playerData);
            #endregion;
        }
    }

    public void IncreaseSelectionClient(int playerID, int traitID, int newTraitRank)
    {
        // Returns early unless playerID matches this player's BaseClassID.
        if (playerID != playerStats.BaseClassID)
            return;

        player.GetComponentInChildren<TraitPointManager>(true).IncreaseTraitClientRpc(playerID, traitID, newTraitRank);
    }

    public void DecreaseSelectionClient(int playerID, int traitID)
    {
        if (playerID != playerStats.BaseClassID)
            return;

        player.GetComponentInChildren<TraitPointManager>(true).DecreaseTraitClientRpc(playerID, traitID);
    }

    public void ResetSelectionClient(int playerID, int traitID)
    {
        if (playerID != playerStats.BaseClassID)
            return;

        player.GetComponentInChildren<TraitPointManager>(true).ResetTraitClientRpc(playerID, traitID);
    }

    private void OnSkillSelectionChanged()
    {
        // Notifies TraitPointsInLines on clients, tagged with the player's BaseClassID so that
        // other players ignore it.
        traits.InvokeTraitChangeEventClientRpc(player.characterStatsBaseClass.BaseClassID);
    }

    /// <summary>
    /// Makes no check on traits that depend on this one; their own Update resets them if the
    /// lowered rank no longer satisfies them.
    /// </summary>
    protected virtual void DecreaseSelectionServer()
    {
        if (traitRank > 0 && traitRank <= MaxTraitRank)
        {
            playerLevel.IncreaseTraitPoints(1);
            // Lowered before DecreaseAction runs, so the action sees the rank being moved to and
            // removes the step of the rank that was left.
            traitRank--;
            DecreaseAction();
            OnSkillSelectionChanged();

            DecreaseSelectionClient(playerStats.BaseClassID, traitID);

            #region update to database 
            player.playerData.availableTraitPoints = playerLevel.availableTraitPoints.Value;

            var traitSaveList = player.playerData.traitData.traitSaveList;
            var trait = traitSaveList.Find(t => t.traitID == TraitID);
            trait.selection = traitRank;

            DatabaseManager.instance.CreateOrUpdateUser(player.playerData);
            #endregion;
        }
    }

    protected abstract void IncreaseAction();
    protected abstract void DecreaseAction();

    /// <summary>
    /// Both point queries delegate to TraitPointManager; a trait can be bought or kept only when
    /// its line points reach the needed count.
    /// </summary>
    public int GetTraitPointsInLine()
    {
        return traitPointManager.ReturnTraitPointsYouHaveInSpec(this);
    }

    public int GetTraitPointsNeeded()
    {
        return traitPointManager.ReturnTraitPointsNeededToSpec(this);
    }

    /// <summary>
    /// Checks run in this order: a free point, room below MaxTraitRank, enough points in the line,
    /// a matching spec, then the prerequisite trait's rank. The traitID 0 test comes before any use
    /// of requiredTrait.
    /// </summary>
    public bool MeetsTraitRequirements(TraitRequirement traitRequirement)
    {
        if (playerLevel.GetAvailableTraitPoints() <= 0)
            return false;

        if (traitRank >= MaxTraitRank)
            return false;

        if (traitPointManager.ReturnTraitPointsYouHaveInSpec(this) < traitPointManager.ReturnTraitPointsNeededToSpec(this))
            return false;

        if (requiredSpec != Spec.None && requiredSpec != player.GetPlayerSpec())
            return false;

        if (traitRequirement.traitID == 0)
            return true;

        if (requiredTrait == null)
        {
            requiredTrait = GetTraitClassByID(traitRequirement.traitID);
        }

        if (requiredTrait.traitRank >= traitRequirement.traitPointsInTrait)
            return true;

        return false;
    }

    /// <summary>
    /// Builds one coloured line per unmet requirement, joined by newlines. If the only failures are
    /// having no free point or being at max rank, no message applies and the result is an empty
    /// string.
    /// </summary>
    public string GetTraitRequirementString()
    {
        List<string> requirements = new List<string>();

        // Resolves the prerequisite first so the third message can read its rank and title.
        if (traitRequirement.traitID != 0)
        {
            if (requiredTrait == null)
            {
                requiredTrait = GetTraitClassByID(traitRequirement.traitID);
            }
        }

        if (MeetsTraitRequirements(traitRequirement) == false)
        {
            if (GetTraitPointsInLine() < GetTraitPointsNeeded())
            {
                // For example, with 2 points in the line and 5 needed, the message asks for 3
                // more.
                requirements.Add($"{EffectColors.errorColor}You need at least {GetTraitPointsNeeded() - GetTraitPointsInLine()} more Traitpoints in the {spec}-line.{EffectColors.endColor}");
            }
            if (requiredSpec != Spec.None && requiredSpec != player.GetPlayerSpec())
            {
                requirements.Add($"{EffectColors.errorColor}Spec requirement: You need to be in the {requiredSpec} Spec.{EffectColors.endColor}");
            }
            if (requiredTrait != null && requiredTrait.traitRank < traitRequirement.traitPointsInTrait)
            {
                requirements.Add($"{EffectColors.errorColor}You need {traitRequirement.traitPointsInTrait - requiredTrait.traitRank} more Traitpoints in the {requiredTrait.referencedTooltipData.title} trait.{EffectColors.endColor}");
            }
        }

        return string.Join("\n", requirements);
    }

    /// <summary>
    /// Searches only the TraitClass components on this GameObject; with no match, List.Find returns
    /// null.
    /// </summary>
    public TraitClass GetTraitClassByID(int id)
    {
        // Get all TraitClass components attached to this GameObject
        TraitClass[] traitClasses = GetComponents<TraitClass>();

        // Convert the array to a list
        List<TraitClass> traitClassList = traitClasses.ToList();

        // Find and return the TraitClass with the matching ID
        return traitClassList.Find(t => t.TraitID == id);
    }
    #endregion
}
