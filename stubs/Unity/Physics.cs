// Stands in for UnityEngine's Physics.Raycast, Ray, RaycastHit, Collider and BoxCollider: a ray
// hits the boxes of active objects that carry an enabled Collider (a BoxCollider's center and
// size, any other Collider a unit box), placed by their transforms.
using System;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        internal virtual Vector3 BoxCenter { get { return Vector3.zero; } }
        internal virtual Vector3 BoxSize { get { return Vector3.one; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 BoxCenter { get { return center; } }
        internal override Vector3 BoxSize { get { return size; } }
    }

    public static class Physics
    {
        const int IgnoreRaycastLayer = 2;

        // The nearest box in front of the ray's origin (a ray starting inside a box misses it).
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            bool found = false;
            foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
            {
                if (go.layer == IgnoreRaycastLayer) continue;
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    if (!c.enabled) continue;
                    float t = Distance(c, ray);
                    if (t >= 0 && t <= best)
                    {
                        best = t; found = true;
                        hitInfo = new RaycastHit { collider = c, distance = t, point = ray.GetPoint(t) };
                    }
                }
            }
            return found;
        }

        // Slab test in the collider's own space; the distance along the world ray, or -1.
        static float Distance(Collider c, Ray ray)
        {
            Transform tr = c.transform;
            Quaternion inv = Quaternion.Inverse(tr.rotation);
            Vector3 s = tr.lossyScale;
            Vector3 o = inv * (ray.origin - tr.position), d = inv * ray.direction;
            o = new Vector3(o.x / s.x, o.y / s.y, o.z / s.z) - c.BoxCenter;
            d = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            Vector3 half = c.BoxSize * 0.5f;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (Math.Abs(o[i]) > half[i]) return -1;
                    continue;
                }
                float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far && near >= 0 ? near : -1;
        }
    }
}
