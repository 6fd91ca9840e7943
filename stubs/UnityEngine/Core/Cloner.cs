// Stand-in for Unity's Instantiate copy: a GameObject hierarchy copied field by field as Unity serializes it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        // Copies source and everything below it; the map leads from each original object to its copy.
        internal static Dictionary<object, object> CopyHierarchy(GameObject source)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            CopyObject(source, null, map, pairs);
            foreach ((Component from, Component to) in pairs) CopyFields(from, to, map);
            return map;
        }

        // New GameObjects and components (field initializers run); no messages yet.
        static void CopyObject(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            foreach (Component c in source.components)
            {
                Component componentCopy = c.GetType() == typeof(Transform) ? copy.transform : copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                map[c] = componentCopy;
                if (c is Transform t) ((Transform)componentCopy).CopyFrom(t);
                else pairs.Add((c, componentCopy));
                if (c is Behaviour b) ((Behaviour)componentCopy).isEnabled = b.isEnabled;
            }
            if (parent != null)
            {
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
            }
            foreach (Transform child in source.transform.children) CopyObject(child.gameObject, copy.transform, map, pairs);
        }

        // The engine's own parts keep all their state; scripts only what Unity serializes:
        // public or [SerializeField] fields that are not static, readonly or [NonSerialized], of a serializable type.
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField)) || !Serializable(f.FieldType))) continue;
                    f.SetValue(to, Copy(f.GetValue(from), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            // Unity skips multidimensional arrays and arrays or lists nested in another array or
            // list; this accepts any array or List whose innermost element type passes.
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            // Any struct passes here, where Unity copies a custom struct only when it is marked
            // [Serializable].
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || Plain(t);
        }

        // A [Serializable] class of the game or the engine (not a .NET collection or delegate).
        static bool Plain(Type t) => t.IsClass && t.IsDefined(typeof(SerializableAttribute), false)
            && !typeof(Delegate).IsAssignableFrom(t) && !t.Assembly.FullName.StartsWith("System");

        // Objects inside the copied hierarchy become their copies; others (assets, scene objects) stay shared.
        static object Copy(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (map.TryGetValue(value, out object done)) return done;
            switch (value)
            {
                case Object _:
                    return value;
                case Delegate d:
                    Delegate rebound = null;
                    foreach (Delegate one in d.GetInvocationList())
                    {
                        rebound = Delegate.Combine(rebound, one.Target != null && map.TryGetValue(one.Target, out object target)
                            ? Delegate.CreateDelegate(one.GetType(), target, one.Method) : one);
                    }
                    return rebound;
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    map[value] = array;
                    for (int i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    IList newList = (IList)Activator.CreateInstance(value.GetType());
                    map[value] = newList;
                    foreach (object item in list) newList.Add(Copy(item, map));
                    return newList;
                case IDictionary dictionary:
                    IDictionary newDictionary = (IDictionary)Activator.CreateInstance(value.GetType());
                    map[value] = newDictionary;
                    foreach (DictionaryEntry e in dictionary) newDictionary[Copy(e.Key, map)] = Copy(e.Value, map);
                    return newDictionary;
            }
            Type type = value.GetType();
            if (!Plain(type)) return value;
            object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            // Recording the copy before its fields are filled means that an object reached twice,
            // or through a cycle, gives the same copy. Unity instead gives each field its own copy
            // of a plain class and turns a null field of such a class into a new instance. Here a
            // shared object stays shared among the copies, and null stays null.
            map[value] = copy;
            CopyFields(value, copy, map);
            return copy;
        }
    }
}
