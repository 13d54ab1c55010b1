// Stand-in for the Unity engine's physics: written from what src/ calls. No physics engine: every
// collider is a sphere or a vertical capsule (a sphere drawn along an upright segment), tested by
// Raycast, SphereCast and the trigger enter/exit pass that World runs once a frame. The world is
// flat with no floor to fall through: a CharacterController never moves below where it stands.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        // Unity's default mask: every layer but Ignore Raycast (2).
        const int DefaultRaycastLayers = ~(1 << 2);

        // Overlapping (trigger, other) pairs seen in the last step, lower instance id first.
        static readonly HashSet<(Collider, Collider)> pairs = new HashSet<(Collider, Collider)>();

        public static Vector3 gravity
        {
            get { return new Vector3(0f, -9.81f, 0f); }
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Cast(origin, 0f, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(origin, 0f, direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, 0f, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(origin, radius, direction, out hitInfo, maxDistance, layerMask);
        }

        internal static void Reset()
        {
            pairs.Clear();
        }

        /// The colliders that count: enabled, on an active object in a loaded scene.
        static List<Collider> Live()
        {
            var list = new List<Collider>();
            foreach (GameObject go in World.AllLiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    Collider col = c as Collider;
                    if (col != null && !col.destroyed && col.enabled)
                    {
                        list.Add(col);
                    }
                }
            }
            return list;
        }

        /// Sweeps a sphere of the radius (0 = a ray) and returns the nearest collider it enters.
        /// Triggers are hit, as by Unity's default; a collider that already holds the start is not.
        static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero)
            {
                return false;
            }
            bool found = false;
            foreach (Collider col in Live())
            {
                if ((layerMask & (1 << col.gameObject.layer)) == 0)
                {
                    continue;
                }
                Capsule s = col.Shape();
                s.radius += radius;
                float t;
                Vector3 normal;
                if (s.Enter(origin, dir, out t, out normal) && t <= maxDistance && (!found || t < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit
                    {
                        collider = col,
                        distance = t,
                        point = origin + dir * t - normal * radius
                    };
                }
            }
            return found;
        }

        /// Once a frame, after FixedUpdate: OnTriggerEnter for pairs that began to overlap and
        /// OnTriggerExit for pairs that stopped, or whose collider was disabled or destroyed.
        internal static void Step()
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.Move();
            }
            List<Collider> live = Live();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (!a.isTrigger && !b.isTrigger)
                    {
                        continue;
                    }
                    GameObject bodyA = a.Body(), bodyB = b.Body();
                    if ((bodyA == null && bodyB == null) || a.gameObject == b.gameObject || (bodyA != null && bodyA == bodyB))
                    {
                        continue;
                    }
                    if (a.Shape().Overlaps(b.Shape()))
                    {
                        now.Add(a.instanceId < b.instanceId ? (a, b) : (b, a));
                    }
                }
            }
            foreach (var p in pairs.Where(p => !now.Contains(p)).ToArray())
            {
                Notify(p.Item1, "OnTriggerExit", p.Item2);
                Notify(p.Item2, "OnTriggerExit", p.Item1);
            }
            foreach (var p in now.Where(p => !pairs.Contains(p)).ToArray())
            {
                Notify(p.Item1, "OnTriggerEnter", p.Item2);
                Notify(p.Item2, "OnTriggerEnter", p.Item1);
            }
            pairs.Clear();
            pairs.UnionWith(now);
        }

        /// The message goes to the collider's object and, if another, to the object of its body.
        static void Notify(Collider self, string message, Collider other)
        {
            GameObject own = self.gameObject;
            GameObject body = self.Body();
            foreach (GameObject go in body != null && body != own ? new[] { own, body } : new[] { own })
            {
                if (go == null || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && !(c is Collider) && Messages.Has(c, message))
                    {
                        Messages.Message(c, message, other);
                    }
                }
            }
        }
    }

    /// A sphere swept along an upright segment from (x, bottom, z) to (x, top, z); a sphere has
    /// bottom == top.
    internal struct Capsule
    {
        internal Vector3 axis;
        internal float bottom;
        internal float top;
        internal float radius;

        internal Capsule(Vector3 centre, float halfSegment, float radius)
        {
            axis = centre;
            bottom = centre.y - halfSegment;
            top = centre.y + halfSegment;
            this.radius = radius;
        }

        Vector3 Nearest(Vector3 p)
        {
            return new Vector3(axis.x, Mathf.Clamp(p.y, bottom, top), axis.z);
        }

        internal bool Overlaps(Capsule o)
        {
            float dx = axis.x - o.axis.x, dz = axis.z - o.axis.z;
            float gap = Math.Max(0f, Math.Max(bottom, o.bottom) - Math.Min(top, o.top));
            float r = radius + o.radius;
            return dx * dx + dz * dz + gap * gap <= r * r;
        }

        /// Where a ray from outside first enters: the nearest of the side wall and the two end
        /// spheres. A ray that starts inside enters nothing.
        internal bool Enter(Vector3 o, Vector3 d, out float t, out Vector3 normal)
        {
            t = float.PositiveInfinity;
            normal = Vector3.zero;
            if ((o - Nearest(o)).sqrMagnitude <= radius * radius)
            {
                return false;
            }
            float ox = o.x - axis.x, oz = o.z - axis.z;
            float a = d.x * d.x + d.z * d.z;
            if (a > 1e-8f)
            {
                float b = ox * d.x + oz * d.z, c = ox * ox + oz * oz - radius * radius;
                float disc = b * b - a * c;
                if (disc >= 0f)
                {
                    float s = (-b - (float)Math.Sqrt(disc)) / a;
                    float y = o.y + d.y * s;
                    if (s >= 0f && y >= bottom && y <= top)
                    {
                        t = s;
                    }
                }
            }
            foreach (float endY in new[] { bottom, top })
            {
                Vector3 m = o - new Vector3(axis.x, endY, axis.z);
                float b = Vector3.Dot(m, d), c = m.sqrMagnitude - radius * radius;
                float disc = b * b - c;
                if (disc >= 0f)
                {
                    float s = -b - (float)Math.Sqrt(disc);
                    if (s >= 0f && s < t)
                    {
                        t = s;
                    }
                }
            }
            if (float.IsPositiveInfinity(t))
            {
                return false;
            }
            Vector3 p = o + d * t;
            normal = (p - Nearest(p)).normalized;
            return true;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// The shape in world space.
        internal virtual Capsule Shape()
        {
            return new Capsule(transform.position, 0f, 0f);
        }

        /// The object whose Rigidbody or CharacterController moves this collider, or null.
        internal GameObject Body()
        {
            for (Transform t = transform; t != null; t = t.parentTransform)
            {
                if (t.gameObject.GetComponent(typeof(Rigidbody)) != null || t.gameObject.GetComponent(typeof(CharacterController)) != null)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        internal static float MaxAbs(float a, float b)
        {
            return Math.Max(Math.Abs(a), Math.Abs(b));
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override Capsule Shape()
        {
            Vector3 s = transform.lossyScale;
            return new Capsule(transform.TransformPoint(center), 0f, radius * MaxAbs(s.x, MaxAbs(s.y, s.z)));
        }
    }

    /// An upright capsule. Move moves the transform; the flat floor takes away any downward part,
    /// so gravity never sinks a character. Nothing else stops it.
    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float height = 2f;
        public float radius = 0.5f;

        internal override Capsule Shape()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * MaxAbs(s.x, s.z);
            return new Capsule(transform.TransformPoint(center), Math.Max(0f, height * Math.Abs(s.y) * 0.5f - r), r);
        }

        public void Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return;
            }
            transform.position += new Vector3(motion.x, Math.Max(0f, motion.y), motion.z);
        }
    }

    /// Held only so a collider counts as moving for triggers; src/ sets it kinematic.
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    /// A body that is not kinematic moves by its velocity each frame (no gravity: the world has no
    /// floor) and slows down by its drag.
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
        public float drag = 1f;

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            velocity += mode == ForceMode.VelocityChange || mode == ForceMode.Acceleration ? force : force * (mode == ForceMode.Impulse ? 1f : Time.deltaTime);
        }

        internal void Move()
        {
            if (isKinematic || velocity == Vector3.zero || !gameObject.activeInHierarchy)
            {
                return;
            }
            transform.position += velocity * Time.deltaTime;
            velocity = velocity * Mathf.Max(0f, 1f - drag * Time.deltaTime);
        }
    }
}
