/*
 * Moves a clicked UI object, or one passed in, to the end of its parent's children so that it
 * draws on top of its siblings.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BringToFront : MonoBehaviour, IPointerClickHandler
{

    public void OnPointerClick(PointerEventData eventData)
    {
        eventData.pointerPress.transform.SetAsLastSibling();
    }

    public void BringToFrontFromObject(GameObject openedGameObject)
    {
        openedGameObject.transform.SetAsLastSibling();
    }

}
