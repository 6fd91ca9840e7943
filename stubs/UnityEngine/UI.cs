// Stand-in for Unity's legacy UI (UnityEngine.UI and Canvas): the widgets keep their state; Button and Toggle answer clicks.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        /// <summary>
        /// Always the full screen here; in Unity it depends on the canvas render mode and camera.
        /// </summary>
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        float m_FillAmount = 1;
        public Sprite sprite { get; set; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
    }

    // Selectable takes the pointer press (so it does not reach a parent), as Unity's does.
    public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        Image m_Image;
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white };
        // The target graphic: the editor sets it to the Image beside the Selectable.
        public Image image { get => m_Image != null ? m_Image : m_Image = GetComponent<Image>(); set => m_Image = value; }
        protected bool IsInteractable() => interactable && isActiveAndEnabled;
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_IsOn;

        public bool isOn
        {
            get => m_IsOn;
            // Unity's setter also informs the toggle group and the check graphic; this one only
            // raises the event.
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsInteractable()) isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class Dropdown : Selectable
    {
        /// <summary>
        /// Unity clamps this to the options and raises onValueChanged; this stub only stores it.
        /// </summary>
        public int value { get; set; }
    }

    public class GridLayoutGroup : MonoBehaviour { }

    public class ScrollRect : MonoBehaviour { }

    // Layout is not computed here: nothing reads laid-out positions back.
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
