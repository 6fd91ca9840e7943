/*
 * Lets a UI panel be dragged with the pointer while keeping it inside its parent canvas, and
 * remembers where it was left. OnPointerDown stores the gap between the pointer and the panel, so
 * OnDrag moves the panel without snapping it to the pointer, and EnsurePanelVisible clamps every
 * drag step. Start restores the anchored position from PlayerPrefs and OnDisable writes it back.
 * The keys are the GameObject name plus "X" or "Y", so panels with the same name share one stored
 * position.
 */
using UnityEngine;
using UnityEngine.EventSystems; // Include this for event system interfaces

// Inherit from IPointerDownHandler and IDragHandler
public class DraggableUIPanel : MonoBehaviour, IPointerDownHandler, IDragHandler
{
    protected Vector2 offset;
    protected Canvas canvas;
    protected RectTransform rectTransform;

    public void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        canvas = GetComponentInParent<Canvas>();
        if (rectTransform != null)
        {
            LoadPanelPosition();
        }
        else
        {
            Debug.LogError("RectTransform not found on " + gameObject.name);
        }
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        if (rectTransform != null)
        {
            Vector2 currentPosition = rectTransform.position;
            offset = eventData.position - currentPosition;
        }
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        if (rectTransform != null)
        {


            Vector2 newPosition = eventData.position - offset;

            newPosition = EnsurePanelVisible(newPosition);

            rectTransform.position = newPosition;
        }
    }

    /// <summary>
    /// Keeps the pivot at least half the scaled size from each canvas edge. For example, a 200×100
    /// panel at scale 1 on a 1920×1080 canvas is held to x 100–1820 and y 50–1030. Without a
    /// transform or canvas the position passes through unchanged.
    /// </summary>
    public Vector2 EnsurePanelVisible(Vector2 newPosition)
    {
        if (rectTransform == null || canvas == null)
        {
            return newPosition;
        }

        Vector2 size = rectTransform.sizeDelta * 0.5f * rectTransform.localScale;

        Vector2 minPosition = size;
        Vector2 maxPosition = new Vector2(canvas.pixelRect.width, canvas.pixelRect.height) - size;

        newPosition.x = Mathf.Clamp(newPosition.x, minPosition.x, maxPosition.x);
        newPosition.y = Mathf.Clamp(newPosition.y, minPosition.y, maxPosition.y);

        return newPosition;
    }


    // Load panel position from PlayerPrefs
    public void LoadPanelPosition()
    {
        if (rectTransform != null)
        {
            // The current anchored position is the fallback, so a panel with nothing saved stays
            // where the layout put it.
            float savedX = PlayerPrefs.GetFloat(this.gameObject.name + "X", rectTransform.anchoredPosition.x);
            float savedY = PlayerPrefs.GetFloat(this.gameObject.name + "Y", rectTransform.anchoredPosition.y);
            rectTransform.anchoredPosition = new Vector2(savedX, savedY);
        }
    }

    // Save panel position to PlayerPrefs
    public void SavePanelPosition()
    {
        if (rectTransform != null)
        {
            PlayerPrefs.SetFloat(this.gameObject.name + "X", rectTransform.anchoredPosition.x);
            PlayerPrefs.SetFloat(this.gameObject.name + "Y", rectTransform.anchoredPosition.y);
        }
    }

    public void OnDisable()
    {
        // Save panel position when the panel is disabled
        SavePanelPosition();
    }
    /// <summary>
    /// Clamps the current position again, fetching the RectTransform itself in case Start has not
    /// run.
    /// </summary>
    public void UpdateOwnPosition()
    {
        // Ensure rectTransform is not null before trying to update the position
        if (rectTransform == null)
        {
            rectTransform = GetComponent<RectTransform>(); // or some other way to get a reference
        }
        rectTransform.position = EnsurePanelVisible(rectTransform.position);
    }
}
