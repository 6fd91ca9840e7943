/*
 * Builds a player's trait grid from a two-dimensional array of component types: each type is added
 * as a TraitClass component on traitHolder, and the owning client also gets one UI slot per grid
 * cell. After one frame the slot layout is frozen and slots without a trait are removed. The owner
 * raises ranks locally, counted in clientChangedTraitPoints. On accept, the target ranks go to the
 * server in dependency order, and the server replays the difference as increases and saves player
 * data. Update gates the accept button on combat state and a one-second cooldown.
 */
using System;
using System.Linq;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using System.Collections;
using System.Collections.Generic;

public class TraitPointManager : NetworkBehaviour
{
    [SerializeField] public GameObject traitHolder;
    [SerializeField] public GameObject traitSlotPrefab;
    [SerializeField] public Transform traitTransform;
    [SerializeField] public Button acceptButton;
    /// <summary>
    /// Holds only the trait components that were added successfully, in row-by-row grid order;
    /// every RPC handler looks traits up here by TraitID.
    /// </summary>
    List<TraitClass> traits = new();
    CharacterStatsBaseClass characterStatsBaseClass;
    private const float buttonCooldown = 1f;
    private float activeCooldownOnButton;
    /// <summary>
    /// Ranks the owner has added locally since the last accept. TraitUI subtracts this from
    /// availableTraitPoints so that clicks not yet sent cannot spend more points than the player
    /// has.
    /// </summary>
    public int clientChangedTraitPoints;
    
    public void LoadGrid(Type[,] traitGrid)
    {
        characterStatsBaseClass = GetComponentInParent<CharacterStatsBaseClass>();
        
        // This local is the first child of this object, not the acceptButton field. It is shown
        // while the grid is built and hidden again in SavePositionsAfterLayoutUpdate.
        GameObject acceptButton = gameObject.transform.GetChild(0).gameObject;
        acceptButton.SetActive(true);
            
        for (int row = 0; row < traitGrid.GetLength(0); row++)
        {
            for (int col = 0; col < traitGrid.GetLength(1); col++)
            {
                var type = traitGrid[row, col];

                // Empty cells and failed adds keep createdTrait null, but the owner still gets a
                // slot for them so the grid keeps its shape; those slots are destroyed after
                // layout.
                TraitClass createdTrait = null;

                if (type != null)
                {
                    createdTrait = traitHolder.AddComponent(type) as TraitClass;
                    
                    // The as cast gives null when the added component is not a TraitClass; such a
                    // cell is logged and then handled like an empty cell.
                    if (createdTrait == null)
                    {
                        Debug.LogError($"Failed to add component of type {type} to {traitHolder.name}");
                    }
                    else
                    {
                        traits.Add(createdTrait);
                        
                        createdTrait.StartMethod();
                    }
                }
                
                // Only the owning client builds slots; other instances keep just the trait
                // components.
                if (IsOwner)
                {
                    GameObject traitSlot = Instantiate(traitSlotPrefab, traitTransform);
                    
                    TraitUI traitUI = traitSlot.GetComponent<TraitUI>();
                    
                    if (traitUI != null)
                    {
                        traitUI.StartMethod(createdTrait, this);
                    }
                    
                    else
                    {
                        Debug.LogError("TraitUI component not found on " + traitSlot.name);
                    }

                }
            }
        }
        
        // Deferred so that the GridLayoutGroup has placed the new slots before their positions are
        // read.
        StartCoroutine(SavePositionsAfterLayoutUpdate());
    }
    
