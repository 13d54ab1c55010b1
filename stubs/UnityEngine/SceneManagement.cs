// Stand-in for the Unity engine's scene management: written from what src/ calls. A scene is what
// the host registered for that name (Host.RegisterScene); loads finish at the end of the frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        public string name
        {
            get { return data != null ? data.name : null; }
        }

        public bool isLoaded
        {
            get { return data != null && data.loaded; }
        }

        public GameObject[] GetRootGameObjects()
        {
            return data == null ? new GameObject[0] : data.roots.Where(g => !g.destroyed).ToArray();
        }
    }

    public static class SceneManager
    {
        sealed class PendingLoad
        {
            internal string name;
            internal LoadSceneMode mode;
            internal AsyncOperation operation;
        }

        static readonly List<PendingLoad> pending = new List<PendingLoad>();
        internal static readonly Dictionary<string, Action> registered = new Dictionary<string, Action>();

        internal static void Reset()
        {
            pending.Clear();
        }

        public static int sceneCount
        {
            get { return World.scenes.Count; }
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(World.scenes[index]);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Queue(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Queue(sceneName, mode);
        }

        static AsyncOperation Queue(string sceneName, LoadSceneMode mode)
        {
            // A scene counts only when its exact name was registered with the host; Unity also
            // accepts a scene's path in place of its name.
            if (sceneName == null || !registered.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var load = new PendingLoad { name = sceneName, mode = mode, operation = new AsyncOperation() };
            pending.Add(load);
            return load.operation;
        }

        internal static void ProcessLoads()
        {
            foreach (PendingLoad load in pending.ToArray())
            {
                pending.Remove(load);
                Load(load.name, load.mode);
                load.operation.isDone = true;
            }
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in World.scenes.ToArray())
                {
                    foreach (GameObject root in s.roots.ToArray())
                    {
                        World.DestroyNow(root);
                    }
                    s.loaded = false;
                    World.scenes.Remove(s);
                }
                World.activeScene = null;
            }
            var scene = new SceneData { name = sceneName };
            World.scenes.Add(scene);
            if (World.activeScene == null)
            {
                World.activeScene = scene;
            }
            Host.Print("[scene] loaded " + sceneName + (mode == LoadSceneMode.Additive ? " (additive)" : ""));
            SceneData previous = World.buildingScene;
            World.buildingScene = scene;
            World.Suspend();
            try
            {
                registered[sceneName]();
            }
            finally
            {
                World.buildingScene = previous;
                World.Resume();
            }
        }
    }
}
