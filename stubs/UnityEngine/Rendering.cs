// Stand-in for UnityEngine's rendering types (renderers, materials, textures, lights, particles,
// line/trail renderers, gradients, Animator, Camera, Graphics, Gizmos): they keep their state as
// plain data and draw nothing; art is a blank placeholder. Camera does plain perspective maths.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> free = new List<RenderTexture>();

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
        {
            // The pool matches on width and height only and ignores depthBuffer, unlike Unity,
            // which reuses a temporary texture only when its depth and format also match.
            var rt = free.FirstOrDefault(t => t.width == width && t.height == height);
            if (rt == null)
                return new RenderTexture(width, height, depthBuffer);
            free.Remove(rt);
            return rt;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null && !free.Contains(temp))
                free.Add(temp);
        }
    }

    public class Mesh : Object
    {
    }

    // Shader properties are kept by name.
    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal Material()
        {
        }

        public Material(Shader shader)
        {
            name = shader == null ? "" : shader.name;
        }

        public Material(Material source)
        {
            name = source.name;
            values = new Dictionary<string, object>(source.values);
        }

        public Color color
        {
            get { return values.TryGetValue("_Color", out var c) ? (Color)c : Color.white; }
            set { SetColor("_Color", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return values.TryGetValue("_MainTex_Offset", out var o) ? (Vector2)o : Vector2.zero; }
            set { values["_MainTex_Offset"] = value; }
        }

        public void SetColor(string name, Color value)
        {
            values[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            values[name] = value;
        }

        public float GetFloat(string name)
        {
            return values.TryGetValue(name, out var f) ? (float)f : 0f;
        }

        public void SetTexture(string name, Texture value)
        {
            values[name] = value;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = { new Material { name = "Default-Material" } };
        Material instance;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0)
                    m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); }
        }

        // Like Unity, the first use gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                var shared = sharedMaterial;
                if (shared != null && !ReferenceEquals(shared, instance))
                {
                    instance = new Material(shared) { name = shared.name + " (Instance)" };
                    sharedMaterial = instance;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        // World box of the unit-sized placeholder mesh under the object's rotation and scale.
        public Bounds bounds
        {
            get
            {
                Quaternion r = transform.rotation;
                Vector3 s = transform.lossyScale * 0.5f;
                Vector3 e = Abs(r * Vector3.right) * Math.Abs(s.x) + Abs(r * Vector3.up) * Math.Abs(s.y) + Abs(r * Vector3.forward) * Math.Abs(s.z);
                return new Bounds(transform.position, e * 2f);
            }
        }

        static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        /// <summary>
        /// The line always has exactly two points here, unlike Unity's LineRenderer, whose point
        /// count (two by default) can be changed; an index other than 0 or 1 throws
        /// IndexOutOfRangeException.
        /// </summary>
        [SerializeField] Vector3[] m_Positions = new Vector3[2];
        public float startWidth = 1f;
        public float endWidth = 1f;

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return m_Positions[index];
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    // Keeps its playing state and simulated time; emits nothing.
    public class ParticleSystem : Component
    {
        public float duration = 5f;
        public float startLifetime = 5f;
        [SerializeField] Vector3 m_ShapeBox = Vector3.one;
        public bool isPlaying { get; private set; }
        public float time { get; private set; }

        // Like Unity's module: a handle whose setters change the system it came from.
        public struct ShapeModule
        {
            internal ParticleSystem system;

            public Vector3 box
            {
                get { return system.m_ShapeBox; }
                set { system.m_ShapeBox = value; }
            }
        }

        public ShapeModule shape
        {
            get { return new ShapeModule { system = this }; }
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        // Fast-forwards by t seconds and leaves the system paused, as Unity does.
        public void Simulate(float t)
        {
            time = duration > 0f ? (time + t) % duration : 0f;
            isPlaying = false;
        }
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        // Blends linearly between the keys on each side of time; alpha has keys of its own.
        public Color Evaluate(float time)
        {
            Color col = Color.white;
            if (colorKeys.Length > 0)
            {
                Find(colorKeys.Select(k => k.time).ToArray(), time, out int a, out int b, out float f);
                col = Color.Lerp(colorKeys[a].color, colorKeys[b].color, f);
            }
            col.a = 1f;
            if (alphaKeys.Length > 0)
            {
                Find(alphaKeys.Select(k => k.time).ToArray(), time, out int a, out int b, out float f);
                col.a = Mathf.Lerp(alphaKeys[a].alpha, alphaKeys[b].alpha, f);
            }
            return col;
        }

        static void Find(float[] times, float t, out int a, out int b, out float f)
        {
            a = b = t <= times[0] ? 0 : times.Length - 1;
            f = 0f;
            for (int k = 1; k < times.Length; k++)
                if (t > times[k - 1] && t <= times[k])
                {
                    a = k - 1;
                    b = k;
                    f = (t - times[a]) / (times[b] - times[a]);
                    return;
                }
        }
    }

    // Keeps the parameters that are set; plays no clips.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return floats.TryGetValue(name, out var f) ? f : 0f;
        }
    }

    // A perspective camera that fills the screen (Screen.width x Screen.height).
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public bool hdr;

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        /// <summary>
        /// Always Screen.width / Screen.height and read-only here, unlike Unity, where aspect can
        /// be set and follows the camera's viewport rectangle.
        /// </summary>
        public float aspect
        {
            get { return Screen.width / (float)Screen.height; }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(0.5f + 0.5f * p.x / (p.z * tan * aspect), 0.5f + 0.5f * p.y / (p.z * tan), p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        // The ray starts on the near plane and goes through the viewport point.
        public Ray ViewportPointToRay(Vector3 position)
        {
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 d = transform.rotation * new Vector3((position.x * 2f - 1f) * tan * aspect, (position.y * 2f - 1f) * tan, 1f);
            return new Ray(transform.position + d * nearClipPlane, d);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }
    }

    public static class Graphics
    {
        // Nothing is drawn, so there is nothing to copy.
        public static void Blit(Texture source, RenderTexture dest, Material mat = null, int pass = -1)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;

        // Draws nothing.
        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }
    }
}
