// Stand-in for the Unity engine's physics (Physics, Physics2D, colliders, rigidbodies, joints,
// collisions, rays and layer masks). There is no simulation: bodies hold the values set on them and
// no trigger or collision message is sent. A raycast is a real geometric test against the box,
// sphere and mesh colliders (and 2D boxes) of the active objects, filtered by the layer mask.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        // The layer table of the project settings: the engine's built-in layers and the user layers
        // the game's code names.
        private static readonly string[] layerNames = BuildLayerNames();

        private static string[] BuildLayerNames()
        {
            var names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[8] = "Ground";
            names[9] = "NonCharacter";
            names[10] = "Creature";
            names[11] = "Probs";
            return names;
        }

        private int mask;

        public int value
        {
            get { return mask; }
            set { mask = value; }
        }

        public static implicit operator int(LayerMask mask) { return mask.mask; }

        public static implicit operator LayerMask(int intVal) { return new LayerMask { mask = intVal }; }

        /// <summary>The index of a named layer, or -1 when no layer has that name.</summary>
        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(layerNames, layerName);
        }

        /// <summary>The mask with the bits of the named layers; unknown names add nothing.</summary>
        public static int GetMask(params string[] layerNames)
        {
            int result = 0;
            foreach (var name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0) result |= 1 << layer;
            }
            return result;
        }
    }

    public struct Ray
    {
        private Vector3 rayOrigin;
        private Vector3 rayDirection;

        public Ray(Vector3 origin, Vector3 direction)
        {
            rayOrigin = origin;
            rayDirection = direction.normalized;
        }

        public Vector3 origin { get { return rayOrigin; } }

        public Vector3 direction { get { return rayDirection; } }
    }

    public struct RaycastHit
    {
        internal float distance;

        public Collider collider { get; internal set; }

        public Vector3 point { get; internal set; }

        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        public Vector2 point { get; internal set; }

        public float distance { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>The nearest collider the ray enters within maxDistance; a ray that starts inside a
        /// collider does not hit it.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var hits = Cast(origin, direction, maxDistance, layerMask);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Count > 0;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Cast(origin, direction, maxDistance, layerMask).ToArray();
        }

        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            var dir = direction.normalized;
            if (dir == Vector3.zero) return hits;
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                // Colliders in this stub have no enabled flag, so every collider on an active
                // object is tested; in Unity a disabled Collider is skipped by raycasts.
                if ((layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                float distance;
                if (collider.Intersect(origin, dir, out distance) && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit { collider = collider, point = origin + dir * distance, distance = distance });
                }
            }
            return hits;
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return Raycast(origin, direction, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            return Raycast(origin, direction, distance, DefaultRaycastLayers);
        }

        /// <summary>The nearest 2D collider on the ray; a zero direction tests the point itself. A
        /// ray that starts inside a collider hits it at distance 0.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return Cast(origin, direction, distance, layerMask).FirstOrDefault();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            return Cast(origin, direction, distance, DefaultRaycastLayers).ToArray();
        }

        private static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            var dir = direction.normalized;
            foreach (var collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                float distance;
                if (collider.Intersect(origin, dir, out distance) && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit2D { collider = collider, point = origin + dir * distance, distance = distance });
                }
            }
            return hits.OrderBy(h => h.distance).ToList();
        }
    }

    /// <summary>Ray/box test in the box's own space; t is the distance along dir from origin.</summary>
    internal static class Slab
    {
        public static bool Intersect(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, int axes, out float tNear, out float tFar)
        {
            tNear = float.NegativeInfinity;
            tFar = float.PositiveInfinity;
            for (int i = 0; i < axes; i++)
            {
                if (Math.Abs(dir[i]) < 1e-12f)
                {
                    if (origin[i] < min[i] || origin[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - origin[i]) / dir[i];
                float t2 = (max[i] - origin[i]) / dir[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                tNear = Math.Max(tNear, t1);
                tFar = Math.Min(tFar, t2);
                if (tNear > tFar) return false;
            }
            return tFar >= 0f;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }

        /// <summary>The distance along the (normalized) ray at which it enters this collider.</summary>
        internal virtual bool Intersect(Vector3 origin, Vector3 dir, out float distance)
        {
            distance = 0f;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool Intersect(Vector3 origin, Vector3 dir, out float distance)
        {
            distance = 0f;
            var o = transform.InverseTransformPoint(origin);
            var d = transform.InverseTransformPoint(origin + dir) - o;
            float tNear, tFar;
            if (!Slab.Intersect(o, d, center - size / 2f, center + size / 2f, 3, out tNear, out tFar)) return false;
            if (tNear < 0f) return false;
            distance = tNear;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override bool Intersect(Vector3 origin, Vector3 dir, out float distance)
        {
            distance = 0f;
            var s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            var oc = origin - transform.TransformPoint(center);
            float b = Vector3.Dot(oc, dir);
            float c = oc.sqrMagnitude - r * r;
            if (c < 0f) return false;
            float disc = b * b - c;
            if (disc < 0f || b > 0f) return false;
            distance = -b - (float)Math.Sqrt(disc);
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        /// <summary>The nearest triangle of the mesh, from either side.</summary>
        internal override bool Intersect(Vector3 origin, Vector3 dir, out float distance)
        {
            distance = float.PositiveInfinity;
            if (sharedMesh == null) return false;
            var v = sharedMesh.vertices.Select(p => transform.TransformPoint(p)).ToArray();
            var tri = sharedMesh.triangles;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                if (tri[i] >= v.Length || tri[i + 1] >= v.Length || tri[i + 2] >= v.Length) continue;
                float t;
                // Taking triangles from either side differs from Unity, where raycasts by default
                // do not hit the back faces of mesh triangles.
                if (HitTriangle(origin, dir, v[tri[i]], v[tri[i + 1]], v[tri[i + 2]], out t) && t < distance) distance = t;
            }
            return !float.IsPositiveInfinity(distance);
        }

        private static bool HitTriangle(Vector3 o, Vector3 d, Vector3 a, Vector3 b, Vector3 c, out float t)
        {
            t = 0f;
            var e1 = b - a;
            var e2 = c - a;
            var p = Vector3.Cross(d, e2);
            float det = Vector3.Dot(e1, p);
            if (Math.Abs(det) < 1e-9f) return false;
            float inv = 1f / det;
            var s = o - a;
            float u = Vector3.Dot(s, p) * inv;
            if (u < 0f || u > 1f) return false;
            var q = Vector3.Cross(s, e1);
            float w = Vector3.Dot(d, q) * inv;
            if (w < 0f || u + w > 1f) return false;
            t = Vector3.Dot(e2, q) * inv;
            return t >= 0f;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        internal virtual bool Intersect(Vector2 origin, Vector2 dir, out float distance)
        {
            distance = 0f;
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset { get; set; }
        public Vector2 size { get; set; } = Vector2.one;

        internal override bool Intersect(Vector2 origin, Vector2 dir, out float distance)
        {
            distance = 0f;
            float z = transform.position.z;
            var o = transform.InverseTransformPoint(new Vector3(origin.x, origin.y, z));
            var d = transform.InverseTransformPoint(new Vector3(origin.x + dir.x, origin.y + dir.y, z)) - o;
            Vector3 min = offset - size / 2f, max = offset + size / 2f;
            float tNear, tFar;
            if (!Slab.Intersect(o, d, min, max, 2, out tNear, out tFar)) return false;
            distance = Math.Max(tNear, 0f);
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool useGravity { get; set; } = true;

        /// <summary>A continuous force over one physics step on a body of the default unit mass: the
        /// velocity changes by F * dt.</summary>
        public void AddForce(Vector3 force)
        {
            // Unity gathers forces and changes velocity only when the next physics step runs,
            // dividing by the body's mass; this stub changes velocity at once and has no mass.
            velocity += force * Time.fixedDeltaTime;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float drag { get; set; }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
    }

    public class DistanceJoint2D : Joint2D { }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct ContactPoint2D
    {
        public Vector2 normal { get; internal set; }
    }

    public class Collision2D
    {
        public ContactPoint2D[] contacts { get; internal set; } = new ContactPoint2D[0];
    }
}
