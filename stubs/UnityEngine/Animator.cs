// Stand-in for the Unity engine's Animator and animation types: written from what src/ calls. The
// Animator runs its controller as the views hold it: it enters the default state when enabled,
// plays the current state's clip for its length (looping or not), calls the clip's events on the
// components of its object, takes a state's transitions (a parameter's condition, or the end of a
// clip that does not loop) and runs the state machine behaviours the state names. Play and
// CrossFade jump straight to a state; a state the controller does not hold plays no clip. No
// blending, curves, layers or root motion.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int fullPathHash;
        public int shortNameHash;
        public float normalizedTime;

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == shortNameHash || hash == fullPathHash;
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    /// A controller: the state an animator enters when enabled, and its states.
    public class RuntimeAnimatorController : Object
    {
        public string defaultState;
        public AnimatorControllerState[] states = new AnimatorControllerState[0];
    }

    /// A state with its clip (seconds, loop, events), its transitions in the order they are tried
    /// and the type names of its state machine behaviours.
    public class AnimatorControllerState
    {
        public string name;
        public float length = 1f;
        public bool loop;
        public AnimationEvent[] events = new AnimationEvent[0];
        public AnimatorTransition[] transitions = new AnimatorTransition[0];
        public string[] behaviours = new string[0];
    }

    /// Calls functionName, with stringParameter if it takes one, when the clip reaches time (seconds).
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    public enum AnimatorConditionMode
    {
        If,
        IfNot,
        Greater,
        Less
    }

    /// To the state `to` when the parameter meets the condition (If on a trigger consumes it), or,
    /// without a parameter, when a clip that does not loop ends.
    public class AnimatorTransition
    {
        public string to;
        public string parameter;
        public AnimatorConditionMode mode;
        public float threshold;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        [System.NonSerialized] readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        [System.NonSerialized] readonly HashSet<int> triggers = new HashSet<int>();
        [System.NonSerialized] readonly Dictionary<AnimatorControllerState, List<StateMachineBehaviour>> behaviours = new Dictionary<AnimatorControllerState, List<StateMachineBehaviour>>();
        [System.NonSerialized] AnimatorStateInfo current;
        // The current state in the controller (null when it holds none) and the seconds it has played.
        [System.NonSerialized] AnimatorControllerState state;
        [System.NonSerialized] float time;

        static readonly List<StateMachineBehaviour> none = new List<StateMachineBehaviour>();

        // The names hashed so far, so that a state played by its hash gets its full path hash.
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        /// Signed CRC-32 of the name, as the hash constants in src/ expect.
        public static int StringToHash(string name)
        {
            int hash = Crc(name);
            names[hash] = name;
            return hash;
        }

        static int Crc(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return unchecked((int)~crc);
        }

        public void SetBool(string name, bool value)
        {
            parameters[StringToHash(name)] = value;
        }

        public bool GetBool(string name)
        {
            object v;
            return parameters.TryGetValue(StringToHash(name), out v) && (bool)v;
        }

        public void SetFloat(string name, float value)
        {
            parameters[StringToHash(name)] = value;
        }

        public float GetFloat(string name)
        {
            object v;
            return parameters.TryGetValue(StringToHash(name), out v) ? (float)v : 0f;
        }

        public void SetTrigger(int id)
        {
            parameters[id] = true;
            triggers.Add(id);
        }

        public void SetTrigger(string name)
        {
            SetTrigger(StringToHash(name));
        }

        public bool HasState(int layerIndex, int stateID)
        {
            return true;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            current.normalizedTime = state == null ? 0f : time / state.length;
            return current;
        }

        public void Play(string stateName)
        {
            Play(StringToHash(stateName));
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            Play(StringToHash(stateName));
        }

        public void Play(int stateNameHash)
        {
            if (current.shortNameHash == stateNameHash)
            {
                return;
            }
            foreach (StateMachineBehaviour b in Behaviours(state))
            {
                b.OnStateExit(this, current, 0);
            }
            string name;
            int fullPath = names.TryGetValue(stateNameHash, out name) ? Crc("Base Layer." + name) : stateNameHash;
            current = new AnimatorStateInfo { shortNameHash = stateNameHash, fullPathHash = fullPath };
            state = null;
            time = 0f;
            foreach (AnimatorControllerState s in runtimeAnimatorController == null ? new AnimatorControllerState[0] : runtimeAnimatorController.states)
            {
                if (StringToHash(s.name) == stateNameHash)
                {
                    state = s;
                }
            }
            foreach (StateMachineBehaviour b in Behaviours(state))
            {
                b.OnStateEnter(this, current, 0);
            }
        }

        public void CrossFade(string stateName, float transitionDuration)
        {
            Play(StringToHash(stateName));
        }

        /// The state machine behaviours of a state, made for this animator when it first enters it.
        List<StateMachineBehaviour> Behaviours(AnimatorControllerState s)
        {
            List<StateMachineBehaviour> list;
            if (s == null)
            {
                return none;
            }
            if (!behaviours.TryGetValue(s, out list))
            {
                list = new List<StateMachineBehaviour>();
                foreach (string type in s.behaviours)
                {
                    list.Add((StateMachineBehaviour)System.Activator.CreateInstance(PrefabReader.FindType(type), true));
                }
                behaviours[s] = list;
            }
            return list;
        }

        void OnEnable()
        {
            current = new AnimatorStateInfo();
            state = null;
            if (runtimeAnimatorController != null && !string.IsNullOrEmpty(runtimeAnimatorController.defaultState))
            {
                Play(runtimeAnimatorController.defaultState);
            }
        }

        void Update()
        {
            AnimatorControllerState playing = state;
            if (playing != null)
            {
                float before = time;
                time += Time.deltaTime * speed;
                foreach (AnimationEvent e in playing.events)
                {
                    if (Reached(playing, e.time, before, time))
                    {
                        SendMessage(e.functionName, e.stringParameter);
                    }
                }
            }
            foreach (StateMachineBehaviour b in Behaviours(playing).ToArray())
            {
                b.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0);
            }
            if (playing == null || playing != state)
            {
                return;
            }
            foreach (AnimatorTransition t in playing.transitions)
            {
                if (string.IsNullOrEmpty(t.parameter) ? !playing.loop && time >= playing.length : Holds(t))
                {
                    if (!string.IsNullOrEmpty(t.parameter) && triggers.Remove(StringToHash(t.parameter)))
                    {
                        parameters.Remove(StringToHash(t.parameter));
                    }
                    Play(t.to);
                    return;
                }
            }
        }

        /// Whether the clip played over an event's time between the two times: once for a clip that
        /// does not loop, on every round for one that loops.
        static bool Reached(AnimatorControllerState s, float at, float before, float after)
        {
            if (!s.loop)
            {
                return at >= before && at < after;
            }
            for (float round = (float)System.Math.Floor(before / s.length) * s.length; round < after; round += s.length)
            {
                if (round + at >= before && round + at < after)
                {
                    return true;
                }
            }
            return false;
        }

        bool Holds(AnimatorTransition t)
        {
            object v;
            parameters.TryGetValue(StringToHash(t.parameter), out v);
            switch (t.mode)
            {
                case AnimatorConditionMode.If:
                    return v is bool && (bool)v;
                case AnimatorConditionMode.IfNot:
                    return !(v is bool && (bool)v);
                case AnimatorConditionMode.Greater:
                    return (v is float ? (float)v : 0f) > t.threshold;
                default:
                    return (v is float ? (float)v : 0f) < t.threshold;
            }
        }
    }

    public sealed class AnimationClip : Object
    {
    }

    public sealed class Animation : Behaviour
    {
        public AnimationClip clip;

        public bool Play(string animation)
        {
            return true;
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// Linear between its keys, clamped at the ends.
    [System.Serializable]
    public class AnimationCurve
    {
        public List<Keyframe> keys = new List<Keyframe>();

        public int length
        {
            get { return keys.Count; }
        }

        public Keyframe this[int index]
        {
            get { return keys[index]; }
        }

        public int AddKey(float time, float value)
        {
            return AddKey(new Keyframe(time, value));
        }

        public int AddKey(Keyframe key)
        {
            keys.Add(key);
            keys.Sort((a, b) => a.time.CompareTo(b.time));
            return keys.FindIndex(k => k.time == key.time);
        }

        public float Evaluate(float time)
        {
            if (keys.Count == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Count; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            }
            return keys[keys.Count - 1].value;
        }
    }
}
