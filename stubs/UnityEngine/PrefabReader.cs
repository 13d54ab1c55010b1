// Part of the Unity engine stand-in: builds prefabs and data assets from their JSON files.
// Prefab: { "name", "active", "tag", "layer", "components": [ { "type", "fields": {...} } ],
// "children": [...] }. A field of a GameObject or Component type names the path of an object
// inside the same prefab ("" = the root), or "@path" for another prefab under Resources; a
// field of an art or data type names its Resources path (or holds its fields, as an animator's
// controller does); an event field lists
// { "target": path, "method": name, "arg": value } calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class PrefabReader
    {
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        internal static Type FindType(string name)
        {
            Type found;
            if (typeCache.TryGetValue(name, out found))
            {
                return found;
            }
            Type[] all = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && !a.FullName.StartsWith("System") && !a.FullName.StartsWith("Microsoft"))
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .ToArray();
            found = all.FirstOrDefault(t => t.FullName == name)
                ?? all.Where(t => t.Name == name && typeof(Object).IsAssignableFrom(t))
                    .OrderBy(t => t.Assembly == typeof(Object).Assembly ? 1 : 0).FirstOrDefault()
                ?? all.FirstOrDefault(t => t.Name == name);
            if (found == null)
            {
                throw new InvalidOperationException("Unknown type in resource: " + name);
            }
            typeCache[name] = found;
            return found;
        }

        internal static GameObject ReadPrefab(string json, string path)
        {
            using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                var fieldJobs = new List<KeyValuePair<object, JsonElement>>();
                GameObject root = BuildObject(doc.RootElement, null, fieldJobs);
                foreach (var job in fieldJobs)
                {
                    ApplyFields(job.Key, job.Value, root);
                }
                return root;
            }
        }

        internal static GameObject BuildObject(JsonElement e, Transform parent, List<KeyValuePair<object, JsonElement>> fieldJobs)
        {
            JsonElement v;
            var go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : "GameObject", null);
            if (e.TryGetProperty("active", out v))
            {
                go.activeSelfFlag = v.GetBoolean();
            }
            if (e.TryGetProperty("tag", out v))
            {
                go.tag = v.GetString();
            }
            if (e.TryGetProperty("layer", out v))
            {
                go.layer = v.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(v.GetString()) : v.GetInt32();
            }
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            if (e.TryGetProperty("components", out v))
            {
                foreach (JsonElement ce in v.EnumerateArray())
                {
                    Type type = FindType(ce.GetProperty("type").GetString());
                    Component c = go.AddComponent(type);
                    JsonElement fields;
                    if (ce.TryGetProperty("fields", out fields))
                    {
                        fieldJobs.Add(new KeyValuePair<object, JsonElement>(c, fields));
                    }
                }
            }
            if (e.TryGetProperty("children", out v))
            {
                foreach (JsonElement child in v.EnumerateArray())
                {
                    BuildObject(child, go.transform, fieldJobs);
                }
            }
            return go;
        }

        internal static ScriptableObject ReadAsset(string json, Type type, string path)
        {
            using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                var asset = (ScriptableObject)Activator.CreateInstance(type, true);
                asset.name = System.IO.Path.GetFileName(path);
                ApplyFields(asset, doc.RootElement, null);
                return asset;
            }
        }

        internal static void ApplyFields(object target, JsonElement fields, GameObject root)
        {
            foreach (JsonProperty p in fields.EnumerateObject())
            {
                // Any non-constant instance field can be set here, including private fields of
                // base classes without [SerializeField]. Unity's loading fills only fields it
                // serializes.
                FieldInfo f = Serialization.FindField(target.GetType(), p.Name);
                if (f != null)
                {
                    f.SetValue(target, Convert(p.Value, f.FieldType, root, f.GetValue(target)));
                    continue;
                }
                // Properties are a fallback that Unity's serialization never uses. A key that
                // matches neither a field nor a writable property stops the load.
                PropertyInfo prop = target.GetType().GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (prop == null || !prop.CanWrite)
                {
                    throw new InvalidOperationException("No field " + p.Name + " on " + target.GetType().Name);
                }
                prop.SetValue(target, Convert(p.Value, prop.PropertyType, root, prop.CanRead ? prop.GetValue(target) : null));
            }
        }

        static GameObject Resolve(string path, GameObject root)
        {
            if (path.StartsWith("@"))
            {
                return Resources.Load<GameObject>(path.Substring(1));
            }
            if (root == null)
            {
                return null;
            }
            if (path == "")
            {
                return root;
            }
            Transform t = root.transform.Find(path);
            if (t == null)
            {
                throw new InvalidOperationException("No object at " + path + " in " + root.name);
            }
            return t.gameObject;
        }

        internal static object Convert(JsonElement e, Type type, GameObject root, object current)
        {
            if (e.ValueKind == JsonValueKind.Null)
            {
                return null;
            }
            if (type == typeof(string))
            {
                return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            }
            if (type == typeof(bool))
            {
                return e.GetBoolean();
            }
            if (type.IsEnum)
            {
                return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString()) : Enum.ToObject(type, e.GetInt64());
            }
            if (type.IsPrimitive)
            {
                return System.Convert.ChangeType(e.GetDouble(), type, CultureInfo.InvariantCulture);
            }
            if (type == typeof(object))
            {
                switch (e.ValueKind)
                {
                    case JsonValueKind.String: return e.GetString();
                    case JsonValueKind.True: return true;
                    case JsonValueKind.False: return false;
                    default: return e.TryGetInt32(out int i) ? (object)i : (float)e.GetDouble();
                }
            }
            if (typeof(GameObject) == type)
            {
                return Resolve(e.GetString(), root);
            }
            if (typeof(Component).IsAssignableFrom(type) || (type.IsInterface && e.ValueKind == JsonValueKind.String))
            {
                GameObject go = Resolve(e.GetString(), root);
                return go == null ? null : go.GetComponent(type);
            }
            if (typeof(Object).IsAssignableFrom(type) && e.ValueKind == JsonValueKind.String)
            {
                return Resources.Load(e.GetString(), type);
            }
            if (typeof(Events.UnityEventBase).IsAssignableFrom(type))
            {
                var ev = (Events.UnityEventBase)(current ?? Activator.CreateInstance(type, true));
                foreach (JsonElement call in e.EnumerateArray())
                {
                    GameObject target = Resolve(call.GetProperty("target").GetString(), root);
                    JsonElement arg;
                    object argument = call.TryGetProperty("arg", out arg) ? Convert(arg, typeof(object), root, null) : null;
                    ev.AddPersistent(target, call.GetProperty("method").GetString(), argument);
                }
                return ev;
            }
            if (type.IsArray)
            {
                Type et = type.GetElementType();
                JsonElement[] items = e.EnumerateArray().ToArray();
                Array a = Array.CreateInstance(et, items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    a.SetValue(Convert(items[i], et, root, null), i);
                }
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in e.EnumerateArray())
                {
                    list.Add(Convert(item, et, root, null));
                }
                return list;
            }
            // A struct or a serializable class: fields by name, or in order from an array.
            object value = type.IsValueType ? (current ?? Activator.CreateInstance(type)) : Activator.CreateInstance(type, true);
            if (e.ValueKind == JsonValueKind.Array)
            {
                FieldInfo[] fs = Serialization.Fields(type).ToArray();
                int i = 0;
                foreach (JsonElement item in e.EnumerateArray())
                {
                    fs[i].SetValue(value, Convert(item, fs[i].FieldType, root, null));
                    i++;
                }
            }
            else
            {
                ApplyFields(value, e, root);
            }
            return value;
        }
    }

    internal static class Serialization
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool IsEngine(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        /// The fields that Unity would serialize: public or [SerializeField], not [NonSerialized];
        /// every field but [NonSerialized] ones for the stand-in's own types.
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral || f.Name.Contains("k__BackingField") && !IsEngine(t))
                    {
                        continue;
                    }
                    if (IsEngine(t) || ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && Serializable(f.FieldType)))
                    {
                        yield return f;
                    }
                }
            }
        }

        internal static bool Serializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || IsEngine(type))
            {
                return true;
            }
            // Nested arrays and lists, and arrays of more than one dimension, pass this check.
            // Unity serializes none of them.
            if (type.IsArray)
            {
                return Serializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(type.GetGenericArguments()[0]);
            }
            return type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && !type.IsGenericType && !type.IsInterface && !type.IsAbstract;
        }

        internal static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Flags);
                if (f != null && !f.IsLiteral)
                {
                    return f;
                }
            }
            return null;
        }
    }
}
