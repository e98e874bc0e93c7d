// Stand-in for the engine's renderers, materials, cameras, animation, particles, audio sources, screen
// and canvas objects: plain objects that keep what is read back from them, with nothing drawn or played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_Material;
        bool m_Instanced;

        public bool enabled = true;
        // Nothing is drawn, so an enabled renderer on an active object counts as seen.
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        // As the engine does, the first read makes this renderer its own copy of the material it was given.
        public Material material
        {
            get
            {
                if (!m_Instanced) { m_Material = m_Material != null ? new Material(m_Material) : new Material((Shader)null); m_Instanced = true; }
                return m_Material;
            }
            set { m_Material = value; m_Instanced = false; }
        }
    }

    public class LineRenderer : Renderer
    {
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public int positionCount { get; set; }

        // Nothing is drawn, so the points are not kept.
        public void SetPosition(int index, Vector3 position) { }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        // There are no shader files: every name finds a placeholder shader of that name.
        public static Shader Find(string name) { return new Shader { name = name }; }

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }

        public static void SetGlobalMatrix(string name, Matrix4x4 value) { }
    }

    // Keeps every value set on it by property name, so a script reads back what it wrote.
    public class Material : Object
    {
        readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public Material(Shader shader) { }
        public Material(Material source) { name = source.name + " (Instance)"; values = new Dictionary<int, object>(source.values); }

        public Color color { get { return Get("_Color", Color.white); } set { SetColor("_Color", value); } }

        T Get<T>(string name, T fallback) { return values.TryGetValue(Shader.PropertyToID(name), out object v) ? (T)v : fallback; }

        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { values[nameID] = value; }
        public void SetColor(string name, Color value) { values[Shader.PropertyToID(name)] = value; }
        public void SetVector(string name, Vector4 value) { values[Shader.PropertyToID(name)] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", Vector2.zero); }
        public void SetTextureOffset(string name, Vector2 value) { values[Shader.PropertyToID(name + "_ST.offset")] = value; }
    }

    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Color[] m_Colors = new Color[0];

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = (Color[])value.Clone(); } }
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        bool m_Instanced;

        // As the engine does, the first read makes this filter its own copy of the mesh it was given.
        public Mesh mesh
        {
            get
            {
                if (!m_Instanced) { m_Mesh = m_Mesh != null ? new Mesh { vertices = m_Mesh.vertices, colors = m_Mesh.colors } : new Mesh(); m_Instanced = true; }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Instanced = false; }
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        // The enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.All<Camera>())
                    if (c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        // Camera space looks down -z, as the engine's is.
        public Matrix4x4 cameraToWorldMatrix { get { return Matrix4x4.TRS(transform.position, transform.rotation, new Vector3(1f, 1f, -1f)); } }

        // Perspective projection onto a screen of Screen.width x Screen.height pixels; z is the depth.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z;
            float w = h * Screen.width / Screen.height;
            if (Mathf.Abs(h) < 1e-6f) return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, p.z);
            return new Vector3((p.x / w + 1f) * 0.5f * Screen.width, (p.y / h + 1f) * 0.5f * Screen.height, p.z);
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
        public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    // Missing art: a blank placeholder with no pixels. A Texture2D made in code keeps its size and pixels.
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { RGBA32 }

    public class Texture2D : Texture
    {
        byte[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { this.width = width; this.height = height; }
        public void LoadRawTextureData(byte[] data) { pixels = data; }
        // Nothing is drawn, so nothing is uploaded.
        public void Apply() { }
    }

    public class RenderTexture : Texture { }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return new Sprite { texture = texture }; }
    }

    // There are no clips, so no state has a tag.
    public struct AnimatorStateInfo
    {
        public bool IsTag(string tag) { return false; }
    }

    // Keeps its parameters and triggers.
    public class Animator : Behaviour
    {
        // Made on first use, so the clones of one prefab never share it.
        Dictionary<string, object> m_Params;

        public bool applyRootMotion;
        public float speed = 1f;
        // Every trigger set, in order.
        public readonly List<string> firedTriggers = new List<string>();

        Dictionary<string, object> Params { get { return m_Params ?? (m_Params = new Dictionary<string, object>()); } }

        public void SetBool(string name, bool value) { Params[name] = value; }
        public void SetFloat(string name, float value) { Params[name] = value; }
        public void SetTrigger(string name) { Params[name] = true; firedTriggers.Add(name); }
        public void ResetTrigger(string name) { Params[name] = false; }
        // A trigger reads as a bool that is true while it is set.
        public bool GetBool(string name) { return m_Params != null && m_Params.TryGetValue(name, out object v) && v is bool b && b; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }

        // Back to the default parameter values.
        public void Rebind() { m_Params = null; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Clear() { }

        public MainModule main { get { return default(MainModule); } }

        // No particles are made, so the start values are not kept.
        public struct MainModule
        {
            public Color startColor { set { } }
            public MinMaxCurve startRotation { set { } }
        }

        public struct MinMaxCurve
        {
            public static implicit operator MinMaxCurve(float constant) { return default(MinMaxCurve); }
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }

        public override string ToString() { return width + " x " + height; }
    }

    // Each of these statics goes back to its start value when the engine is reset.
    public static class Screen
    {
        static Screen() { Reset(); Engine.Resetting += Reset; }

        static void Reset()
        {
            SetResolution(1920, 1080, true);
            resolutions = new[]
            {
                new Resolution { width = 1280, height = 720 },
                new Resolution { width = 1600, height = 900 },
                new Resolution { width = 1920, height = 1080 },
            };
        }

        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; set; }
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
        // The display's modes; the host may replace them.
        public static Resolution[] resolutions { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        static int level;

        static QualitySettings() { Reset(); Engine.Resetting += Reset; }
        static void Reset() { level = 0; vSyncCount = 1; }

        public static int vSyncCount { get; set; }
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = index; }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        static Cursor() { Reset(); Engine.Resetting += Reset; }
        static void Reset() { lockState = CursorLockMode.None; visible = true; }

        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; }
    }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    // The GUI event being handled: once a frame, after LateUpdate, the engine sets Event.current to a
    // key event for a key that went down in that frame, or else to an event that is no key, and sends
    // OnGUI.
    public class Event
    {
        static Event() { Engine.Resetting += () => current = new Event(); }

        public static Event current { get; set; } = new Event();

        public bool isKey { get; set; }
        public KeyCode keyCode { get; set; }
    }

    public enum SystemLanguage { English, Portuguese, Spanish }
}
