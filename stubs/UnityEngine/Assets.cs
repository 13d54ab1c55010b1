// Stand-in for the Unity engine's art assets: blank placeholders named after their Resources
// path (see Resources). Written from what src/ calls.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width
        {
            get { return 256; }
        }

        public virtual int height
        {
            get { return 256; }
        }
    }

    public class Texture2D : Texture
    {
        /// A blank placeholder: every pixel is opaque white.
        public Color GetPixel(int x, int y)
        {
            return Color.white;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture;
        public Rect textureRect = new Rect(0f, 0f, 256f, 256f);
        public Vector4 border;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture != null ? texture.name : "" };
        }
    }
}
