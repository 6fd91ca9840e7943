// Stand-in for UnityEngine.GameObject: active state, tag, layer, its components and their lookup through the hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool asset = EngineLoop.assets > 0;
        internal bool keepOnLoad;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            if (!asset) EngineLoop.objects.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components) AddComponent(type);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws when the tag is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept as the layer here, whereas Unity logs an error for a layer outside 0 to
        /// 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parentTransform == null || transform.parentTransform.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Refresh();
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            // Only the first type named by each RequireComponent is added here; Unity also adds
            // the second and third types the attribute can name.
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Exists(required.m_Type0.IsInstanceOfType)) AddComponent(required.m_Type0);
            }
            Component added = Attach((Component)Activator.CreateInstance(componentType, true));
            if (added is MonoBehaviour) Resources.FillNulls(added, 0);
            (added as MonoBehaviour)?.Sync();
            return added;
        }

        // Adds a component without messages; a RectTransform takes the place of the plain Transform, as in Unity.
        internal Component Attach(Component component)
        {
            component.gameObject = this;
            if (component is Transform t)
            {
                if (transform != null)
                {
                    if (transform is RectTransform) return transform;
                    t.TakePlaceOf(transform);
                    components[0] = t;
                }
                else components.Insert(0, t);
                transform = t;
            }
            else components.Add(component);
            return component;
        }

        // Brings the scripts of this object and everything below it in line with their active state.
        internal void Refresh()
        {
            foreach (Component c in components.ToArray()) (c as MonoBehaviour)?.Sync();
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Refresh();
        }

        // Calls a message (e.g. OnTriggerEnter) on every script of this object that declares it.
        internal void Message(string method, params object[] args)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour m && m.awoken && !m.destroyed && activeInHierarchy) EngineLoop.Send(m, method, args);
            }
        }

        // This object, then its children depth first; inactive objects only when asked for.
        internal IEnumerable<Component> Down(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (Component c in components.ToArray()) yield return c;
            foreach (Transform child in transform.children.ToArray())
            {
                foreach (Component c in child.gameObject.Down(includeInactive)) yield return c;
            }
        }

        // This object, then its parents.
        internal IEnumerable<Component> Up(bool includeInactive)
        {
            for (Transform t = transform; t != null; t = t.parentTransform)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.components.ToArray()) yield return c;
            }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => Down(includeInactive).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Down(false).OfType<T>().ToArray();
        public T GetComponentInParent<T>() => Up(false).OfType<T>().FirstOrDefault();
    }
}
