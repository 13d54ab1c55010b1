// Stand-in for the Unity engine's UnityEvent and UnityAction: written from what src/ calls. An
// event holds the calls written into a scene or view (target object, method name, argument) and
// the listeners added at run time.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    internal sealed class PersistentCall
    {
        /// <summary>
        /// A call stores a game object and a method name, not the exact target object and method
        /// that Unity stores.
        /// </summary>
        public GameObject target;
        public string method;
        public object argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> persistentCalls = new List<PersistentCall>();

        internal void AddPersistent(GameObject target, string method, object argument)
        {
            persistentCalls.Add(new PersistentCall { target = target, method = method, argument = argument });
        }

        protected void InvokePersistent(object dynamicArgument)
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                if (Object.IsNull(call.target))
                {
                    continue;
                }
                object arg = call.argument ?? dynamicArgument;
                if (call.method == "SetActive")
                {
                    call.target.SetActive((bool)arg);
                }
                else if (!Messages.Send(call.target, call.method, arg))
                {
                    Debug.LogError("No method " + call.method + " on " + call.target.name);
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            // This removes only the first matching listener, where Unity removes every one with
            // the same target and method.
            listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}
