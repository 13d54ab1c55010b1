// Stand-in for the Unity engine's Animator: written from what src/ calls. It keeps its
// parameters and current state; it plays nothing.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [System.NonSerialized] readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

        /// Signed CRC-32 of the name, as the hash constants in src/ expect.
        public static int StringToHash(string name)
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
    }

    public class Camera : Behaviour
    {
    }
}
