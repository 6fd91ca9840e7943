// Stand-in for UnityEngine's physics: colliders as simple world-axis-aligned shapes (box, sphere, upright capsule),
// the overlap / ray / line queries, CharacterController movement and the trigger messages of each step.
using System;
using System.Collections.Generic;
using UnityEngine.AI;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    // Every shape is a core box (half size `Core`) widened by `Radius`: a box has radius 0,
    // a sphere a point core, a capsule an upright line core. Rotation and scale are not applied.
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal abstract Vector3 Center { get; }
        internal abstract Vector3 Core { get; }
        internal virtual float Radius => 0;
        internal Vector3 WorldCenter => transform.position + transform.rotation * Center;
        internal bool Live => enabled && gameObject.activeInHierarchy;

        public Bounds bounds => new Bounds(WorldCenter, (Core + Vector3.one * Radius) * 2);

        public Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 q = ClampToCore(position);
            Vector3 d = position - q;
            return d.magnitude <= Radius ? position : q + d.normalized * Radius;
        }

        Vector3 ClampToCore(Vector3 p)
        {
            Vector3 c = WorldCenter, e = Core;
            return new Vector3(Mathf.Clamp(p.x, c.x - e.x, c.x + e.x), Mathf.Clamp(p.y, c.y - e.y, c.y + e.y),
                Mathf.Clamp(p.z, c.z - e.z, c.z + e.z));
        }

        // Distance between this shape and a core box (center c, half size e) widened by r; 0 or less when they touch.
        internal float Gap(Vector3 c, Vector3 e, float r)
        {
            Vector3 d = WorldCenter - c, s = Core + e;
            float gx = Math.Max(0, Math.Abs(d.x) - s.x), gy = Math.Max(0, Math.Abs(d.y) - s.y), gz = Math.Max(0, Math.Abs(d.z) - s.z);
            return (float)Math.Sqrt(gx * gx + gy * gy + gz * gz) - Radius - r;
        }

        internal bool Overlaps(Collider other) => Gap(other.WorldCenter, other.Core, other.Radius) <= 0;

        // Where a ray (unit direction) first enters the shape; a ray that starts inside does not hit it.
        internal bool Raycast(Vector3 o, Vector3 d, out float t, out Vector3 normal)
        {
            t = float.PositiveInfinity;
            normal = Vector3.zero;
            if ((ClampToCore(o) - o).magnitude <= Radius) return false;
            Vector3 c = WorldCenter, e = Core;
            if (Radius == 0) return RayBox(o, d, c, e, ref t, ref normal);
            float r = Radius;
            RaySphere(o, d, c + Vector3.up * e.y, r, ref t, ref normal);
            RaySphere(o, d, c - Vector3.up * e.y, r, ref t, ref normal);
            float a = d.x * d.x + d.z * d.z, ox = o.x - c.x, oz = o.z - c.z;
            float b = ox * d.x + oz * d.z, disc = b * b - a * (ox * ox + oz * oz - r * r);
            if (a > 1e-12f && disc >= 0)
            {
                float ts = (-b - (float)Math.Sqrt(disc)) / a;
                float y = o.y + d.y * ts;
                if (ts >= 0 && ts < t && Math.Abs(y - c.y) <= e.y)
                {
                    t = ts;
                    normal = new Vector3(ox + d.x * ts, 0, oz + d.z * ts) / r;
                }
            }
            return !float.IsPositiveInfinity(t);
        }

        static void RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, ref float t, ref Vector3 normal)
        {
            Vector3 oc = o - c;
            float b = Vector3.Dot(oc, d), disc = b * b - (oc.sqrMagnitude - r * r);
            if (disc < 0) return;
            float ts = -b - (float)Math.Sqrt(disc);
            if (ts < 0 || ts >= t) return;
            t = ts;
            normal = (o + d * ts - c) / r;
        }

        static bool RayBox(Vector3 o, Vector3 d, Vector3 c, Vector3 e, ref float t, ref Vector3 normal)
        {
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = (i == 0 ? c.x : i == 1 ? c.y : c.z) - (i == 0 ? e.x : i == 1 ? e.y : e.z);
                float hi = lo + 2 * (i == 0 ? e.x : i == 1 ? e.y : e.z);
                if (Math.Abs(di) < 1e-12f)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (Math.Min(t1, t2) > enter)
                {
                    enter = Math.Min(t1, t2);
                    normal = new Vector3(i == 0 ? -Math.Sign(di) : 0, i == 1 ? -Math.Sign(di) : 0, i == 2 ? -Math.Sign(di) : 0);
                }
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            if (enter > exit || enter < 0) return false;
            t = enter;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 Center => center;
        internal override Vector3 Core => size * 0.5f;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Vector3 Center => center;
        internal override Vector3 Core => Vector3.zero;
        internal override float Radius => radius;
    }

    // Moves as told and stands on the highest ground under it within a step's reach: the top of a non-trigger collider
    // or the plane y = 0 (ground everywhere for what is above it). It does not collide sideways.
    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// Move never reads slopeLimit. Unity's controller refuses to walk up slopes steeper than
        /// this angle, but here any collider top within stepOffset below the old bottom counts as
        /// ground.
        /// </summary>
        public float slopeLimit { get; set; } = 45f;
        public float stepOffset { get; set; } = 0.3f;
        public bool isGrounded { get; private set; }

        internal override Vector3 Center => center;
        internal override Vector3 Core => new Vector3(0, Math.Max(0, height / 2 - radius), 0);
        internal override float Radius => radius;

        public CollisionFlags Move(Vector3 motion)
        {
            if (!Live) return CollisionFlags.None;
            float oldBottom = WorldCenter.y - height / 2;
            Vector3 p = transform.position + motion;
            float ground = 0 <= oldBottom + stepOffset ? 0 : float.NegativeInfinity;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.Live || c.isTrigger || Physics.Under(c.transform, transform)) continue;
                Bounds b = c.bounds;
                float top = b.center.y + b.extents.y;
                if (Math.Abs(p.x - b.center.x) <= b.extents.x && Math.Abs(p.z - b.center.z) <= b.extents.z
                    && top <= oldBottom + stepOffset && top > ground) ground = top;
            }
            float bottom = oldBottom + motion.y;
            isGrounded = bottom <= ground + 1e-4f;
            if (isGrounded) p.y += ground - bottom;
            transform.position = p;
            // Only Below or None comes back. Unity also reports Sides and Above, but here nothing
            // blocks horizontal or upward motion, so those flags are never set.
            return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        static IEnumerable<Collider> Query(int layerMask, QueryTriggerInteraction triggers)
        {
            // UseGlobal is treated like Collide, so triggers are included. This matches Unity only
            // while Physics.queriesHitTriggers keeps its default of true, a setting this stub does
            // not have.
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.Live && (layerMask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && triggers == QueryTriggerInteraction.Ignore))
                    yield return c;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var found = new List<Collider>();
            foreach (Collider c in Query(~0, QueryTriggerInteraction.UseGlobal))
                if (c.Gap(position, Vector3.zero, radius) <= 0) found.Add(c);
            return found.ToArray();
        }

        // The box is taken as world-axis-aligned: orientation is not applied.
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction)
        {
            var found = new List<Collider>();
            foreach (Collider c in Query(layerMask, queryTriggerInteraction))
                if (c.Gap(center, halfExtents, 0) <= 0) found.Add(c);
            return found.ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
            Cast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Cast(origin, direction.normalized, out hitInfo, maxDistance, DefaultRaycastLayers);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) =>
            Cast(start, (end - start).normalized, out hitInfo, Vector3.Distance(start, end), layerMask);

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) => Linecast(start, end, out _, layerMask);

        static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            if (direction == Vector3.zero) return false;
            foreach (Collider c in Query(layerMask, QueryTriggerInteraction.UseGlobal))
                if (c.Raycast(origin, direction, out float t, out Vector3 normal) && t <= maxDistance
                    && (hitInfo.collider == null || t < hitInfo.distance))
                    hitInfo = new RaycastHit { point = origin + direction * t, normal = normal, distance = t, collider = c };
            return hitInfo.collider != null;
        }

        // Pairs of colliders that touched in the last step, at least one of them a trigger.
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // Called by the frame loop once per frame after FixedUpdate: walks the NavMeshAgents, then sends
        // OnTriggerEnter / OnTriggerStay / OnTriggerExit. As in Unity, a pair counts only when one of the two is on
        // (or under) a moving body, here a CharacterController or NavMeshAgent, and not both on the same one.
        internal static void Step()
        {
            foreach (NavMeshAgent agent in Object.FindObjectsOfType<NavMeshAgent>())
                if (agent.enabled && agent.gameObject.activeInHierarchy) agent.Step(Time.deltaTime);

            var live = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.Live) live.Add(c);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Transform bodyA = Body(a), bodyB = Body(b);
                    if (bodyA == null && bodyB == null || bodyA == bodyB || !a.Overlaps(b)) continue;
                    now.Add(touching.Contains((b, a)) ? (b, a) : (a, b));
                }
            foreach (var (a, b) in touching)
                if (!now.Contains((a, b))) Send("OnTriggerExit", a, b);
            foreach (var (a, b) in now)
                Send(touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter", a, b);
            touching = now;
        }

        internal static bool Under(Transform t, Transform root)
        {
            for (; t != null; t = t.parent)
                if (t == root) return true;
            return false;
        }

        static Transform Body(Collider c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
                if (t.GetComponent<CharacterController>() != null || t.GetComponent<NavMeshAgent>() != null) return t;
            return null;
        }

        static void Send(string message, Collider a, Collider b)
        {
            if (a != null && a.gameObject.activeInHierarchy) a.gameObject.Message(message, b);
            if (b != null && b.gameObject.activeInHierarchy) b.gameObject.Message(message, a);
        }
    }
}