    private IEnumerator SavePositionsAfterLayoutUpdate()
    {
        // Waiting one frame lets the layout group position and size the freshly instantiated
        // slots.
        yield return null;
        
        var savedPositions = new List<Vector2>();
        var savedSizes = new List<Vector2>();

        for (int i = 0; i < traitTransform.childCount; i++)
        {
            var rt = traitTransform.GetChild(i).GetComponent<RectTransform>();
            
            if (rt != null)
            {
                savedPositions.Add(rt.localPosition);
                savedSizes.Add(rt.sizeDelta);
            }

        }

        // Disabling the layout group and writing the saved positions back pins every slot in
        // place, so destroying the placeholders below leaves gaps instead of shifting the others.
        // Example: in a three-wide row with an empty middle cell, the right trait stays in column
        // three.
        traitTransform.GetComponent<GridLayoutGroup>().enabled = false;
        
        GameObject acceptButton = gameObject.transform.GetChild(0).gameObject;
        acceptButton.SetActive(false);

        for (int i = 0; i < traitTransform.childCount; i++)
        {
            var rt = traitTransform.GetChild(i).GetComponent<RectTransform>();
            if (rt != null && i < savedPositions.Count && i < savedSizes.Count)
            {
                rt.localPosition = savedPositions[i];
                rt.sizeDelta = savedSizes[i];
            }
        }
        
        for (int i = traitTransform.childCount - 1; i >= 0; i--)
        {
            var child = traitTransform.GetChild(i).gameObject;
            
            TraitUI traitUI = child.GetComponent<TraitUI>();
            
            // A slot whose TraitClass is null belongs to an empty or failed grid cell.
            if (traitUI != null && traitUI.TraitClass == null)
            {
                Destroy(child);
            }
        }
    }

    /// <summary>
    /// Applies the player's spec through TraitPointSpecScript, then restores saved ranks by
    /// matching traitID against all TraitClass components under the Player, inactive ones included.
    /// A spec other than the three listed skips the spec step, and missing save data stops the
    /// method right after it.
    /// </summary>
    public IEnumerator LoadTraitData()
    {
        TraitPointSpecScript traitPointSpecScript = GetComponentInParent<Player>().GetComponentInChildren<TraitPointSpecScript>(true);
        
        switch (GetComponentInParent<Player>().spec.Value)
        {
            case Spec.Blue:
                traitPointSpecScript.SpecIntoBlue();
                break;
            case Spec.Green:
                traitPointSpecScript.SpecIntoGreen();
                break;
            case Spec.Red:
                traitPointSpecScript.SpecIntoRed();
                break;
        }
        
        if (GetComponentInParent<Player>().playerData.traitData == null)
        {
            yield break;
        }

        if (GetComponentInParent<Player>().playerData.traitData.traitSaveList == null)
        {
            yield break;
        }
        
        TraitClass[] allSelectionClasses = GetComponentInParent<Player>().GetComponentsInChildren<TraitClass>(true);
        
        foreach (var traitClass in allSelectionClasses)
        {
            // StartMethod runs on every trait found, including traits with no saved entry.
            traitClass.StartMethod();

            TraitSaveClass traitSave =
                GetComponentInParent<Player>().playerData.traitData.traitSaveList.Find(t => t.traitID == traitClass.TraitID);
            
            if (traitSave != null)
            {
                // The rank is set first, then passed to IncreaseSelectionLoadNotProt.
                traitClass.traitRank = traitSave.selection;
                traitClass.IncreaseSelectionLoadNotProt(traitClass.traitRank);
            }
        }
    }
    
    // Server Rpc First
    
    [ServerRpc]
    public void TraitLeftClickedServerRpc(int id)
    {
        // Each server RPC finds the trait by ID in the server's own list, which LoadGrid built.
        traits.Find(t => t.TraitID == id).IncreaseSelection();
    }
    
    [ServerRpc]
    public void TraitRightClickedServerRpc(int id)
    {
        traits.Find(t => t.TraitID == id).DecreaseSelection();
    }
    
    [ServerRpc]
    public void TraitResetServerRpc(int id)
    {
        traits.Find(t => t.TraitID == id).ResetTrait();
    }
    
    // Client Rpc Second
    
    [ClientRpc]
    public void IncreaseTraitClientRpc(int playerID, int traitID,  int newTraitRank)
    {
        // Client RPCs reach every client; these two checks limit the update to the owning client
        // of the character whose BaseClassID matches.
        if(playerID != GetComponentInParent<CharacterStatsBaseClass>().BaseClassID) return;
        if (!IsOwner) return;
        
        traits.Find(t => t.TraitID == traitID).traitRank = newTraitRank;
    }
    
    [ClientRpc]
    public void DecreaseTraitClientRpc(int playerID, int traitID)
    {
        if(playerID != GetComponentInParent<CharacterStatsBaseClass>().BaseClassID) return;
        if (!IsOwner) return;
        
        traits.Find(t => t.TraitID == traitID).traitRank--;
    }
    
