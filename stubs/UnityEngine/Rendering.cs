// Stands in for Unity: cameras with a perspective projection, renderers, materials and shaders holding their values, lights, particles, screen, quality and cursor. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps rendering state in plain fields and dictionaries, and nothing is drawn. Cameras map
    /// viewport and screen points through a pinhole projection sized from Screen. Renderers hold
    /// material arrays and copy them on the first instanced access. Materials store values by
    /// interned property id. The static Screen, QualitySettings and Cursor values return to their
    /// defaults on EngineLoop.OnReset.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, depth;
        public int cullingMask = -1;

        static readonly List<Camera> all = new List<Camera>();
        public Camera() => all.Add(this);

        /// <summary>
        /// When no active camera has the MainCamera tag, this stub returns the first active camera,
        /// unlike Unity, which returns null.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                all.RemoveAll(c => !c);
                foreach (var c in all)
                {
                    if (!c.isActiveAndEnabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    first ??= c;
                }
                return first;
            }
        }

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)Screen.width / Screen.height;
        float TanHalf => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        Vector3 ViewDir(Vector3 v) => new Vector3((2 * v.x - 1) * TanHalf * aspect, (2 * v.y - 1) * TanHalf, 1);

        public Ray ViewportPointToRay(Vector3 v)
        {
            Vector3 d = transform.rotation * ViewDir(v);
            return new Ray(transform.position + d * nearClipPlane, d);
        }
        public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(ScreenToViewportPoint(p));
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        public Vector3 ViewportToWorldPoint(Vector3 v) => transform.position + transform.rotation * (ViewDir(v) * v.z);
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(l.x / (l.z * TanHalf * aspect) * 0.5f + 0.5f, l.y / (l.z * TanHalf) * 0.5f + 0.5f, l.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] mats = { new Material() };
        bool instanced;

        /// <summary>
        /// Checks only enabled and activeInHierarchy, unlike Unity, where isVisible reports whether
        /// any camera renders this renderer.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        /// <summary>
        /// A box centred on the position and sized by lossyScale, unlike Unity, which gives the
        /// world bounds of the rendered mesh.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
        public Material[] sharedMaterials
        {
            get => (Material[])mats.Clone();
            set
            {
                mats = (Material[])value.Clone();
                instanced = false;
            }
        }
        public Material sharedMaterial
        {
            get => mats.Length > 0 ? mats[0] : null;
            set
            {
                if (mats.Length == 0) mats = new Material[1];
                mats[0] = value;
            }
        }
        // As in Unity, reading materials gives this renderer its own copies of the shared ones.
        public Material[] materials
        {
            get
            {
                Own();
                return (Material[])mats.Clone();
            }
            set
            {
                mats = (Material[])value.Clone();
                instanced = true;
            }
        }
        public Material material
        {
            get
            {
                Own();
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                instanced = true;
            }
        }
        void Own()
        {
            if (instanced) return;
            instanced = true;
            for (int i = 0; i < mats.Length; i++)
                if (mats[i]) mats[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)" };
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        readonly Dictionary<int, float> blendShapes = new Dictionary<int, float>();
        public void SetBlendShapeWeight(int index, float value) => blendShapes[index] = value;
        public float GetBlendShapeWeight(int index) => blendShapes.GetValueOrDefault(index);
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
                return id;
            }
        }
        /// <summary>
        /// Always makes a new Shader with that name, unlike Unity, which returns null for a shader
        /// it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<int, object> props = new Dictionary<int, object>();
        readonly HashSet<string> keywords = new HashSet<string>();
        public Shader shader;

        public Material() { }
        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader ? shader.name : "";
        }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            props = new Dictionary<int, object>(source.props);
            keywords = new HashSet<string>(source.keywords);
        }

        T Get<T>(int id) => props.TryGetValue(id, out var v) && v is T t ? t : default;
        static int Id(string n) => Shader.PropertyToID(n);

        public bool HasProperty(string n) => props.ContainsKey(Id(n));
        public bool HasProperty(int id) => props.ContainsKey(id);
        public void SetFloat(string n, float v) => props[Id(n)] = v;
        public void SetFloat(int id, float v) => props[id] = v;
        public float GetFloat(string n) => Get<float>(Id(n));
        public float GetFloat(int id) => Get<float>(id);
        public void SetInt(string n, int v) => props[Id(n)] = (float)v;
        public void SetInt(int id, int v) => props[id] = (float)v;
        public int GetInt(string n) => (int)GetFloat(n);
        public int GetInt(int id) => (int)GetFloat(id);
        public void SetColor(string n, Color v) => props[Id(n)] = v;
        public void SetColor(int id, Color v) => props[id] = v;
        public Color GetColor(string n) => Get<Color>(Id(n));
        public Color GetColor(int id) => Get<Color>(id);
        public void SetVector(string n, Vector4 v) => props[Id(n)] = v;
        public void SetVector(int id, Vector4 v) => props[id] = v;
        public Vector4 GetVector(string n) => Get<Vector4>(Id(n));
        public Vector4 GetVector(int id) => Get<Vector4>(id);
        public void SetTexture(string n, Texture v) => props[Id(n)] = v;
        public void SetTexture(int id, Texture v) => props[id] = v;
        public Texture GetTexture(string n) => Get<Texture>(Id(n));
        public Texture GetTexture(int id) => Get<Texture>(id);
        public void SetTextureOffset(string n, Vector2 v) => props[Id(n + "_Offset")] = v;
        public Vector2 GetTextureOffset(string n) => Get<Vector2>(Id(n + "_Offset"));
        public void SetTextureScale(string n, Vector2 v) => props[Id(n + "_Scale")] = v;
        public Vector2 GetTextureScale(string n) => props.TryGetValue(Id(n + "_Scale"), out var v) ? (Vector2)v : Vector2.one;
        public void EnableKeyword(string k) => keywords.Add(k);
        public void DisableKeyword(string k) => keywords.Remove(k);
        public bool IsKeywordEnabled(string k) => keywords.Contains(k);

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
    }

    public enum LightType { Spot, Directional, Point }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public float intensity = 1, range = 10;
        public Color color = Color.white;
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    /// <summary>
    /// Simulates nothing, so particleCount never rises above zero here, unlike Unity, where playing
    /// emits particles.
    /// </summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public bool isStopped => !isPlaying && !isPaused;
        public bool isEmitting => isPlaying;
        public int particleCount { get; private set; }

        void Each(bool withChildren, Action<ParticleSystem> a)
        {
            if (!withChildren) a(this);
            else foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) a(p);
        }
        public void Play(bool withChildren = true) => Each(withChildren, p => (p.isPlaying, p.isPaused) = (true, false));
        public void Pause(bool withChildren = true) => Each(withChildren, p => (p.isPlaying, p.isPaused) = (false, p.isPlaying));
        public void Clear(bool withChildren = true) => Each(withChildren, p => p.particleCount = 0);
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) => Each(withChildren, p =>
        {
            p.isPlaying = p.isPaused = false;
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.particleCount = 0;
        });
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static FullScreenMode fullScreenMode;
        /// <summary>
        /// dpi, currentResolution and resolutions are fixed values in this stub, unlike Unity,
        /// which reads them from the display.
        /// </summary>
        public static float dpi => 96;
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            currentResolution,
        };
        public static bool fullScreen
        {
            get => fullScreenMode != FullScreenMode.Windowed;
            set => SetResolution(width, height, value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
        }

        static Screen()
        {
            Clear();
            EngineLoop.OnReset += Clear;
        }
        static void Clear() => (width, height, fullScreenMode) = (1920, 1080, FullScreenMode.FullScreenWindow);
        public static void SetResolution(int w, int h, bool full) => SetResolution(w, h, full ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
        public static void SetResolution(int w, int h, FullScreenMode mode)
        {
            width = w;
            height = h;
            fullScreenMode = mode;
            Console.WriteLine($"[Window] {mode} {w}x{h}");
        }
    }

    public static class QualitySettings
    {
        static int level;
        /// <summary>
        /// Six fixed names, unlike Unity, which takes the levels from the project's quality
        /// settings.
        /// </summary>
        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static QualitySettings()
        {
            Clear();
            EngineLoop.OnReset += Clear;
        }
        static void Clear() => level = 5;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            level = Mathf.Clamp(index, 0, names.Length - 1);
            Console.WriteLine($"[Quality] {names[level]}");
        }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible;
        public static CursorLockMode lockState;
        static Cursor()
        {
            Clear();
            EngineLoop.OnReset += Clear;
        }
        static void Clear() => (visible, lockState) = (true, CursorLockMode.None);
    }
}
