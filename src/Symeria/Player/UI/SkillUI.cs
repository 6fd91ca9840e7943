/*
 * Drives one skill entry in the player's UI. SetSkillData fills the icon and name, hovering shows
 * a tooltip through the parent tooltip builder, and holding the pointer for 0.1 seconds puts the
 * skill into the mouse quick slot and marks it as dragging. Every frame the icon's fill is set
 * from the skill's cooldown, which is looked up through the combat component that Start picks by
 * the player's class. Start has to resolve the quick slot, the tooltip manager and the combat
 * component, and SetSkillData has to supply a skill, before the cooldown and hold paths can use
 * them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using Unity.Netcode;
using System.Collections.Generic;


public class SkillUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
{
    public Image iconImage;
    public Text nameText;
    private MouseQuickSlotData mouseQuickSlot;

    private Skill skillData;
    private ToolTipManagerUIBuilder toolTipManager;


    //holding onclick code

    private Coroutine holdRoutineReference;
    /// <summary>
    /// Set true when the hold routine starts and false by OnPointerUp. HoldRoutine and
    /// OnPointerClickHold both read it to tell whether the press is still held.
    /// </summary>
    private bool isPointerDown;

    //cooldown code
    PlayerCombatClass playerCombat;
    float baseCooldown;
    float remainingCooldown;

    private void Start()
    {
        mouseQuickSlot = GetComponentInParent<Player>().GetComponentInChildren<MouseQuickSlotData>();
        toolTipManager = GetComponentInParent<ToolTipManagerUIBuilder>();


        // Each class has its own combat component type. All of them are stored as the shared
        // PlayerCombatClass, so the cooldown lookups reach generalCombat the same way.
        switch(GetComponentInParent<Player>().GetPlayerClass())
        {
            case PlayerClass.Fighter:
                playerCombat = GetComponentInParent<PlayerCombatFighter>();
                break;
            case PlayerClass.Mage:
                playerCombat = GetComponentInParent<PlayerCombatMage>();
                break;
            case PlayerClass.Skinchanger:
                playerCombat = GetComponentInParent<PlayerCombatSkinchanger>();
                break;
            case PlayerClass.Swordmaster:
                playerCombat = GetComponentInParent<PlayerCombatSwordmaster>();
                break;
        }
    }
    public void SetSkillData(Skill SkillData)
    {
        skillData = SkillData;
        if (iconImage != null)
        {
            iconImage.sprite = skillData.Icon;
        }
        if (nameText != null)
        {
            nameText.text = skillData.SkillName;
        }
    }
    /// <summary>
    /// Starts the hold check. Nothing in this class calls it, so the press has to be routed here
    /// from elsewhere.
    /// </summary>
    public void OnPointerDownHold()
    {

        holdRoutineReference = StartCoroutine(HoldRoutine());
    }

    private IEnumerator HoldRoutine()
    {
        isPointerDown = true;
        float holdDuration = 0f;


        // Adds up frame time until 0.1 seconds pass or the pointer is released, whichever comes
        // first.
        while (isPointerDown && holdDuration < 0.1f)
        {
            holdDuration += Time.deltaTime;
            yield return null;
        }

        // Only a press still held after the wait becomes a drag. A quick click ends with nothing
        // done.
        if (isPointerDown == true)
        {
            mouseQuickSlot.UpdateMouseSlot(skillData, null);
            OnPointerClickHold();
        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        isPointerDown = false;
    }
    public void OnPointerClickHold()
    {
        if(isPointerDown == true)
        {
            mouseQuickSlot.UpdateMouseSlot(skillData, null);
            mouseQuickSlot.isDragging = true;
        }
    }


    public void Update()
    {
      AdjustCooldowns();
    }

    /// <summary>
    /// Runs every frame from Update and expects skillData to be set already.
    /// </summary>
    public void AdjustCooldowns()
    {
        GetRemainingCooldown();
        GetBaseCooldown();

        if (remainingCooldown > 0)
        {
            // The fill grows as the cooldown runs down. With a base of 10 and 4 remaining, the
            // fill is 1 - 0.4 = 0.6. Clamp01 keeps it within 0..1.
            iconImage.fillAmount = Mathf.Clamp01(1 - (remainingCooldown / baseCooldown));
        }
        else
        {
            iconImage.fillAmount = 1;
        }
    }

    public void GetBaseCooldown()
    {
        baseCooldown = playerCombat.generalCombat.GetSkillInstanceToSkill(skillData).GetCooldown();
    }
    public void GetRemainingCooldown()
    {
        remainingCooldown = playerCombat.generalCombat.GetSkillInstanceToSkill(skillData).GetCooldownRemaining();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {     
        toolTipManager.ShowSkillTooltip(skillData);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Stopping coroutines also cancels a hold that is still waiting out its 0.1 seconds, so
        // moving off the icon aborts the drag.
        StopAllCoroutines();
        toolTipManager.StopToolTipBuilding();   
    }
}