    [ClientRpc]
    public void ResetTraitClientRpc(int playerID, int traitID)
    {
        if(playerID != GetComponentInParent<CharacterStatsBaseClass>().BaseClassID) return;
        if (!IsOwner) return;
        
        traits.Find(t => t.TraitID == traitID).traitRank = 0;
    }

    
    #region Apply Stuff Back and Forth

    public void AcceptButtonClicked()
    {
        // Cleared because the local ranks are about to be sent to the server.
        clientChangedTraitPoints = 0;

        activeCooldownOnButton = buttonCooldown;

        // Required traits are sent before the traits that depend on them, so the server raises a
        // prerequisite before its dependent.
        List<TraitClass> sortedTraits = SortTraitsByDependencies(traits);

        foreach (TraitClass traitClass in sortedTraits)
        {
            // Sends the absolute target rank, not a delta.
            AdjustTraitServerRpc(traitClass.TraitID, traitClass.traitRank);
        }
    }

    List<TraitClass> SortTraitsByDependencies(List<TraitClass> traits)
    {
        List<TraitClass> sorted = new List<TraitClass>();
        HashSet<TraitClass> visited = new HashSet<TraitClass>();

        // Depth-first: a trait's chain of required traits is added before the trait itself, and
        // visited keeps each trait to one entry. Example: C requires B, B requires A; the input
        // [C, A, B] yields [A, B, C].
        void Visit(TraitClass trait)
        {
            if (visited.Contains(trait))
                return;

            if (trait.ReturnRequiredTrait() != null)
            {
                // Visit the required trait first
                Visit(trait.ReturnRequiredTrait());
            }

            visited.Add(trait);
            sorted.Add(trait);
        }

        foreach (TraitClass trait in traits)
        {
            Visit(trait);
        }

        return sorted;
    }

    
    [ServerRpc]
    public void AdjustTraitServerRpc(int traitID, int amount)
    {
        TraitClass traitClass = traits.Find(t => t.TraitID == traitID);
        
        // Example: server rank 2 and requested 5 gives three IncreaseSelection calls. A request at
        // or below the current rank runs no iterations, so this path never lowers a rank.
        int amountOfClicks = amount - traitClass.traitRank;
        
        for (int i = 0; i < amountOfClicks; i++)
        {
            traitClass.IncreaseSelection();
        }
        
        // Player data is saved once per adjusted trait, so one accept causes one save for each
        // trait.
        DatabaseManager.instance.CreateOrUpdateUser(GetComponentInParent<Player>().playerData);
    }
    
    #endregion
    
    
    
    public void Update()
    {
        if (characterStatsBaseClass != null)
        {
            // While in combat the button is disabled; the cooldown branch below can also disable
            // it.
            if (IsClient)
            {
                acceptButton.interactable = !characterStatsBaseClass.inCombat.Value;
            }
        }
        
        if (IsClient && activeCooldownOnButton > 0)
        {
            acceptButton.interactable = false;
        }
        
        else if (!acceptButton.interactable && (characterStatsBaseClass == null || !characterStatsBaseClass.inCombat.Value))
        {
            acceptButton.interactable = true;
        }
        
        if (IsClient)
        {
            // Only clients count the cooldown down, starting from the one second set in
            // AcceptButtonClicked.
            if (activeCooldownOnButton > 0)
                activeCooldownOnButton -= Time.deltaTime;
        }
    }

    public int ReturnTraitPointsYouHaveInSpec(TraitClass traitClass)
    {
        // Counts the ranks in traits of the same spec whose row number is lower than the given
        // trait's row.
        var traitsInLowerRows = traits.Where(t => t.spec == traitClass.spec && t.row < traitClass.row).ToArray();

        int traitPoints = 0;
        
        foreach (TraitClass trait in traitsInLowerRows)
        {
            traitPoints += trait.traitRank;
        }
        
        return traitPoints;
    }
    
    public int ReturnTraitPointsNeededToSpec(TraitClass traitClass)
    {
        // Example: row 1 needs 0 points and row 3 needs 10.
        return (traitClass.row - 1) * 5;
    }
}
