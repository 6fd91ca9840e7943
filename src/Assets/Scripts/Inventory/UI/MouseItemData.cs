/*
 * Follows the mouse with a held-item icon and turns left-button drags between slots into server
 * calls on InventoryHolder. A press over the UI starts a short delay; if the button is still down
 * when it ends, OnBeginDrag records the slot under the pointer and keeps its Item. On release,
 * OnEndDrag raycasts again and moves, stacks, part-stacks or swaps with the target slot, or
 * assigns the item to a Quickslot. An item released or clicked off the UI is removed unless it is
 * NotDestroyable or Space is held. The private ClearSlot resets the mouse state after each drop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class MouseItemData : MonoBehaviour
{
    public Image ItemSprite;
    public Text ItemCount;
    public InventoryHolder inventoryHolder;
    public Player player;
    private BringToFront toFront;

    /// <summary>
    /// OnBeginDrag sets this to the slot's own Item object, so it is the same object the slot holds
    /// until ClearSlot nulls it.
    /// </summary>
    private Item itemScriptCopy;
    public Item ItemScriptCopy
    {
        get { return itemScriptCopy; }
    }

    /// <summary>
    /// Seconds the button must stay down before a press counts as a drag; shorter presses never
    /// start one.
    /// </summary>
    private float dragThresholdTime = 0.1f;
    /// <summary>
    /// Index of the source slot, used for the removal half of each move; ClearSlot resets it to 0.
    /// </summary>
    private int SlotIDFromWhereTaken;
    private bool isDragging = false;
    private Coroutine dragCoroutine;

    private void Awake()
    {
        toFront = GetComponentInParent<BringToFront>();
        ItemSprite.color = Color.clear;
        ItemCount.text = "";
        inventoryHolder = GetComponentInParent<InventoryHolder>();
        player = GetComponentInParent<Player>();
    }

    private void Update()
    {
        // The icon follows the cursor every frame, whether or not anything is held.
        transform.position = Input.mousePosition;

        if (Input.GetMouseButtonDown(0) && IsPointerOverUIObject())
        {
            // Each press over the UI starts a new delay coroutine, and only the latest handle is
            // kept.
            dragCoroutine = StartCoroutine(DragDelay());
        }

        // Releasing before the delay ends stops the coroutine, so isDragging never becomes true
        // for that press.
        if (Input.GetMouseButtonUp(0) && dragCoroutine != null)
        {
            StopCoroutine(dragCoroutine);
        }

        // OnEndDrag itself returns early when nothing is held.
        if (Input.GetMouseButtonUp(0) && isDragging)
        {
            OnEndDrag();
        }

        // Everything below this point deals only with a held item.
        if (itemScriptCopy == null)
            return;
        // Clicking outside the UI without Space held asks the server to remove the held item by
        // ID, level and stack size.
        if (Input.GetMouseButtonDown(0) && !IsPointerOverUIObject() && itemScriptCopy != null && !itemScriptCopy.itemData.NotDestroyable && !Input.GetKey(KeyCode.Space))
        {
            inventoryHolder.RemoveFromInventoryServerRpc(itemScriptCopy.itemID, itemScriptCopy.itemItemLevel, itemScriptCopy.stackSize);
            return;
        }


        // An indestructible item is only let go from the mouse, and the inventory keeps it.
        if (Input.GetMouseButtonDown(0) && !IsPointerOverUIObject() && itemScriptCopy != null && itemScriptCopy.itemData.NotDestroyable && !Input.GetKey(KeyCode.Space))
        {
            ClearSlot();
        }
    }

    IEnumerator DragDelay()
    {
        yield return new WaitForSeconds(dragThresholdTime);
        isDragging = true;
        OnBeginDrag(); // Start drag logic after threshold time
    }


    /// <summary>
    /// Returns true when the cursor is over any UI element, not only over inventory slots.
    /// </summary>
    public static bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = Input.mousePosition;

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        return results.Count > 0; // If there is at least 1 result, the pointer is over a UI element
    }

    public void OnBeginDrag()
    {
        // Returns if called before DragDelay has set isDragging.
        if (!isDragging)
            return;

        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = Input.mousePosition;

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        InventorySlot_UI clickedSlot_UI = null;

        // Loop through all raycast results and find the one with the InventorySlot_UI component
        foreach (var result in results)
        {
            // The first InventorySlot_UI in raycast order wins.
            clickedSlot_UI = result.gameObject.GetComponent<InventorySlot_UI>();
            if (clickedSlot_UI != null)
            {
                break; // Exit loop if we found a valid InventorySlot_UI
            }
        }

        // Empty slots are not picked up, but the cursor object is still brought to the front
        // below.
        if (clickedSlot_UI != null && clickedSlot_UI.AssignedInventorySlot.itemScript != null && clickedSlot_UI.AssignedInventorySlot.itemScript.itemData != null)
        {
            SlotIDFromWhereTaken = clickedSlot_UI.AssignedInventorySlot.Index;
            itemScriptCopy = clickedSlot_UI.AssignedInventorySlot.itemScript;
            ItemSprite.sprite = itemScriptCopy.itemData.Icon;
            ItemCount.text = itemScriptCopy.stackSize.ToString();
            ItemSprite.color = Color.white;
        }

        toFront.BringToFrontFromObject(gameObject);
    }

    public void OnEndDrag()
    {
        // There is nothing to drop when the drag started on an empty slot.
        if (!isDragging || itemScriptCopy == null)
            return;

        isDragging = false;

        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = Input.mousePosition;

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        // Released off the UI: destroyed, as a click outside destroys a held item (not an indestructible one)
        if (results.Count == 0 && !itemScriptCopy.itemData.NotDestroyable && !Input.GetKey(KeyCode.Space))
            inventoryHolder.RemoveFromInventorySlotServerRpc(SlotIDFromWhereTaken, itemScriptCopy.itemID, itemScriptCopy.itemItemLevel, itemScriptCopy.stackSize);

        // The first raycast hit that carries an InventorySlot_UI becomes the drop target.
        InventorySlot slotToPlaceItem = null;

        // Loop through all raycasted objects to find the slotToPlaceItem
        foreach (var result in results)
        {
            if (result.gameObject != null)
            {
                var invSlot = result.gameObject.GetComponent<InventorySlot_UI>();
                if (invSlot != null)
                {
                    slotToPlaceItem = invSlot.AssignedInventorySlot;
                }

                if (slotToPlaceItem != null)
                {
                    break; // Found a valid InventorySlot_UI, stop searching
                }
            }
        }

        // Once we have finished the raycast, handle the drag-drop logic here
        if (slotToPlaceItem != null)
        {
            // A drop on an empty slot adds the whole stack there, then removes the same stack from
            // the source slot.
            if (slotToPlaceItem.itemScript.itemData == null && itemScriptCopy != null && itemScriptCopy.itemData != null)
            {
                inventoryHolder.AddToInventoryIntoSlotServerRpc(slotToPlaceItem.Index, itemScriptCopy.itemID, itemScriptCopy.itemItemLevel, itemScriptCopy.stackSize);
                inventoryHolder.RemoveFromInventorySlotServerRpc(SlotIDFromWhereTaken, itemScriptCopy.itemID, itemScriptCopy.itemItemLevel, itemScriptCopy.stackSize);
                ClearSlot();
            }
            // If items are the same, and there is still room in the stack, add the item to the stack.
            // Else, take the items and switch the two.
            else if (slotToPlaceItem.itemScript.itemID == itemScriptCopy.itemID && slotToPlaceItem.itemScript.itemItemLevel == itemScriptCopy.itemItemLevel && slotToPlaceItem.RoomLeftInStack(itemScriptCopy.stackSize))
            {
                // For example, if the target holds 5 of a max of 20 and 10 are dropped, the target
                // becomes 15 and the source loses 10.
                inventoryHolder.AddToInventoryIntoSlotServerRpc(slotToPlaceItem.Index, itemScriptCopy.itemID, itemScriptCopy.itemItemLevel, itemScriptCopy.stackSize);
                inventoryHolder.RemoveFromInventorySlotServerRpc(SlotIDFromWhereTaken, itemScriptCopy.itemID, itemScriptCopy.itemItemLevel, itemScriptCopy.stackSize);
                ClearSlot();
            }
            else if (slotToPlaceItem.itemScript.itemID == itemScriptCopy.itemID && slotToPlaceItem.itemScript.itemItemLevel == itemScriptCopy.itemItemLevel && !slotToPlaceItem.RoomLeftInStack(itemScriptCopy.stackSize, out int amountRemaining))
            {
                // Here amountRemaining is MaxStackSize minus the target's stack. With the target
                // at 15 of 20 and 10 dragged, 5 are moved and 5 stay in the source.
                inventoryHolder.AddToInventoryIntoSlotServerRpc(slotToPlaceItem.Index, itemScriptCopy.itemID, itemScriptCopy.itemItemLevel, amountRemaining);
                inventoryHolder.RemoveFromInventorySlotServerRpc(SlotIDFromWhereTaken, itemScriptCopy.itemID, itemScriptCopy.itemItemLevel, amountRemaining);
                ClearSlot();
            }
            else
            {
                // The values are taken before any call, so all four calls use the contents as they
                // were before the swap.
                Item draggedItem = new Item(itemScriptCopy);
                Item slotItem = new Item(slotToPlaceItem.itemScript);

                // The source slot is emptied and refilled with the target's item, then the target
                // is emptied and refilled with the dragged item.
                inventoryHolder.RemoveFromInventorySlotServerRpc(SlotIDFromWhereTaken, draggedItem.itemID, draggedItem.itemItemLevel, draggedItem.stackSize);
                inventoryHolder.AddToInventoryIntoSlotServerRpc(SlotIDFromWhereTaken, slotItem.itemID, slotItem.itemItemLevel, slotItem.stackSize);

                inventoryHolder.RemoveFromInventorySlotServerRpc(slotToPlaceItem.Index, slotItem.itemID, slotItem.itemItemLevel, slotItem.stackSize);
                inventoryHolder.AddToInventoryIntoSlotServerRpc(slotToPlaceItem.Index, draggedItem.itemID, draggedItem.itemItemLevel, draggedItem.stackSize);

                ClearSlot();
            }
        }

        // This check runs separately from the slot drop above; a hit carrying a Quickslot
        // component receives the item.
        Quickslot quickslot = null;

        // Loop through all raycasted objects to find a quickslot
        foreach (var result in results)
        {
            if (result.gameObject != null)
            {
                quickslot = result.gameObject.GetComponent<Quickslot>();
            }

            if( quickslot != null)
            {
                break; // Found a valid Quickslot, stop searching
            }
        }

        // Skipped when the quickslot already holds this same Item object. Any assigned skill is
        // cleared first, and AddItem receives only the item ID.
        if (quickslot != null && quickslot.assignedItem != itemScriptCopy && itemScriptCopy.itemData != null)
        {
            quickslot.assignedSkill = null;
            quickslot.assignedItem = null;
            quickslot.AddItem(itemScriptCopy.itemID);

            ClearSlot();
        }

        // Every drop that gets this far ends the drag and empties the mouse state, whatever
        // happened above.
        isDragging = false;
        ClearSlot(); // Clear the dragged item from the mouse data
    }

    public void OnDrag()
    {
        transform.position = Input.mousePosition;
    }
    /// <summary>
    /// Resets only the mouse display and the held reference; unlike InventorySlot_UI.ClearSlot, it
    /// leaves inventory slots untouched.
    /// </summary>
    private void ClearSlot()
    {
        SlotIDFromWhereTaken = 0;
        ItemCount.text = "";
        ItemSprite.color = Color.clear;
        ItemSprite.sprite = null;
        itemScriptCopy = null;
    }
}
