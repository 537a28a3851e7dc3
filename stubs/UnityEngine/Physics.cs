// Stand-in for the Unity engine's physics queries (UnityEngine): Physics.OverlapSphere and
// Physics.Raycast over the live colliders, Collider / BoxCollider / SphereCollider, Ray,
// RaycastHit, LayerMask, QueryTriggerInteraction, and trigger messages.
// Shapes are axis-aligned (rotation is not modelled): a box is center/size in the transform's
// space (scaled by lossyScale), a sphere center/radius (radius x the largest scale axis).
// A collider takes part while it is enabled and its object active in the hierarchy. Raycasts do
// not hit a shape the ray starts inside (as Unity). Each frame (EngineHost.Step) overlapping pairs
// where at least one is a trigger get OnTriggerEnter / OnTriggerExit(Collider other) on every
// MonoBehaviour of each side's object (disabled ones too, as Unity). As in Unity, a pair one of
// whose colliders is disabled, deactivated or destroyed gets no OnTriggerExit: it is dropped, and
// enters again once both are live. Unity's Rigidbody requirement is not modelled.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger { get; set; }

        public bool enabled { get; set; } = true;

        internal bool Live => !destroyed && !dying && enabled && gameObject.activeInHierarchy;

        internal Vector3 WorldPoint(Vector3 local) => transform.position + Vector3.Scale(local, transform.lossyScale);

        internal abstract Vector3 ClosestPoint(Vector3 p);

        internal abstract bool RayHit(Ray ray, out float distance);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal void GetBox(out Vector3 min, out Vector3 max)
        {
            Vector3 c = WorldPoint(center);
            Vector3 s = Vector3.Scale(size, transform.lossyScale);
            Vector3 half = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)) * 0.5f;
            min = c - half;
            max = c + half;
        }

        internal override Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 min, max;
            GetBox(out min, out max);
            return new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
        }

        internal override bool RayHit(Ray ray, out float distance)
        {
            Vector3 min, max;
            GetBox(out min, out max);
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            distance = 0f;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i];
                float d = ray.direction[i];
                if (Mathf.Abs(d) < 1e-9f)
                {
                    if (o < min[i] || o > max[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[i] - o) / d;
                float t2 = (max[i] - o) / d;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
                if (near > far)
                {
                    return false;
                }
            }
            distance = near;
            return near >= 0f;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            }
        }

        internal override Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 c = WorldPoint(center);
            Vector3 offset = p - c;
            return offset.magnitude <= WorldRadius ? p : c + offset.normalized * WorldRadius;
        }

        internal override bool RayHit(Ray ray, out float distance)
        {
            Vector3 oc = ray.origin - WorldPoint(center);
            float b = Vector3.Dot(oc, ray.direction);
            float c = oc.sqrMagnitude - WorldRadius * WorldRadius;
            float disc = b * b - c;
            distance = -b - (float)System.Math.Sqrt(disc);
            return c > 0f && disc >= 0f && distance >= 0f;
        }
    }

    public static class Physics
    {
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>Live colliders whose layer is in the mask and whose shape reaches the sphere.
        /// Triggers are left out only with QueryTriggerInteraction.Ignore.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var result = new List<Collider>();
            foreach (Collider col in LiveColliders())
            {
                if (Accepts(col, layerMask, queryTriggerInteraction)
                    && (col.ClosestPoint(position) - position).sqrMagnitude <= radius * radius)
                {
                    result.Add(col);
                }
            }
            return result.ToArray();
        }

        /// <summary>The nearest hit along the ray within maxDistance; on a miss hitInfo is empty (point zero).</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = -5, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider col in LiveColliders())
            {
                float distance;
                if (Accepts(col, layerMask, queryTriggerInteraction) && col.RayHit(ray, out distance)
                    && distance <= maxDistance && (!found || distance < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, distance = distance, collider = col };
                }
            }
            return found;
        }

        /// <summary>
        /// UseGlobal is treated here the same as Collide. Unity instead follows
        /// Physics.queriesHitTriggers, which is true by default and can be set to false.
        /// </summary>
        private static bool Accepts(Collider col, int layerMask, QueryTriggerInteraction query) => (layerMask & (1 << col.gameObject.layer)) != 0 && !(col.isTrigger && query == QueryTriggerInteraction.Ignore);

        private static List<Collider> LiveColliders()
        {
            var result = new List<Collider>();
            foreach (Component c in EngineHost.components)
            {
                var col = c as Collider;
                if (col != null && col.Live)
                {
                    result.Add(col);
                }
            }
            return result;
        }

        private static bool Overlap(Collider a, Collider b)
        {
            var boxA = a as BoxCollider;
            var boxB = b as BoxCollider;
            if (boxA != null && boxB != null)
            {
                Vector3 minA, maxA, minB, maxB;
                boxA.GetBox(out minA, out maxA);
                boxB.GetBox(out minB, out maxB);
                return minA.x <= maxB.x && minB.x <= maxA.x && minA.y <= maxB.y && minB.y <= maxA.y
                    && minA.z <= maxB.z && minB.z <= maxA.z;
            }
            var sphere = a as SphereCollider ?? (SphereCollider)b;
            Collider other = sphere == a ? b : a;
            Vector3 c = sphere.WorldPoint(sphere.center);
            float r = sphere.WorldRadius;
            return (other.ClosestPoint(c) - c).sqrMagnitude <= r * r;
        }

        /// <summary>
        /// Only enter and exit are sent. Unity also sends OnTriggerStay for every pair that is
        /// still overlapping, and this stub never sends it.
        /// </summary>
        internal static void UpdateTriggers()
        {
            List<Collider> cols = LiveColliders();
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i];
                    Collider b = cols[j];
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(a, b))
                    {
                        now.Add((a, b));
                        if (!touching.Contains((a, b)))
                        {
                            entered.Add((a, b));
                        }
                    }
                }
            }
            foreach (var pair in touching)
            {
                if (!now.Contains(pair) && pair.Item1.Live && pair.Item2.Live)
                {
                    Send(pair.Item1, "OnTriggerExit", pair.Item2);
                    Send(pair.Item2, "OnTriggerExit", pair.Item1);
                }
            }
            touching = now;
            foreach (var pair in entered)
            {
                Send(pair.Item1, "OnTriggerEnter", pair.Item2);
                Send(pair.Item2, "OnTriggerEnter", pair.Item1);
            }
        }

        private static void Send(Collider to, string message, Collider other)
        {
            GameObject go = to.gameObject;
            if (go.activeInHierarchy)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour)
                    {
                        EngineHost.Call(c, message, other);
                    }
                }
            }
        }

        internal static void Reset() => touching.Clear();
    }
}
