// Stand-in for the Unity engine's Ray: written from what src/ calls.
namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin { get; }
        // Always of length 1.
        public Vector3 direction { get; }

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance)
        {
            return origin + direction * distance;
        }
    }
}
