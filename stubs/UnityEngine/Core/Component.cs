// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour: lookup, enabled state, life cycle, coroutines and Invoke.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Child and parent lookups walk the hierarchy through GameObject's Down and Up. Enabling a
    /// behaviour calls Sync, which sends Awake once the object is active and OnEnable or OnDisable
    /// when "enabled and active" changes, and stops coroutines on deactivation.
    /// </summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public bool CompareTag(string tag) => gameObject.tag == tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.Down(includeInactive).OfType<T>().FirstOrDefault();
        /// <summary>
        /// This Type lookup has no includeInactive overload and always skips inactive objects,
        /// while Unity's has one.
        /// </summary>
        public Component GetComponentInChildren(Type t) => gameObject.Down(false).FirstOrDefault(t.IsInstanceOfType);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.Down(includeInactive).OfType<T>().ToArray();
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => gameObject.Up(includeInactive).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInParent<T>() => gameObject.Up(false).OfType<T>().ToArray();
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                (this as MonoBehaviour)?.Sync();
            }
        }

        public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        // Awake once the object is active, then OnEnable / OnDisable whenever "enabled and active" changes.
        internal void Sync()
        {
            if (destroyed || gameObject.asset || EngineLoop.loading > 0) return;
            if (!awoken && gameObject.activeInHierarchy)
            {
                awoken = true;
                EngineLoop.Send(this, "Awake");
            }
            bool active = gameObject.activeInHierarchy;
            if (!active) Coroutines.StopAll(this);
            bool want = awoken && active && isEnabled && !destroyed;
            if (want == live) return;
            live = want;
            EngineLoop.Send(this, want ? "OnEnable" : "OnDisable");
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines() => Coroutines.StopAll(this);

        public void Invoke(string methodName, float time) => Coroutines.Invoke(this, methodName, time);
    }
}
