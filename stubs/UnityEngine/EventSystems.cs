// Stand-in for UnityEngine.EventSystems: the EventSystem delivers the pointer events that the host aims at a GameObject.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public InputButton button { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        public static EventSystem current => systems.Count > 0 ? systems[0] : null;

        // The UI object under the pointer (set by the host's hover), or null.
        public GameObject hovered { get; private set; }

        void OnEnable() => systems.Add(this);
        void OnDisable() => systems.Remove(this);

        public bool IsPointerOverGameObject() => hovered != null && hovered.activeInHierarchy;

        // What the graphic raycast hits: the hovered object and its parents, topmost first.
        public void RaycastAll(PointerEventData eventDataCurrentPosition, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            if (IsPointerOverGameObject())
                foreach (var go in Chain(hovered)) raycastResults.Add(new RaycastResult { gameObject = go });
        }

        // Moves the pointer onto target (null: off the UI): exit to the objects it leaves, enter to those it
        // reaches, each from the deepest up, as Unity's input module does.
        public void Hover(GameObject target)
        {
            var data = Data(PointerEventData.InputButton.Left);
            var old = Chain(hovered);
            var now = Chain(target);
            hovered = target;
            foreach (var go in old) if (!now.Contains(go)) Execute<IPointerExitHandler>(go, h => h.OnPointerExit(data));
            foreach (var go in now) if (!old.Contains(go)) Execute<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
        }

        // Sends a pointer event of kind "down", "up", "drag" or "click" at target: it goes to the nearest object
        // from target up that handles it (Unity's ExecuteHierarchy). "click" is one whole press and release:
        // down, up to the pressed object, then click.
        public void Send(GameObject target, string kind, PointerEventData.InputButton button)
        {
            var data = Data(button);
            switch (kind)
            {
                case "down": data.pointerPress = Execute<IPointerDownHandler>(Handler<IPointerDownHandler>(target), h => h.OnPointerDown(data)); break;
                case "up": Execute<IPointerUpHandler>(Handler<IPointerUpHandler>(target), h => h.OnPointerUp(data)); break;
                case "drag": Execute<IDragHandler>(Handler<IDragHandler>(target), h => h.OnDrag(data)); break;
                case "click":
                    var clicked = Handler<IPointerClickHandler>(target);
                    data.pointerPress = Execute<IPointerDownHandler>(Handler<IPointerDownHandler>(target), h => h.OnPointerDown(data)) ?? clicked;
                    Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
                    Execute<IPointerClickHandler>(clicked, h => h.OnPointerClick(data));
                    break;
                default: throw new ArgumentException("unknown pointer event: " + kind);
            }
        }

        PointerEventData Data(PointerEventData.InputButton button) =>
            new PointerEventData(this) { button = button, position = Input.mousePosition };

        static List<GameObject> Chain(GameObject go)
        {
            var chain = new List<GameObject>();
            for (var t = go != null ? go.transform : null; t != null; t = t.parent) chain.Add(t.gameObject);
            return chain;
        }

        static List<T> Handlers<T>(GameObject go) where T : class
        {
            var found = new List<T>();
            if (go != null && go.activeInHierarchy)
                foreach (var c in go.transform.GetComponents<Component>())
                    if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) found.Add(h);
            return found;
        }

        static GameObject Handler<T>(GameObject target) where T : class =>
            Chain(target).Find(go => Handlers<T>(go).Count > 0);

        // Calls every handler on go; returns go if there was one (like ExecuteEvents.Execute).
        static GameObject Execute<T>(GameObject go, Action<T> call) where T : class
        {
            var handlers = Handlers<T>(go);
            foreach (var h in handlers) call(h);
            return handlers.Count > 0 ? go : null;
        }
    }

    public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5 }

    // Calls the callbacks of its entries for the pointer events it receives.
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler,
        IPointerUpHandler, IPointerClickHandler, IDragHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers { get; set; } = new List<Entry>();

        void Run(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var entry in triggers.ToArray()) if (entry.eventID == id) entry.callback.Invoke(eventData);
        }

        public virtual void OnPointerEnter(PointerEventData eventData) => Run(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Run(EventTriggerType.PointerExit, eventData);
        public virtual void OnPointerDown(PointerEventData eventData) => Run(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Run(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Run(EventTriggerType.PointerClick, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Run(EventTriggerType.Drag, eventData);
    }
}
