/*
 * Drives one slot of the trait grid: each frame it shows the assigned trait's icon and rank/max
 * text, shows a tooltip on hover, and turns clicks into rank changes. Left clicks raise the rank
 * locally after checking requirements, max rank and unspent points, and add to the manager's
 * clientChangedTraitPoints until accept. Right clicks ask the server directly. A slot without a
 * trait renders blank and ignores input; StartMethod must run before Update, which uses traitIcon.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TraitUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    private TraitClass assignedTraitClass;
    private TraitPointManager assignedTraitPointManager;
    
    private ToolTipManagerUIBuilder tooltipManager;
    private Vector2 savedPosition;
    
    private CharacterStatsBaseClass characterStatsBaseClass;
    
    private Image traitIcon;
    private Text traitText;
    
    public TraitClass TraitClass
    {
        get { return assignedTraitClass; }
        set { assignedTraitClass = value; }
    }
    
    public void StartMethod(TraitClass trait, TraitPointManager traitPointManager)
    {
        assignedTraitClass = trait;
        assignedTraitPointManager = traitPointManager;
        
        characterStatsBaseClass = GetComponentInParent<CharacterStatsBaseClass>();
        
        tooltipManager = GetComponentInParent<ToolTipManagerUIBuilder>();
        
        traitIcon = GetComponent<Image>();
        traitText = GetComponentInChildren<Text>(true);
        
        traitText.color = Color.white;
        
        // Captured when StartMethod runs, right after instantiation; RestorePosition writes this
        // value back.
        savedPosition = (Vector2)transform.localPosition;
    }

    public void RestorePosition()
    {
        transform.localPosition = savedPosition;
    }

    public void Update()
    {
        if (assignedTraitClass == null)
        {
            // An empty cell is drawn fully transparent with no text.
            traitIcon.color = Color.clear;
            traitText.text = "";
            
            return;
        }
        
        if (assignedTraitClass != null && assignedTraitClass.referencedTooltipData != null)
        {
            traitIcon.sprite = assignedTraitClass.referencedTooltipData.image;
        }
        
        if (assignedTraitClass != null && traitText != null)
        {
            UpdateSelectionText();
        }
    }
    
    public void UpdateSelectionText()
    {
        if (traitText != null)
        {
            traitText.text = $"{assignedTraitClass.traitRank}/{assignedTraitClass.MaxTraitRank}";
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (assignedTraitClass != null)
        {
            tooltipManager.ShowTraitTooltip(assignedTraitClass.referencedTooltipData, assignedTraitClass);
        }
    }
    
    public void OnPointerExit(PointerEventData eventData)
    {
        if (assignedTraitClass != null)
        {
            tooltipManager.StopToolTipBuilding();
        }
    }
    
    public void OnPointerDown(PointerEventData eventData)
    {
        if (assignedTraitClass == null)
        {
            return;
        }
        
        // No rank changes are allowed while the character is in combat.
        if (characterStatsBaseClass.inCombat.Value)
        {
            return;
        }
        
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            if (!assignedTraitClass.MeetsReqs()) return;
            
            if (!assignedTraitClass.MeetsTraitRequirements(assignedTraitClass.traitRequirement)) return;
            
            // A trait already at its maximum rank cannot be raised further.
            if (assignedTraitClass.MaxTraitRank == assignedTraitClass.traitRank) return;

            // Example: with 3 available points and 3 unsent clicks, 3 - 3 = 0, so the click is
            // refused.
            if (characterStatsBaseClass.GetComponent<PlayerLevel>().availableTraitPoints.Value - assignedTraitPointManager.clientChangedTraitPoints <= 0) return;

            // Only the local copy changes; the server sees the new rank after AcceptButtonClicked.
            assignedTraitClass.traitRank++;
            
            assignedTraitPointManager.clientChangedTraitPoints++;
        }
        
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            // The decrease goes to the server at once and does not change
            // clientChangedTraitPoints.
            assignedTraitPointManager.TraitRightClickedServerRpc(assignedTraitClass.TraitID);
        }
    }
}
