// Stand-in for the Unity engine's Vector3: written from what src/ calls.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 down => new Vector3(0f, -1f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);

        public float sqrMagnitude => x * x + y * y + z * z;

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public Vector3 normalized
        {
            get
            {
                float m = magnitude;
                return m > 1e-5f ? new Vector3(x / m, y / m, z / m) : zero;
            }
        }

        public void Normalize()
        {
            this = normalized;
        }

        public static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        // Unsigned angle in degrees, 0..180; 0 when either vector has no length.
        public static float Angle(Vector3 from, Vector3 to)
        {
            double cross = Cross(from, to).magnitude;
            double dot = Dot(from, to);
            return (float)(Math.Atan2(cross, dot) * (180.0 / Math.PI));
        }

        // t is clamped to 0..1.
        public static Vector3 Project(Vector3 vector, Vector3 onNormal)
        {
            float sq = Dot(onNormal, onNormal);
            // Any onNormal with a squared length under 1e-12 gives zero here, while Unity returns
            // zero only below Mathf.Epsilon.
            return sq < 1e-12f ? zero : onNormal * (Dot(vector, onNormal) / sq);
        }

        // Normalises normal, then makes tangent normal and perpendicular to it.
        public static void OrthoNormalize(ref Vector3 normal, ref Vector3 tangent)
        {
            normal = normal.normalized;
            // A tangent parallel to normal comes out as zero here, while Unity replaces it with
            // some unit vector perpendicular to normal.
            tangent = (tangent - Project(tangent, normal)).normalized;
        }

        // Turns a toward b along the arc between them, easing the length too; t is clamped.
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp(t, 0f, 1f);
            float la = a.magnitude, lb = b.magnitude;
            if (la < 1e-6f || lb < 1e-6f)
            {
                return Lerp(a, b, t);
            }
            float angle = Angle(a, b);
            Vector3 axis = Cross(a, b);
            if (axis.sqrMagnitude < 1e-10f)
            {
                // Vectors pointing opposite ways also reach this Lerp, so the result shrinks
                // toward zero midway; Unity instead turns such vectors about some axis
                // perpendicular to a.
                return Lerp(a, b, t);
            }
            return Quaternion.AngleAxis(angle * t, axis) * (a / la) * (la + (lb - la) * t);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        // Turns the direction of current toward target by at most maxRadiansDelta (a negative
        // value turns it away, stopping when opposite) and moves its length toward target's
        // length by at most maxMagnitudeDelta.
        public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
        {
            double curLen = current.magnitude;
            double tgtLen = target.magnitude;
            if (curLen < 1e-6 || tgtLen < 1e-6)
            {
                Vector3 diff = target - current;
                float dist = diff.magnitude;
                return dist <= maxMagnitudeDelta || dist == 0f ? target : current + diff * (maxMagnitudeDelta / dist);
            }
            double ax = current.x / curLen, ay = current.y / curLen, az = current.z / curLen;
            double bx = target.x / tgtLen, by = target.y / tgtLen, bz = target.z / tgtLen;
            double kx = ay * bz - az * by, ky = az * bx - ax * bz, kz = ax * by - ay * bx;
            double sin = Math.Sqrt(kx * kx + ky * ky + kz * kz);
            double angle = Math.Atan2(sin, ax * bx + ay * by + az * bz);
            if (sin < 1e-9)
            {
                // Parallel or opposite: any axis at right angles to current will do.
                if (Math.Abs(ax) < 0.9)
                {
                    kx = 0;
                    ky = az;
                    kz = -ay;
                }
                else
                {
                    kx = -az;
                    ky = 0;
                    kz = ax;
                }
                sin = Math.Sqrt(kx * kx + ky * ky + kz * kz);
            }
            kx /= sin; ky /= sin; kz /= sin;
            double step = Math.Clamp((double)maxRadiansDelta, angle - Math.PI, angle);
            double c = Math.Cos(step), s = Math.Sin(step);
            // Rodrigues' rotation of a about k, with k at right angles to a.
            double dx = ax * c + (ky * az - kz * ay) * s;
            double dy = ay * c + (kz * ax - kx * az) * s;
            double dz = az * c + (kx * ay - ky * ax) * s;
            double delta = tgtLen - curLen;
            double len = Math.Abs(delta) <= maxMagnitudeDelta ? tgtLen : curLen + Math.Sign(delta) * maxMagnitudeDelta;
            return new Vector3((float)(dx * len), (float)(dy * len), (float)(dz * len));
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        // Equal when closer than 1e-5; Equals below is exact.
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;

        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public override bool Equals(object obj)
        {
            return obj is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }
}
