// Stand-in for UnityEngine.Resources: each asset is a JSON file Resources/<path>.json beside the program, loaded into a
// new ScriptableObject with Unity's serialization rules (public and [SerializeField] fields; a Unity object field names
// its target: an asset path, a prefab of the host's registry, or art that becomes a blank placeholder).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class Resources
    {
        // The prefabs that asset fields of type GameObject name; the host fills it.
        public static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        static readonly string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), Object> placeholders = new Dictionary<(Type, string), Object>();
        static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            Converters = { new ObjectReferenceConverter() },
        });

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!assets.TryGetValue(path, out var asset))
            {
                string file = Path.Combine(root, path + ".json");
                if (!File.Exists(file)) return null;
                var json = JObject.Parse(File.ReadAllText(file));
                asset = assets[path] = New(json, systemTypeInstance, Path.GetFileName(path));
                Populate(json, asset);
            }
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(root, path);
            if (!Directory.Exists(folder)) return new T[0];
            return Directory.GetFiles(folder, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Path.GetRelativePath(root, f)[..^5].Replace('\\', '/'))
                .Select(Load<T>).Where(a => a != null).ToArray();
        }

        // A new ScriptableObject of the JSON's "$type" (a class name), else of the asked type.
        static ScriptableObject New(JObject json, Type type, string name)
        {
            string typeName = (string)json["$type"];
            if (typeName != null)
                type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null)
                    ?? throw new InvalidOperationException($"asset {name}: no class {typeName}");
            if (type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type))
                throw new InvalidOperationException($"asset {name}: give its class as \"$type\"");
            var asset = ScriptableObject.CreateInstance(type);
            asset.name = (string)json["name"] ?? name;
            return asset;
        }

        static void Populate(JObject json, Object asset)
        {
            using (var reader = json.CreateReader()) serializer.Populate(reader, asset);
            FillNulls(asset, 0);
        }

        // The fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized].
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        // A plain [Serializable] class of the game, which Unity serializes inline.
        static bool IsPlainSerializable(Type t) => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly
            && !typeof(Object).IsAssignableFrom(t);

        static object Create(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) is ConstructorInfo c
            ? c.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);

        // Unity leaves no serialized string, array, list or plain class null after loading or AddComponent; neither do we.
        internal static void FillNulls(object o, int depth)
        {
            if (depth > 10) return;
            foreach (var f in SerializedFields(o.GetType()))
            {
                var t = f.FieldType;
                var v = f.GetValue(o);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || IsPlainSerializable(t)) v = Create(t);
                    else continue;
                    f.SetValue(o, v);
                }
                if (v is IList list) { foreach (var e in list) if (e != null && IsPlainSerializable(e.GetType())) FillNulls(e, depth + 1); }
                else if (IsPlainSerializable(t)) FillNulls(v, depth + 1);
            }
        }

        class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) => SerializedFields(objectType).ToList<MemberInfo>();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                // "[field: SerializeField] T id { get; }" is stored under "id", not its backing field's name.
                if (member.Name.StartsWith("<")) property.PropertyName = member.Name[1..member.Name.IndexOf('>')];
                property.Readable = property.Writable = true;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType) { contract.DefaultCreator = () => Create(objectType); contract.DefaultCreatorNonPublic = false; }
                return contract;
            }
        }

        // A Unity object field: a string names an asset path (ScriptableObject), a prefab (GameObject) or a placeholder
        // (Sprite and other art, one per name); a JSON object is an asset written inline.
        class ObjectReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var token = JToken.Load(reader);
                if (token is JObject json)
                {
                    var asset = New(json, objectType, objectType.Name);
                    Populate(json, asset);
                    return asset;
                }
                if (token.Type != JTokenType.String) return null;
                string name = (string)token;
                if (typeof(ScriptableObject).IsAssignableFrom(objectType)) return Load(name, objectType);
                if (objectType == typeof(GameObject)) return prefabs.TryGetValue(name, out var prefab) ? prefab : null;
                if (objectType.IsAbstract) return null;
                if (!placeholders.TryGetValue((objectType, name), out var art))
                {
                    art = placeholders[(objectType, name)] = (Object)Activator.CreateInstance(objectType, true);
                    art.name = name;
                }
                return art;
            }

            public override bool CanWrite => false;
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
        }
    }
}
