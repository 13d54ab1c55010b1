// Stand-in for the Unity engine's rendering parts: written from what src/ calls. Renderers,
// materials, lights and particle systems hold their values; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        [System.NonSerialized] readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Shader shader;

        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            foreach (var p in source.properties)
            {
                properties[p.Key] = p.Value;
            }
            name = source.name;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string property, Color value)
        {
            properties[property] = value;
        }

        public Color GetColor(string property)
        {
            object v;
            return properties.TryGetValue(property, out v) ? (Color)v : Color.white;
        }

        public void SetFloat(string property, float value)
        {
            properties[property] = value;
        }

        public float GetFloat(string property)
        {
            object v;
            return properties.TryGetValue(property, out v) ? (float)v : 0f;
        }

        public void SetTexture(string property, Texture value)
        {
            properties[property] = value;
        }
    }

    public sealed class Shader : Object
    {
        public bool isSupported
        {
            // Always true here, while Unity reports whether the shader can run on the current
            // graphics hardware.
            get { return true; }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public Material sharedMaterial;
        public int lightmapIndex = -1;
        [System.NonSerialized] Material instance;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// Reading it gives this renderer its own copy of the shared material, as in Unity.
        public Material material
        {
            get
            {
                if (instance == null)
                {
                    instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                }
                return instance;
            }
            set
            {
                instance = value;
                sharedMaterial = value;
            }
        }

        /// A unit box at the object, scaled by it.
        public Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public sealed class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
        public int cullingMask = -1;
    }

    public sealed class ParticleSystem : Component
    {
        public float emissionRate = 10f;
        public bool enableEmission = true;
        [System.NonSerialized] bool playing;

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Pause()
        {
            playing = false;
        }

        public void Stop()
        {
            playing = false;
        }

        public void Stop(bool withChildren)
        {
            // The argument is ignored and child systems are left as they are, unlike Unity, which
            // stops them too when it is true.
            playing = false;
        }

        /// <summary>
        /// Empty here, while Unity removes every live particle, and those of child systems when the
        /// argument is true.
        /// </summary>
        public void Clear(bool withChildren)
        {
        }
    }

    /// A lens flare layer on a camera.
    public sealed class FlareLayer : Behaviour
    {
    }

    public class UnityException : System.Exception
    {
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        readonly int w, h;

        /// <summary>
        /// The depth argument is dropped, unlike Unity, whose RenderTexture keeps it as its depth
        /// property.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            w = width;
            h = height;
        }

        public override int width
        {
            get { return w; }
        }

        public override int height
        {
            get { return h; }
        }
    }

    public sealed class OcclusionPortal : Component
    {
        public bool open = true;
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = Color.gray;
        public static float fogStartDistance;
        public static float fogEndDistance = 300f;
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}
