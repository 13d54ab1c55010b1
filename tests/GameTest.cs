using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts from an empty world, fresh Global statics and its own data folder, with the
    /// player's scene table registered. A test fails on an error or exception that the stand-in logged,
    /// unless it clears Host.Errors after expecting one.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataDir;
        protected readonly List<string> Lines = new List<string>();

        protected GameTest()
        {
            // Settings and data are read and written with the machine's culture: keep it fixed.
            System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
            Host.Reset();
            Host.Output = Lines.Add;
            foreach (FieldInfo f in typeof(Global).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!f.IsLiteral && !f.FieldType.IsValueType && f.FieldType != typeof(string))
                {
                    f.SetValue(null, null);
                }
            }
            typeof(Global).GetField("isInitialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            typeof(DefaultStringManager).GetField("mInstance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            // Statics that a run's OnDisable or listeners would leave behind.
            PopupManager.isEscapeLock = false;
            GameManager.instance = null;
            GameManager.isLoadingComplete = false;
            GameManager.currentCamera = null;
            RainEffectBehaviour.effects.Clear();
            ((System.Collections.IDictionary)typeof(EventDispatcher).GetField("mListeners", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
            SceneTable.Register();
        }

        protected static GameObject Find(string path)
        {
            GameObject go = Host.Find(path);
            Assert.True(go != null, "no active object at " + path);
            return go;
        }

        protected static void Click(string path)
        {
            Host.Click(Find(path));
            Host.Frame();
        }

        protected string ConfigPath
        {
            get { return Path.Combine(DataDir, "config.dat"); }
        }

        public void Dispose()
        {
            Host.Output = Console.WriteLine;
            try
            {
                Directory.Delete(DataDir, true);
            }
            catch (IOException)
            {
            }
            Assert.Empty(Host.Errors);
        }
    }
}
