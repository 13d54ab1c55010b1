// Stand-in for the Unity engine's Animator and animation types: written from what src/ calls. The
// Animator keeps its parameters and current state, and runs the StateMachineBehaviours attached
// to a state (by the host, Host.AddStateBehaviour, as a controller asset would) when that state is
// played; it plays no motion.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int fullPathHash;
        public int shortNameHash;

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

    public class RuntimeAnimatorController : Object
    {
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        [System.NonSerialized] readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        [System.NonSerialized] readonly Dictionary<int, List<StateMachineBehaviour>> behaviours = new Dictionary<int, List<StateMachineBehaviour>>();
        [System.NonSerialized] AnimatorStateInfo current;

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

        /// The state machine behaviours of a state, as the controller asset would attach them.
        internal void AddStateBehaviour(string stateName, StateMachineBehaviour behaviour)
        {
            int hash = StringToHash(stateName);
            if (!behaviours.ContainsKey(hash))
            {
                behaviours[hash] = new List<StateMachineBehaviour>();
            }
            behaviours[hash].Add(behaviour);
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
            List<StateMachineBehaviour> list;
            if (behaviours.TryGetValue(current.shortNameHash, out list) && current.shortNameHash != stateNameHash)
            {
                foreach (StateMachineBehaviour b in list.ToArray())
                {
                    b.OnStateExit(this, current, 0);
                }
            }
            bool changed = current.shortNameHash != stateNameHash;
            string name;
            int fullPath = names.TryGetValue(stateNameHash, out name) ? Crc("Base Layer." + name) : stateNameHash;
            current = new AnimatorStateInfo { shortNameHash = stateNameHash, fullPathHash = fullPath };
            if (changed && behaviours.TryGetValue(stateNameHash, out list))
            {
                foreach (StateMachineBehaviour b in list.ToArray())
                {
                    b.OnStateEnter(this, current, 0);
                }
            }
        }

        public void CrossFade(string stateName, float transitionDuration)
        {
            Play(StringToHash(stateName));
        }

        void Update()
        {
            List<StateMachineBehaviour> list;
            if (behaviours.TryGetValue(current.shortNameHash, out list))
            {
                foreach (StateMachineBehaviour b in list.ToArray())
                {
                    b.OnStateUpdate(this, current, 0);
                }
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
