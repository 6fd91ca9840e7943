/*
 * Moves a drag icon with the mouse cursor that carries a skill or an item taken from a quickslot.
 * UpdateMouseSlot and UpdateMouseSlotItem load the carried entry and its source slot. Update moves
 * the icon to the cursor and, on left-button release while dragging, OnEndDrag raycasts the UI for
 * a Quickslot under the cursor. A skill goes into a slot with no skill, is swapped with the
 * target's skill when a source slot is known, or otherwise overwrites it; an item goes into a slot
 * with neither skill nor item, or is swapped with the target's contents. Releasing over no UI, or
 * the button being up while dragging, clears the carried entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MouseQuickSlotData : MonoBehaviour
{
    public Image ItemSprite;
    public Text ItemCount;
    public Skill assignedSkill;
    public bool isDragging;
    /// <summary>
    /// Slot the drag started from; on a swap it receives the target's contents.
    /// </summary>
    private Quickslot originalQuickslot;
    private Item assignedItem;
    private BringToFront toFront;
    private void Start()
    {
        toFront = GetComponentInParent<BringToFront>();
    }

    /// <summary>
    /// Blanks the carried entry; Color.clear makes the icon invisible while keeping the Image
    /// enabled.
    /// </summary>
    private void ClearAssignedSkill()
    {
        assignedSkill = null;
        assignedItem = null;
        ItemSprite.sprite = null;
        ItemCount.text = string.Empty;
        ItemSprite.color = Color.clear;
    }

    public void UpdateMouseSlot(Skill skill, Quickslot originalSlot)
    {
        assignedSkill = skill;
        originalQuickslot = originalSlot;
        if (assignedSkill != null)
        {
            ItemSprite.sprite = assignedSkill.Icon;
            ItemCount.text = "";
            ItemSprite.color = Color.white;
        }
        // Raises the icon through BringToFront so it draws above other UI.
        toFront.BringToFrontFromObject(gameObject);
    }

    private void Update()
    {
       transform.position = Input.mousePosition;
        // OnEndDrag runs first so the drop completes before the following checks clear the carried
        // entry.
        if (Input.GetMouseButtonUp(0) && isDragging)
        {
            OnEndDrag();
        }
        // A release over no UI element drops the carried entry, even when not dragging.
        if (Input.GetMouseButtonUp(0) && !IsPointerOverUIObject())
        {
            ClearAssignedSkill();
        }
        // If the button is already up while still dragging, the drag ends without a drop.
        if (!Input.GetMouseButton(0) && isDragging)
        {
            isDragging = false;
            ClearAssignedSkill();
        }
    }

    private void OnEndDrag()
    {
        PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
        pointerEventData.position = Input.mousePosition;
        List<RaycastResult> raycastResults = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerEventData, raycastResults);

        Quickslot quickSlot = null;
        // RaycastAll sorts hits front to back, so the frontmost object with a Quickslot component
        // is used.
        foreach (var result in raycastResults)
        {
            quickSlot = result.gameObject.GetComponent<Quickslot>();
            if (quickSlot != null)
            {
                break;
            }
        }
        if (quickSlot != null)
        {
            //Insert Skill
            if (assignedSkill != null)
            {
                // Target has no skill: the carried skill is placed and any item on the target is
                // cleared.
                if (quickSlot.assignedSkill == null)
                {
                    quickSlot.assignedItem = null;
                    quickSlot.AssignSkillByID(assignedSkill.SkillID);
                    quickSlot.AssignSkillBySkill(assignedSkill);
                    quickSlot.UpdateQuickslotUI();
                    UpdateMouseSlot(null, null);
                    ClearAssignedSkill();
                    
                    
                }
                else if (originalQuickslot != null)
                {
                    // Swap: the target's skill goes to the source slot and the carried skill to
                    // the target.
                    quickSlot.assignedItem = null;
                    Skill tempSkill = quickSlot.assignedSkill;
                    originalQuickslot.AssignSkillBySkill(tempSkill);
                    originalQuickslot.AssignSkillByID(tempSkill.SkillID);

                    quickSlot.AssignSkillBySkill(assignedSkill);
                    quickSlot.AssignSkillByID(assignedSkill.SkillID);

                    quickSlot.AssignSkillByID(assignedSkill.SkillID);
                    quickSlot.AssignSkillBySkill(assignedSkill);

                    originalQuickslot.UpdateQuickslotUI();
                    quickSlot.UpdateQuickslotUI();
                    UpdateMouseSlot(quickSlot.assignedSkill, quickSlot);
                    ClearAssignedSkill();
                }
                else
                {
                    // No source slot: the target's previous skill is replaced and not kept
                    // anywhere.
                    quickSlot.AssignSkillBySkill(assignedSkill);
                    quickSlot.AssignSkillByID(assignedSkill.SkillID);
                    quickSlot.UpdateQuickslotUI();
                }
            }
            //Insert Item
            else if (assignedItem != null)
            {
                // An item goes only into a slot holding neither skill nor item.
                if (quickSlot.assignedSkill == null && quickSlot.assignedItem == null)
                {
                    quickSlot.assignedItem = assignedItem;
                    quickSlot.UpdateQuickslotUI();
                    originalQuickslot.assignedItem = null;
                    UpdateMouseSlot(null, null);

                }
                else if (originalQuickslot != null)
                {
                    // Swap: the source gets the target's item and skill, and the target gets the
                    // carried item with its skill cleared.
                    Item tempItem = assignedItem;
                    originalQuickslot.assignedItem = quickSlot.assignedItem;
                    originalQuickslot.AssignSkillBySkill(quickSlot.assignedSkill);
                    quickSlot.assignedItem = tempItem;
                    quickSlot.AssignSkillBySkill(null);

                    originalQuickslot.UpdateQuickslotUI();
                    quickSlot.UpdateQuickslotUI();
                }
            }
            // After a drop on any quickslot the drag state and carried entry are reset; a drop
            // elsewhere leaves that to Update.
            isDragging = false;
            originalQuickslot = null;
            ClearAssignedSkill();
        }
    }

    public void UpdateMouseSlotItem(Item item, Quickslot originalSlot)
    {
        assignedSkill = null;
        assignedItem = item;
        originalQuickslot = originalSlot;
        if (assignedItem != null)
        {
            ItemSprite.sprite = assignedItem.itemData.Icon;
            ItemCount.text = "";
            ItemSprite.color = Color.white;
        }
    }
    /// <summary>
    /// True when any UI raycaster hits something under the cursor.
    /// </summary>
    public static bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = Input.mousePosition;
        var results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }


}
