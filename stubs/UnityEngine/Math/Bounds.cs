// Stand-in for the Unity engine's Bounds: written from what src/ calls.
namespace UnityEngine
{
    // An axis-aligned box given by its centre and its full size.
    public struct Bounds
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; }

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }
    }
}
