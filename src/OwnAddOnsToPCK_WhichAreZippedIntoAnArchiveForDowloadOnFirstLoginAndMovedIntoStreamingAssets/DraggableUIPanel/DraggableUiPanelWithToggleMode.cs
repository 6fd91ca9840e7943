/*
 * Allows the panel to be dragged only while the owning player's UI move mode is on. Pointer-down
 * records the offset from the panel's position to the pointer, and each drag places the panel at
 * the pointer minus that offset, passed through EnsurePanelVisible.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DraggableUiPanelWithToggleMode : DraggableUIPanel
{
    public override void OnPointerDown(PointerEventData eventData)
    {
        if (GetComponentInParent<Player>().GetComponentInChildren<UiToggleMode>().UiMoveMode && rectTransform != null)
        {
            Vector2 screenPos = rectTransform.position;
            // Storing the offset keeps the panel from jumping so that its position sits under the
            // pointer.
            offset = eventData.position - screenPos;
        }
    }
    
    public override void OnDrag(PointerEventData eventData)
    {
        if (GetComponentInParent<Player>().GetComponentInChildren<UiToggleMode>().UiMoveMode && rectTransform != null)
        {
            var newPos = eventData.position - offset;
            newPos = EnsurePanelVisible(newPos);
            rectTransform.position = newPos;
        }
    }
}
