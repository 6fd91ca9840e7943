using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class ScrollBarControl
{
    // True when the mouse is over a scrolling UI list, so the mouse wheel scrolls the list and not the camera.
    public static bool IsMouseOverUIWithScrollbar()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = Input.mousePosition;

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        return results.Any(result => result.gameObject.GetComponentInParent<ScrollRect>() != null);
    }
}
