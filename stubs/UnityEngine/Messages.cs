// Part of the Unity engine stand-in: calls message methods (Awake, Update, SendMessage targets)
// by name through reflection, private ones included. An exception in one callback is logged and
// the caller goes on, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
        // The parameterless one of those, for the messages sent to every component each frame.
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo[] Methods(Type type, string name)
        {
            MethodInfo[] found;
            if (!cache.TryGetValue((type, name), out found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(Flags))
                    {
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
                            && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                        {
                            list.Add(m);
                        }
                    }
                }
                found = list.ToArray();
                cache[(type, name)] = found;
            }
            return found;
        }

        internal static bool Has(Component c, string name)
        {
            return Methods(c.GetType(), name).Length > 0;
        }

        static MethodInfo Pick(MethodInfo[] methods, object arg)
        {
            MethodInfo best = null;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && arg != null && ps[0].ParameterType.IsInstanceOfType(arg))
                {
                    return m;
                }
                if (ps.Length == 0 && (arg == null || best == null))
                {
                    best = m;
                }
                else if (ps.Length == 1 && arg == null && best == null)
                {
                    best = m;
                }
            }
            return best;
        }

        /// Calls the method and returns its result; logs what it throws.
        internal static object Call(Component c, string name, object arg, bool withArg)
        {
            MethodInfo m = Pick(Methods(c.GetType(), name), withArg ? arg : null);
            if (m == null)
            {
                return null;
            }
            return Invoke(c, m, arg);
        }

        internal static object Invoke(object target, MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { Convert(arg, ps[0].ParameterType) };
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        static object Convert(object arg, Type type)
        {
            if (arg == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            return arg;
        }

        /// A Unity message such as Awake or Update, if the component has one.
        internal static object Message(Component c, string name)
        {
            MethodInfo m;
            if (!messages.TryGetValue((c.GetType(), name), out m))
            {
                m = Methods(c.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
                messages[(c.GetType(), name)] = m;
            }
            return m == null ? null : Invoke(c, m, null);
        }

        internal static void Message(Component c, string name, object arg)
        {
            MethodInfo[] ms = Methods(c.GetType(), name);
            MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == 1) ?? ms.FirstOrDefault();
            if (m != null)
            {
                Invoke(c, m, arg);
            }
        }

        /// SendMessage: every component of the object that has the method.
        internal static bool Send(GameObject go, string name, object arg)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed)
                {
                    continue;
                }
                MethodInfo m = Pick(Methods(c.GetType(), name), arg);
                if (m != null)
                {
                    received = true;
                    Invoke(c, m, arg);
                }
            }
            return received;
        }
    }
}
