// Stand-in for the Unity engine's Resources: reads src/Resources as copied beside the program.
// A .prefab (JSON) gives a GameObject, an .asset (JSON of the class's fields) a ScriptableObject,
// a .txt a TextAsset. Art and audio are blank placeholders named after the path and need no file.
// A missing data file or view gives null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] textExtensions = { ".txt", ".bytes", ".json", ".csv", ".xml" };

        internal static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void Reset()
        {
            cache.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            string key = type.FullName + ":" + path;
            Object found;
            if (cache.TryGetValue(key, out found) && !Object.IsNull(found))
            {
                return found;
            }
            found = Read(path, type);
            if (found != null)
            {
                cache[key] = found;
            }
            return found;
        }

        static string FilePath(string path, params string[] extensions)
        {
            string basePath = Path.Combine(Root, path);
            if (Path.HasExtension(path) && File.Exists(basePath))
            {
                return basePath;
            }
            return extensions.Select(e => basePath + e).FirstOrDefault(File.Exists);
        }

        static Object Read(string path, Type type)
        {
            string file;
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                file = FilePath(path, ".prefab");
                if (file != null)
                {
                    return PrefabReader.ReadPrefab(File.ReadAllText(file), path);
                }
                if (type == typeof(GameObject))
                {
                    return null;
                }
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                file = FilePath(path, ".asset");
                return file == null ? null : PrefabReader.ReadAsset(File.ReadAllText(file), type, path);
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                file = FilePath(path, textExtensions);
                if (file != null)
                {
                    return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
                }
                return null;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = Load(path, typeof(GameObject)) as GameObject;
                return go == null ? null : go.GetComponent(type);
            }
            if (type.IsAbstract || typeof(GameObject).IsAssignableFrom(type))
            {
                return null;
            }
            // Art and audio: a blank placeholder named after the path (a texture is a Texture2D).
            Object placeholder = (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type, true);
            placeholder.name = Path.GetFileName(path);
            return placeholder;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded here, and the operation comes back already done; Unity frees
            // assets that nothing references and finishes the operation over later frames.
            return new AsyncOperation { isDone = true };
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this(new byte[0])
        {
        }

        internal TextAsset(byte[] data)
        {
            this.data = data;
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); }
        }

        public byte[] bytes
        {
            get { return data; }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // The instance is built by reflection, and no Awake or OnEnable message is sent to it
            // here; Unity's CreateInstance calls both on the new object.
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }
}
