// Part of the Unity engine stand-in: the host-facing calls that Unity itself does not have. The
// player (the start) and the tests drive the game through this class alone: register scenes,
// load one, run frames, click, drag, set a control, press a key, hold an axis, read the screen,
// and reset the world between runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        /// Errors and exceptions logged through Debug since the last Reset.
        public static readonly List<string> Errors = new List<string>();

        /// Where console lines go (Debug.Log, scene loads, sounds, quitting).
        public static Action<string> Output = Console.WriteLine;

        /// Set once Application.Quit has run.
        public static bool HasQuit { get; internal set; }

        public static void Print(string line)
        {
            Output?.Invoke(line);
        }

        /// Empties every scene, the resource cache, input and time.
        public static void Reset()
        {
            World.Reset();
            Physics.Reset();
            SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.targetFrameRate = -1;
            GUI.clicked.Clear();
            GUI.labels.Clear();
            Errors.Clear();
            HasQuit = false;
        }

        public static void RegisterScene(string name, Action build)
        {
            SceneManager.registered[name] = build;
        }

        /// Loads a scene at once, as the first scene of a run.
        public static void LoadScene(string name)
        {
            SceneManager.LoadScene(name);
            SceneManager.ProcessLoads();
        }

        /// Builds level content: the objects made inside wake together at the end, as a scene's.
        public static void Build(Action build)
        {
            World.Suspend();
            try
            {
                build();
            }
            finally
            {
                World.Resume();
            }
        }

        /// Places a copy of a view into the scene being built, as a prefab instance saved in a scene:
        /// it wakes with the scene's other objects, not at once as Object.Instantiate's copy does.
        public static GameObject Place(GameObject original, Transform parent)
        {
            GameObject placed = (GameObject)Cloner.Instantiate(original, parent, false, null, null, false);
            placed.name = original.name;
            return placed;
        }

        public static void Frame()
        {
            World.Frame();
        }

        /// Runs frames for that much unscaled game time.
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / World.FrameTime));
            for (int i = 0; i < frames && !HasQuit; i++)
            {
                World.Frame();
            }
        }

        public static IEnumerable<string> ActiveScenes()
        {
            return World.scenes.Select(s => s.name);
        }

        /// The active object at a path ("/Root/Child"), as GameObject.Find finds it.
        public static GameObject Find(string path)
        {
            return GameObject.Find(path.StartsWith("/") ? path : "/" + path);
        }

        static PointerEventData Pointer(GameObject go)
        {
            return new PointerEventData { pointerEnter = go, position = new Vector2(Screen.width / 2f, Screen.height / 2f) };
        }

        /// A finger's tap on the object: down, up and click.
        public static void Click(GameObject go)
        {
            PointerEventData data = Pointer(go);
            if (EventSystem.current != null && EventSystem.current.enabled)
            {
                EventSystem.current.currentSelectedGameObject = go;
            }
            EventSystems.Pointer.Execute<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown(d));
            EventSystems.Pointer.Execute<IPointerUpHandler>(go, data, (h, d) => h.OnPointerUp(d));
            EventSystems.Pointer.Execute<IPointerClickHandler>(go, data, (h, d) => h.OnPointerClick(d));
            EventSystems.Pointer.Execute<IPointerExitHandler>(go, data, (h, d) => h.OnPointerExit(d));
        }

        /// A finger's drag on the object by (dx, dy) pixels, in a few steps, from the screen centre or
        /// from the screen point given.
        public static void Drag(GameObject go, float dx, float dy, Vector2? from = null)
        {
            PointerEventData data = Pointer(go);
            data.position = from ?? data.position;
            data.pointerDrag = go;
            EventSystems.Pointer.Execute<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown(d));
            EventSystems.Pointer.Execute<IBeginDragHandler>(go, data, (h, d) => h.OnBeginDrag(d));
            const int steps = 4;
            for (int i = 0; i < steps; i++)
            {
                data.delta = new Vector2(dx / steps, dy / steps);
                data.position += data.delta;
                EventSystems.Pointer.Execute<IDragHandler>(go, data, (h, d) => h.OnDrag(d));
                World.Frame();
            }
            EventSystems.Pointer.Execute<IEndDragHandler>(go, data, (h, d) => h.OnEndDrag(d));
            EventSystems.Pointer.Execute<IPointerUpHandler>(go, data, (h, d) => h.OnPointerUp(d));
        }

        /// A finger's drag of the object released over target: the target gets the pointer's enter
        /// and the drop (before the dragged object's end of drag, as in Unity), then its exit.
        public static void Drop(GameObject go, GameObject target)
        {
            PointerEventData data = Pointer(go);
            data.pointerDrag = go;
            EventSystems.Pointer.Execute<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown(d));
            EventSystems.Pointer.Execute<IBeginDragHandler>(go, data, (h, d) => h.OnBeginDrag(d));
            World.Frame();
            data.pointerEnter = target;
            EventSystems.Pointer.Execute<IDragHandler>(go, data, (h, d) => h.OnDrag(d));
            EventSystems.Pointer.Execute<IPointerEnterHandler>(target, data, (h, d) => h.OnPointerEnter(d));
            World.Frame();
            EventSystems.Pointer.Execute<IDropHandler>(target, data, (h, d) => h.OnDrop(d));
            EventSystems.Pointer.Execute<IEndDragHandler>(go, data, (h, d) => h.OnEndDrag(d));
            EventSystems.Pointer.Execute<IPointerUpHandler>(go, data, (h, d) => h.OnPointerUp(d));
            EventSystems.Pointer.Execute<IPointerExitHandler>(target, data, (h, d) => h.OnPointerExit(d));
        }

        /// Sets a control as a finger would: a Slider takes the value.
        public static void Set(GameObject go, string value)
        {
            Slider slider = go.GetComponent<Slider>();
            if (slider == null || !slider.IsInteractable() || EventSystem.current == null || !EventSystem.current.enabled)
            {
                Print("[host] nothing to set at " + go.transform.Path);
                return;
            }
            slider.value = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// Clicks the immediate-mode GUI button with that text: GUI.Button answers true once.
        public static void ClickGUI(string text)
        {
            GUI.clicked.Add(text);
        }

        /// The last text of each immediate-mode GUI label.
        public static IEnumerable<string> GUILabels()
        {
            return GUI.labels.Values;
        }

        /// Presses the key for one frame and releases it in the next.
        public static void PressKey(KeyCode key)
        {
            Input.held.Add(key);
            Input.down.Add(key);
            World.Frame();
            Input.down.Remove(key);
            Input.held.Remove(key);
            Input.up.Add(key);
            World.Frame();
            Input.up.Remove(key);
        }

        public static void SetAxis(string name, float value)
        {
            Input.axes[name] = value;
        }

        public static void SetTouches(params Touch[] touches)
        {
            Input.touches = touches;
        }

        public static void SetAcceleration(Vector3 value)
        {
            Input.acceleration = value;
        }

        /// What the screen shows: the scenes, every active enabled Text and every active control.
        public static string Show()
        {
            var sb = new StringBuilder();
            sb.AppendLine("scenes: " + string.Join(", ", ActiveScenes()));
            foreach (GameObject go in World.AllLiveObjects().Where(g => g.activeInHierarchy))
            {
                foreach (Component c in go.components)
                {
                    Behaviour b = c as Behaviour;
                    if (c.destroyed || (b != null && !b.enabled))
                    {
                        continue;
                    }
                    string line = Describe(c);
                    if (line != null)
                    {
                        sb.AppendLine("  " + go.transform.Path + " " + line);
                    }
                }
            }
            return sb.ToString().TrimEnd();
        }

        static string Describe(Component c)
        {
            if (c is Text)
            {
                return "text \"" + (((Text)c).text ?? "").Replace("\n", "\\n") + "\"";
            }
            if (c is Toggle)
            {
                return "toggle " + (((Toggle)c).isOn ? "on" : "off") + (((Toggle)c).interactable ? "" : " (not interactable)");
            }
            if (c is Slider)
            {
                return "slider " + ((Slider)c).value.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);
            }
            if (c is Button)
            {
                return "button" + (((Button)c).interactable ? "" : " (not interactable)");
            }
            return null;
        }
    }
}
