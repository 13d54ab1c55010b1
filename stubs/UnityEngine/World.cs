// Part of the Unity engine stand-in: the objects alive in the loaded scenes, their messages
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), delayed destruction,
// Invoke, and the frame loop that Host drives in fixed 1/60 s steps.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        internal string name;
        internal bool loaded = true;
        internal readonly List<GameObject> roots = new List<GameObject>();
    }

    internal static class World
    {
        internal const float FrameTime = 1f / 60f;

        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static SceneData dontDestroy;
        internal static SceneData activeScene;
        internal static SceneData buildingScene;

        // Components that have had Awake, in order; Start, Update and the rest go through them.
        static readonly List<Component> live = new List<Component>();
        static readonly List<GameObject> pendingWake = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static int suspended;

        sealed class InvokeEntry
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float time;
            internal float repeat;
        }

        internal static bool Suspended
        {
            get { return suspended > 0; }
        }

        internal static void Reset()
        {
            foreach (GameObject go in AllLiveObjects().Where(g => g.transform.parentTransform == null).ToArray())
            {
                MarkDestroyed(go);
            }
            scenes.Clear();
            live.Clear();
            pendingWake.Clear();
            pendingDestroy.Clear();
            invokes.Clear();
            Coroutines.running.Clear();
            suspended = 0;
            dontDestroy = new SceneData { name = "DontDestroyOnLoad" };
            activeScene = null;
            buildingScene = null;
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform t in go.transform.SelfAndDescendants())
            {
                foreach (Component c in t.gameObject.components)
                {
                    c.destroyed = true;
                }
                t.gameObject.destroyed = true;
            }
        }

        internal static SceneData CurrentSceneForNew()
        {
            if (buildingScene != null)
            {
                return buildingScene;
            }
            if (activeScene == null)
            {
                activeScene = new SceneData { name = "Untitled" };
                scenes.Add(activeScene);
            }
            return activeScene;
        }

        internal static IEnumerable<SceneData> LoadedScenes()
        {
            foreach (SceneData s in scenes)
            {
                yield return s;
            }
            if (dontDestroy != null)
            {
                yield return dontDestroy;
            }
        }

        internal static IEnumerable<GameObject> AllLiveObjects()
        {
            foreach (SceneData s in LoadedScenes().ToArray())
            {
                foreach (GameObject root in s.roots.ToArray())
                {
                    foreach (Transform t in root.transform.SelfAndDescendants())
                    {
                        if (!t.gameObject.destroyed)
                        {
                            yield return t.gameObject;
                        }
                    }
                }
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (type == typeof(GameObject))
            {
                return AllLiveObjects().Where(g => g.activeInHierarchy).Cast<Object>();
            }
            return AllLiveObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components)
                .Where(c => !c.destroyed && type.IsInstanceOfType(c)).Cast<Object>();
        }

        // ---- building: objects made while suspended wake together when it ends ----

        internal static void Suspend()
        {
            suspended++;
        }

        /// Ends a suspension; the last one wakes what was made meanwhile, unless wake is false
        /// (the objects then stay pending, for WakeTree or an outer suspension).
        internal static void Resume(bool wake = true)
        {
            if (--suspended > 0 || !wake)
            {
                return;
            }
            GameObject[] list = pendingWake.ToArray();
            pendingWake.Clear();
            foreach (GameObject go in list)
            {
                WakeObject(go);
            }
        }

        /// Instantiate wakes its clone at once, as in Unity, even while a scene is being built.
        internal static void WakeTree(GameObject root)
        {
            int saved = suspended;
            suspended = 0;
            try
            {
                foreach (Transform t in root.transform.SelfAndDescendants().ToArray())
                {
                    pendingWake.Remove(t.gameObject);
                    WakeObject(t.gameObject);
                }
            }
            finally
            {
                suspended = saved;
            }
        }

        static void WakeObject(GameObject go)
        {
            if (go.IsLive && go.activeInHierarchy)
            {
                foreach (Component c in go.components.ToArray())
                {
                    Wake(c);
                }
            }
        }

        internal static void Defer(GameObject go)
        {
            if (!pendingWake.Contains(go))
            {
                pendingWake.Add(go);
            }
        }

        // ---- lifecycle ----

        internal static void Wake(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (Suspended)
            {
                Defer(c.gameObject);
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                live.Add(c);
                Messages.Message(c, "Awake");
            }
            Behaviour b = c as Behaviour;
            if (b != null && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy)
            {
                Enable(c);
            }
        }

        static void Enable(Component c)
        {
            if (!c.enableCalled)
            {
                c.enableCalled = true;
                Messages.Message(c, "OnEnable");
            }
        }

        static void Disable(Component c)
        {
            if (c.enableCalled)
            {
                c.enableCalled = false;
                Messages.Message(c, "OnDisable");
            }
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (Suspended)
            {
                foreach (Transform t in go.transform.SelfAndDescendants())
                {
                    Defer(t.gameObject);
                }
                if (active)
                {
                    return;
                }
            }
            foreach (Transform t in go.transform.SelfAndDescendants().ToArray())
            {
                GameObject g = t.gameObject;
                if (g.activeInHierarchy != active)
                {
                    continue;
                }
                if (!active)
                {
                    Coroutines.StopAll(g);
                }
                foreach (Component c in g.components.ToArray())
                {
                    if (active)
                    {
                        Wake(c);
                    }
                    else
                    {
                        Disable(c);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || b.destroyed || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (b.enabled)
            {
                Enable(b);
            }
            else
            {
                Disable(b);
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            // Destroying a Transform destroys its whole object here; Unity refuses to destroy a
            // Transform and logs an error instead.
            if (comp is Transform)
            {
                go = comp.gameObject;
                comp = null;
            }
            if (go != null)
            {
                // As in Unity, the whole hierarchy is disabled before anything in it is destroyed.
                Transform[] all = go.transform.SelfAndDescendants().ToArray();
                foreach (Transform t in all)
                {
                    Coroutines.StopAll(t.gameObject);
                    foreach (Component c in t.gameObject.components.ToArray())
                    {
                        if (!c.destroyed)
                        {
                            Disable(c);
                        }
                    }
                }
                foreach (Transform t in all)
                {
                    foreach (Component c in t.gameObject.components.ToArray())
                    {
                        DestroyComponent(c);
                    }
                    t.gameObject.destroyed = true;
                }
                Transform p = go.transform.parentTransform;
                if (p != null)
                {
                    p.children.Remove(go.transform);
                }
                else if (go.sceneData != null)
                {
                    go.sceneData.roots.Remove(go);
                }
            }
            else if (comp != null)
            {
                DestroyComponent(comp);
                comp.gameObject.components.Remove(comp);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c is MonoBehaviour)
            {
                Coroutines.Stop((MonoBehaviour)c, x => true);
                CancelInvoke((MonoBehaviour)c, null);
            }
            Disable(c);
            if (c.awoken)
            {
                Messages.Message(c, "OnDestroy");
            }
            c.destroyed = true;
            live.Remove(c);
        }

        internal static void MoveToDontDestroy(GameObject root)
        {
            if (root.sceneData == null || root.sceneData == dontDestroy)
            {
                return;
            }
            root.sceneData.roots.Remove(root);
            root.sceneData = dontDestroy;
            dontDestroy.roots.Add(root);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        // ---- the frame ----

        static IEnumerable<Component> Running()
        {
            return live.ToArray().Where(c => c.enableCalled && !c.destroyed);
        }

        internal static void Frame()
        {
            Time.Advance(FrameTime);

            foreach (Component c in Running())
            {
                if (!c.started && c.enableCalled)
                {
                    c.started = true;
                    object result = Messages.Message(c, "Start");
                    if (result is System.Collections.IEnumerator && c is MonoBehaviour)
                    {
                        Coroutines.Start((MonoBehaviour)c, (System.Collections.IEnumerator)result, "Start");
                    }
                }
            }
            // FixedUpdate and the physics step run exactly once in each frame, and every frame
            // lasts 1/60 s; Unity runs FixedUpdate on its own fixed timestep, which can mean zero
            // or several calls in a frame.
            Each("FixedUpdate");
            Physics.Step();
            Each("Update");
            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (Time.time + 0.00001f < i.time || !invokes.Contains(i))
                {
                    continue;
                }
                if (i.repeat >= 0f)
                {
                    // A repeat rate of zero fires once every frame here; Unity rejects
                    // InvokeRepeating with a rate that small.
                    i.time += Math.Max(i.repeat, FrameTime);
                }
                else
                {
                    invokes.Remove(i);
                }
                if (!i.owner.destroyed && i.owner.gameObject.activeInHierarchy)
                {
                    Messages.Call(i.owner, i.method, null, false);
                }
            }
            Coroutines.Resume(false);
            Each("LateUpdate");
            // OnGUI is sent once per frame here; Unity calls it once for each GUI event, which is
            // usually several times a frame.
            Each("OnGUI");
            Coroutines.Resume(true);

            foreach (var d in pendingDestroy.ToArray())
            {
                if (d.Value <= Time.time + 0.00001f)
                {
                    pendingDestroy.Remove(d);
                    DestroyNow(d.Key);
                }
            }
            SceneManagement.SceneManager.ProcessLoads();
        }

        static void Each(string message)
        {
            foreach (Component c in Running())
            {
                if (c.started && c.enableCalled && !c.destroyed)
                {
                    Messages.Message(c, message);
                }
            }
        }

        internal static void ApplicationMessage(string message, object arg)
        {
            foreach (Component c in live.ToArray())
            {
                if (!c.destroyed && c.gameObject.activeInHierarchy && Messages.Has(c, message))
                {
                    if (arg == null)
                    {
                        Messages.Message(c, message);
                    }
                    else
                    {
                        Messages.Message(c, message, arg);
                    }
                }
            }
        }
    }
}
