// Stand-in for UnityEngine's rendering: Camera (projection from its transform), Light, renderers, Material,
// Shader, textures, Sprite, Graphics, RenderSettings, QualitySettings, Gizmos and UnityEngine.Rendering.
// Nothing is drawn; each keeps what is set. Missing art is a blank placeholder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2
    }

    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1
    }

    public class Camera : Behaviour
    {
        private Matrix4x4? view;

        // The first enabled camera tagged MainCamera, as in Unity.
        public static Camera main => Array.Find(FindObjectsOfType<Camera>(), c => c.enabled && c.tag == "MainCamera");

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public Color backgroundColor { get; set; }

        public DepthTextureMode depthTextureMode { get; set; }

        public RenderTexture targetTexture { get; set; }

        public float fieldOfView { get; set; } = 60f;

        public int cullingMask { get; set; } = -1;

        // The transform's view (looking down -z), unless a matrix was set.
        public Matrix4x4 worldToCameraMatrix
        {
            get => view ?? Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1f, 1f, -1f)) * transform.worldToLocalMatrix;
            set => view = value;
        }

        public void ResetWorldToCameraMatrix() => view = null;

        // Perspective projection onto Screen; z is the depth in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = worldToCameraMatrix.MultiplyPoint3x4(position);
            float h = -p.z * Mathf.Tan(fieldOfView / 2f * Mathf.Deg2Rad);
            return new Vector3((p.x / (h * Screen.width / Screen.height) + 1f) / 2f * Screen.width, (p.y / h + 1f) / 2f * Screen.height, -p.z);
        }

        public void CopyFrom(Camera other)
        {
            clearFlags = other.clearFlags;
            backgroundColor = other.backgroundColor;
            depthTextureMode = other.depthTextureMode;
            targetTexture = other.targetTexture;
            fieldOfView = other.fieldOfView;
            cullingMask = other.cullingMask;
            view = other.view;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }

        public void RenderWithShader(Shader shader, string replacementTag)
        {
        }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public class Renderer : Component
    {
        private Material instance;

        // Never null, as in Unity: a renderer without a material gets a blank one.
        public Material material
        {
            get => instance ??= new Material(null);
            set => instance = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        private Material()
        {
        }

        /// <summary>
        /// The shader argument is dropped and the material keeps no shader. In Unity it becomes the
        /// material's shader.
        /// </summary>
        public Material(Shader shader)
        {
        }

        public void SetColor(string name, Color value) => properties[name] = value;

        /// <summary>
        /// A name that was never set throws KeyNotFoundException in this stub, whereas Unity does
        /// not throw for a missing property.
        /// </summary>
        public Color GetColor(string name) => (Color)properties[name];

        public void SetFloat(string name, float value) => properties[name] = value;

        public void SetInt(string name, int value) => properties[name] = value;

        public void SetTexture(string name, Texture value) => properties[name] = value;
    }

    public class Shader : Object
    {
        // Shaders are not compiled: any name gives a blank shader of that name.
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        ARGB32 = 5
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// No pixels are copied, so the texture stays blank. Unity reads them from the active
        /// render target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }
    }

    // Nothing is drawn, so an encoded texture is a blank 1x1 image.
    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(this Texture2D tex) => Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGNgYGAAAAAEAAH2FzhVAAAAAElFTkSuQmCC");

        public static byte[] EncodeToJPG(this Texture2D tex) => Convert.FromBase64String("/9j/2wBDAAEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQH/wAALCAABAAEBAREA/8QAFAABAAAAAAAAAAAAAAAAAAAAAP/EABQQAQAAAAAAAAAAAAAAAAAAAAD/2gAIAQEAAD8AP//Z");
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }

        public RenderTextureFormat format { get; }

        public bool Create() => true;

        public void Release()
        {
        }
    }

    public sealed class Sprite : Object
    {
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }

    public static class RenderSettings
    {
        public static Rendering.AmbientMode ambientMode { get; set; }

        public static Color ambientLight { get; set; }

        public static Material skybox { get; set; }
    }

    public static class QualitySettings
    {
        private static int level;

        /// <summary>
        /// Only the index is kept and no setting changes, unlike Unity, which applies that quality
        /// level's settings.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode
    {
        Skybox = 0,
        Flat = 3
    }
}
