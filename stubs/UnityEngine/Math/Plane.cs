// Stand-in for the Unity engine's Plane: written from what src/ calls.
namespace UnityEngine
{
    // Points p with Dot(normal, p) + distance == 0.
    public struct Plane
    {
        private float distance;

        public Vector3 normal { get; }

        // Through three points; seen with a, b, c going clockwise, the normal faces the viewer.
        public Plane(Vector3 a, Vector3 b, Vector3 c)
        {
            normal = Vector3.Cross(b - a, c - a).normalized;
            distance = -Vector3.Dot(normal, a);
        }

        // True when the ray meets the plane ahead of its origin, enter being the distance along
        // it. A parallel ray gives false and 0; a plane behind gives false and a negative enter.
        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, normal);
            float toPlane = -Vector3.Dot(ray.origin, normal) - distance;
            if (Mathf.Abs(along) < 1e-6f)
            {
                enter = 0f;
                return false;
            }
            enter = toPlane / along;
            return enter > 0f;
        }
    }
}
