// Stand-in for UnityEngine's object model base: Object (identity, destroyed-is-null, Instantiate, Destroy, Find) and ScriptableObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        string objectName = "";
        internal bool destroyed;

        // A component's name is its GameObject's name.
        public string name
        {
            // The name of a destroyed object can still be read and set here, whereas Unity throws
            // a MissingReferenceException.
            get => (this is Component c ? c.gameObject : this).objectName;
            set => (this is Component c ? c.gameObject : this).objectName = value;
        }

        public int GetInstanceID() => id;
        public override int GetHashCode() => id;
        public override bool Equals(object other) => other is Object o && this == o;
        public override string ToString() => $"{name} ({GetType().FullName})";

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj) EngineLoop.destroyQueue.Add((obj, EngineLoop.now + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Transform t = (target as GameObject)?.transform ?? (target as Component)?.transform;
            if (t == null) return;
            while (t.parentTransform != null) t = t.parentTransform;
            t.gameObject.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Clone(original, null, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Clone(original, parent, (position, rotation));

        static T Clone<T>(T original, Transform parent, (Vector3 position, Quaternion rotation)? place) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Any other Object, such as a ScriptableObject, is refused here, whereas Unity can
            // instantiate it.
            if (source == null) throw new ArgumentException("Instantiate: the object to copy is null or not a GameObject or Component");
            Dictionary<object, object> copies = Cloner.CopyHierarchy(source);
            GameObject copy = (GameObject)copies[source];
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            if (place != null)
            {
                copy.transform.position = place.Value.position;
                copy.transform.rotation = place.Value.rotation;
            }
            copy.Refresh();
            return (T)copies[original];
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectOfType<T>(false);
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            T[] found = FindObjectsOfType<T>(includeInactive);
            return found.Length > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        // Scene components in creation order; without includeInactive only enabled ones on active objects.
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject g in EngineLoop.objects)
            {
                if (g.destroyed || !includeInactive && !g.activeInHierarchy) continue;
                foreach (Component c in g.components)
                {
                    if (c is T t && (includeInactive || !(c is Behaviour b) || b.enabled)) found.Add(t);
                }
            }
            return found.ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        /// <summary>
        /// The instance gets no Awake or OnEnable here, whereas Unity sends both when it creates a
        /// ScriptableObject.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }
}
