/*
 * Owns the hotbar slots and the shared skill queue that the slots read each frame. It places new
 * skills in the first empty slot and lets a slot's contents be dragged out by a press-and-hold.
 * Pointer-down and pointer-up listeners are wired in Awake. A hold starts a coroutine that, after
 * about 0.2 seconds, moves the slot's skill or item into the mouse drag data and empties the slot.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[System.Serializable]
public class QuickslotManager : NetworkBehaviour 
{
	public Quickslot[] quickslots;
	/// <summary>
	/// Holds at most one skill in practice, because Quickslot.UseAssignedThing clears the list
	/// before adding to it.
	/// </summary>
	public List<Skill> skillqueue = new List<Skill>();
    public SkillDatabase skillDatabase;
	public MouseQuickSlotData mouseQuickSlotData;

	private bool isPointerDown = false;
	private Coroutine holdRoutineReference = null;

    private PlayerCombatClass playerCombat;

    void Start()
	{
		playerCombat = GetComponentInParent<PlayerCombatClass>();
	}

	/// <summary>
	/// Does nothing if any slot already holds a skill with the same SkillID, or if no slot is free.
	/// </summary>
	public void AddSkillIntoSkillbar(Skill skill)
	{
		Quickslot quickslot = GetNextFreeQuickSlot();

		foreach (Quickslot slot in quickslots)
        {
            if (slot.assignedSkill != null)
            {
                if (slot.assignedSkill.SkillID == skill.SkillID)
                {
                    return;
                }
            }

        }
        
        if (quickslot != null)
		{
			quickslot.assignedSkill = skill;
		}
		return;

	}

    public void OnPointerDownHold(int index) 
    {
        holdRoutineReference = StartCoroutine(HoldRoutine(index));
    }

    /// <summary>
    /// Releasing the pointer before the hold time ends stops the coroutine, so no drag starts.
    /// </summary>
    public void OnPointerUpHold(int index)
    {
        if (holdRoutineReference != null)
        {
            StopCoroutine(holdRoutineReference);
        }
    }
    public void OnPointerClickHold(int index)
	{

		if (isPointerDown)
		{
			// Once a skill is moved, both fields are cleared, so the item branch below finds
			// nothing and only one thing is picked up.
			if (quickslots[index].assignedSkill != null)
			{
				mouseQuickSlotData.UpdateMouseSlot(quickslots[index].assignedSkill, quickslots[index]);
				quickslots[index].assignedSkill = null;
				quickslots[index].assignedItem = null;
				mouseQuickSlotData.isDragging = true;
			}

			if (quickslots[index].assignedItem != null)
			{
				mouseQuickSlotData.UpdateMouseSlotItem(quickslots[index].assignedItem, quickslots[index]);
				quickslots[index].assignedSkill = null;
				quickslots[index].assignedItem = null;
				mouseQuickSlotData.isDragging = true;
			}
		}
	}

    private IEnumerator HoldRoutine(int index) 
    {
        isPointerDown = true;
        		
		float holdDuration = 0f;

		// Wait while pointer is down and hold duration is less than required
		while (isPointerDown && holdDuration < 0.2f)
		{
			holdDuration += Time.deltaTime;
			yield return null;
		}

		// Perform action after pointer is held for required duration
		if (isPointerDown) 
		{
			OnPointerClickHold(index);
		}    
    }



    public Quickslot GetNextFreeQuickSlot()
	{
		foreach (Quickslot quickslot in quickslots)
		{
			if (quickslot.assignedSkill == null && quickslot.assignedItem == null)
			{
				return quickslot;
			}
		}
		return null;
	}


	private void Awake()
	{
		for (int i = 0; i < quickslots.Length; i++)
		{
			Button button = quickslots[i].button;
			// Copies the loop counter so each listener keeps its own slot index. C# for loops
			// share one variable across iterations, so without the copy every slot would report
			// the final value.
			int index = i; 

			// Ensure the button has an EventTrigger component
			var trigger = button.gameObject.GetComponent<UnityEngine.EventSystems.EventTrigger>();
			if (trigger == null)
			{
				trigger = button.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();
			}

			// Setup pointer down event
			var pointerDown = new UnityEngine.EventSystems.EventTrigger.Entry();
			pointerDown.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
			pointerDown.callback.AddListener((data) => { OnPointerDownHold(index); });
			trigger.triggers.Add(pointerDown);

			// Setup pointer up event
			var pointerUp = new UnityEngine.EventSystems.EventTrigger.Entry();
			pointerUp.eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp;
			pointerUp.callback.AddListener((data) => { OnPointerUpHold(index); });
			trigger.triggers.Add(pointerUp);
		}
	}
    /// <summary>
    /// Only skills that sit in a slot are checked, so a skill running from anywhere else does not
    /// block the queue.
    /// </summary>
    public bool IsAnySkillExecuting()
    {
        foreach (Quickslot quickslot in quickslots)
        {
            if (quickslot.assignedSkill != null) 
            {
                if (playerCombat.generalCombat.GetSkillInstanceToSkill(quickslot.assignedSkill).GetIsExecuting())
                {
                    return true;
                }
            }
        }
        return false; // No skill is executing
    }
}
