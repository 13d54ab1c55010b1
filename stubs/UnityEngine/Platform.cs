// Stand-in for the Unity engine's Time, Debug, Application, Screen, SystemInfo, QualitySettings
// and PlayerPrefs: written from what src/ calls. The machine reports a full-spec 1920x1080 device
// with English as its language; PlayerPrefs and the persistent data path live in the folder that
// the environment variable GAME_DATA_DIR names (default: a folder beside the program).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Host.Print(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            Host.Print("[warning] " + message);
        }

        public static void LogError(object message)
        {
            Host.Errors.Add(message == null ? "Null" : message.ToString());
            Host.Print("[error] " + message);
        }

        public static void LogException(Exception exception)
        {
            Host.Errors.Add(exception.ToString());
            Host.Print("[exception] " + exception);
        }
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Spanish = 34,
        ChineseSimplified = 40,
        ChineseTraditional = 41
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static SystemLanguage systemLanguage = SystemLanguage.English;

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(AppContext.BaseDirectory, "GameData");
                }
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string identifier = "com.example.game";

        /// Opens nothing: the address is printed.
        public static void OpenURL(string url)
        {
            Host.Print("[open] " + url);
        }

        public static void Quit()
        {
            if (Host.HasQuit)
            {
                return;
            }
            // Only the OnApplicationQuit message and the flag happen here. The process keeps
            // running, unlike Unity, where Quit ends a built player, and every call after the
            // first returns at once.
            World.ApplicationMessage("OnApplicationQuit", null);
            Host.HasQuit = true;
            Host.Print("[quit]");
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen = true;
        public static int sleepTimeout = SleepTimeout.SystemSetting;

        public static void SetResolution(int w, int h, bool full)
        {
            // The new size takes effect at once here, while Unity applies a resolution change only
            // after the current frame ends.
            width = w;
            height = h;
            fullScreen = full;
        }

        internal static void Reset()
        {
            width = 1920;
            height = 1080;
            fullScreen = true;
        }
    }

    public static class SystemInfo
    {
        public static int systemMemorySize
        {
            get { return 8192; }
        }

        public static int processorFrequency
        {
            get { return 3000; }
        }

        public static bool supportsImageEffects
        {
            get { return true; }
        }
    }

    public enum AnisotropicFiltering
    {
        Disable,
        Enable,
        ForceEnable
    }

    public enum BlendWeights
    {
        OneBone = 1,
        TwoBones = 2,
        FourBones = 4
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
        public static int masterTextureLimit;
        public static int antiAliasing;
        public static AnisotropicFiltering anisotropicFiltering;
        public static BlendWeights blendWeights = BlendWeights.FourBones;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int i = line.IndexOf('=');
                            if (i > 0)
                            {
                                values[line.Substring(0, i)] = line.Substring(i + 1);
                            }
                        }
                    }
                }
                return values;
            }
        }

        internal static void Reset()
        {
            values = null;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string v;
            return Values.TryGetValue(key, out v) && int.TryParse(v, out int i) ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString();
            // Each set writes the whole file here, while Unity keeps changes in memory until Save
            // is called or the application quits.
            Save();
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// Min and max are dropped here, unlike Unity's RangeAttribute, which keeps them in its min
        /// and max fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;

        public RequireComponent(Type type)
        {
            types = new[] { type };
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }
}
