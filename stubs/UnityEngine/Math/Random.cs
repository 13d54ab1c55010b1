// Stand-in for the Unity engine's Random: written from what src/ calls.
using System;

namespace UnityEngine
{
    // One shared xorshift generator; setting seed restarts its sequence.
    public static class Random
    {
        private static int seedValue;
        private static uint s0, s1, s2, s3;

        static Random()
        {
            seed = Environment.TickCount;
        }

        public static int seed
        {
            get => seedValue;
            set
            {
                seedValue = value;
                // Spread the seed over the four words of state with a multiplicative step.
                uint v = (uint)value;
                s0 = v;
                s1 = s0 * 1812433253u + 1u;
                s2 = s1 * 1812433253u + 1u;
                s3 = s2 * 1812433253u + 1u;
                if ((s0 | s1 | s2 | s3) == 0u)
                {
                    s3 = 1u;
                }
            }
        }

        private static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1;
            s1 = s2;
            s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        // 0..1, both ends included.
        public static float value => (Next() & 0x7FFFFFu) / (float)0x7FFFFF;

        // min..max, both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // min included, max left out; min itself when the two are equal.
        public static int Range(int min, int max)
        {
            long span = (long)max - min;
            if (span == 0)
            {
                return min;
            }
            long r = (long)(Next() % (ulong)Math.Abs(span));
            return (int)(span > 0 ? min + r : min - r);
        }
    }
}
