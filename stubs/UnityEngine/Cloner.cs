// Part of the Unity engine stand-in: Object.Instantiate. Deep-clones a hierarchy, copies the
// serialized fields and re-points references inside it to the clones; the clone then wakes in
// the scene as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation, bool wake = true)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            World.Suspend();
            GameObject clone = null;
            try
            {
                clone = CloneObject(source, null, map);
                clone.name = source.name + "(Clone)";
                foreach (var pair in map)
                {
                    if (pair.Key is Component)
                    {
                        CopyFields(pair.Key, pair.Value, map);
                    }
                }
                if (parent != null)
                {
                    clone.transform.SetParent(parent, worldPositionStays && !position.HasValue);
                }
                if (position.HasValue)
                {
                    clone.transform.position = position.Value;
                    clone.transform.rotation = rotation.Value;
                }
            }
            finally
            {
                World.Resume(false);
            }
            if (wake || !World.Suspended)
            {
                World.WakeTree(clone);
            }
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneObject(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name);
            map[source] = go;
            go.activeSelfFlag = source.activeSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            if (source.transform is RectTransform)
            {
                go.AddComponent<RectTransform>();
            }
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            foreach (Component c in source.components)
            {
                if (c.destroyed)
                {
                    continue;
                }
                if (c is Transform)
                {
                    map[c] = go.transform;
                    continue;
                }
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneObject(child.gameObject, go.transform, map);
            }
            return go;
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Serialization.Fields(from.GetType()))
            {
                if (from is Transform && (f.Name == "parentTransform" || f.Name == "children"))
                {
                    continue;
                }
                f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map, 0));
            }
        }

        static object Copy(object value, Type declared, Dictionary<object, object> map, int depth)
        {
            if (value == null || depth > 16)
            {
                return value;
            }
            Object o = value as Object;
            if (o != null)
            {
                object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is Delegate)
            {
                return value;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array a = (Array)array.Clone();
                for (int i = 0; i < a.Length; i++)
                {
                    a.SetValue(Copy(array.GetValue(i), type.GetElementType(), map, depth + 1), i);
                }
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(Copy(item, type.GetGenericArguments()[0], map, depth + 1));
                }
                return list;
            }
            if (type.IsValueType)
            {
                if (type.Assembly == typeof(Object).Assembly)
                {
                    return value;
                }
                object boxed = value;
                CopyFields(value, boxed, map);
                return boxed;
            }
            // A value of a type that isn't serializable is shared with the clone as it is. Unity's
            // Instantiate copies only serialized data, so there such a field keeps the value the
            // clone's own initializer gives it.
            if (!Serialization.Serializable(type) || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return value;
            }
            object copy = Activator.CreateInstance(type, true);
            CopyFields(value, copy, map);
            return copy;
        }
    }
}
