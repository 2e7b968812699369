// Stand-in for the Unity engine's cameras and renderers (Camera, Renderer, MeshRenderer,
// SpriteRenderer, LineRenderer, MeshFilter, ParticleSystem, GL, Gizmos). Nothing is drawn. A camera
// projects between the world and the fixed screen (perspective or orthographic) for real;
// renderers, particle systems and gizmos hold what is set on them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum DepthTextureMode { None = 0, Depth = 1 }

    public class Camera : Behaviour
    {
        private static readonly List<Camera> cameras = new List<Camera>();

        public Camera()
        {
            cameras.Add(this);
        }

        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                cameras.RemoveAll(c => c.destroyed);
                return cameras.FirstOrDefault(c => c.gameObject != null && c.isActiveAndEnabled && c.CompareTag("MainCamera"));
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public DepthTextureMode depthTextureMode { get; set; }

        private static float Aspect { get { return (float)Screen.width / Screen.height; } }

        private float TanHalfFov { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f); } }

        /// <summary>x and y in pixels from the bottom left, z the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hx, hy;
            if (orthographic)
            {
                hx = orthographicSize * Aspect;
                hy = orthographicSize;
            }
            else
            {
                hy = local.z * TanHalfFov;
                hx = hy * Aspect;
            }
            return new Vector3((local.x / hx + 1f) / 2f * Screen.width, (local.y / hy + 1f) / 2f * Screen.height, local.z);
        }

        /// <summary>The ray from the near plane through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = position.x / Screen.width * 2f - 1f;
            float ny = position.y / Screen.height * 2f - 1f;
            var rot = transform.rotation;
            if (orthographic)
            {
                var onNear = new Vector3(nx * orthographicSize * Aspect, ny * orthographicSize, nearClipPlane);
                return new Ray(transform.position + rot * onNear, rot * Vector3.forward);
            }
            var dir = new Vector3(nx * TanHalfFov * Aspect, ny * TanHalfFov, 1f);
            return new Ray(transform.position + rot * (dir * nearClipPlane), rot * dir);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }
    }

    public class Renderer : Component
    {
        private Material[] shared = new Material[0];
        [NonSerialized] private bool instanced;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = value != null ? (Material[])value.Clone() : new Material[0]; instanced = false; }
        }

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set
            {
                if (shared.Length == 0) shared = new Material[1];
                shared[0] = value;
                instanced = false;
            }
        }

        /// <summary>As in the engine, the first use gives this renderer its own copies of its
        /// materials, so changing them changes no other object.</summary>
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    for (int i = 0; i < shared.Length; i++)
                    {
                        if (shared[i] != null) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
                    }
                    instanced = true;
                }
                return (Material[])shared.Clone();
            }
            set { sharedMaterials = value; }
        }

        public Material material
        {
            get { return shared.Length > 0 ? materials[0] : null; }
            set { sharedMaterial = value; }
        }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = { Vector3.zero, Vector3.forward };

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool useWorldSpace { get; set; } = true;

        /// <summary>Resizing keeps the positions already set; new ones start at zero.</summary>
        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public void SetPositions(Vector3[] newPositions)
        {
            Array.Copy(newPositions, positions, Math.Min(newPositions.Length, positions.Length));
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshFilter : Component
    {
        private Mesh meshValue;

        /// <summary>The mesh of this filter; an empty one is made when it has none.</summary>
        public Mesh mesh
        {
            get { return meshValue ?? (meshValue = new Mesh()); }
            set { meshValue = value; }
        }
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] private bool playing;

        public float startLifetime { get; set; } = 5f;

        public bool isPlaying { get { return playing; } }

        /// <summary>Plays this system and the ones below it.</summary>
        public void Play()
        {
            foreach (var ps in GetComponentsInChildren<ParticleSystem>()) ps.playing = true;
        }

        /// <summary>Stops this system and the ones below it.</summary>
        public void Stop()
        {
            foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) ps.playing = false;
        }
    }

    /// <summary>Immediate-mode drawing: nothing is drawn.</summary>
    public static class GL
    {
        public const int QUADS = 7;

        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Begin(int mode) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void End() { }
    }

    /// <summary>Editor gizmos: the colour and matrix are held; nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);

        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
