// Stand-in for Unity's physics: box colliders as axis-aligned boxes, line and ray queries against active
// colliders on a layer mask, and one plain step for non-kinematic rigidbodies (velocity, gravity, landing
// on the top of a collider below, being pushed out sideways by a collider that moved into the body).
// There is no contact detection: the host reports contacts with SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    [Flags] public enum RigidbodyConstraints { None = 0, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64 }

    public class PhysicMaterial { public float dynamicFriction = 0.6f; }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        /// <summary>
        /// Only BoxCollider overrides this to give bounds, so any other collider is passed over by
        /// every raycast and by the physics step.
        /// </summary>
        internal virtual bool Bounds(out Vector3 min, out Vector3 max) { min = max = transform.position; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public PhysicMaterial material = new PhysicMaterial();
        internal override bool Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale, c = transform.TransformPoint(center);
            // The box stays axis-aligned because rotation is ignored, unlike Unity, where a
            // BoxCollider turns with its transform.
            Vector3 half = new Vector3(Math.Abs(s.x * size.x), Math.Abs(s.y * size.y), Math.Abs(s.z * size.z)) / 2;
            min = c - half; max = c + half;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        bool _kinematic;
        /// <summary>Making a body kinematic clears its velocity.</summary>
        public bool isKinematic { get { return _kinematic; } set { _kinematic = value; if (value) velocity = Vector3.zero; } }
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (_kinematic) return;
            // Velocity changes at once here; Unity accumulates the force and applies it in the
            // next physics step.
            if (mode == ForceMode.Force) velocity += force / mass * Time.fixedDeltaTime;
            else if (mode == ForceMode.Impulse) velocity += force / mass;
            else if (mode == ForceMode.Acceleration) velocity += force * Time.fixedDeltaTime;
            else velocity += force;
        }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.rotation * force, mode); }
        /// <summary>
        /// These do nothing here, so bodies never spin or sleep; Unity's AddTorque changes the
        /// angular velocity.
        /// </summary>
        public void AddTorque(Vector3 torque) { }
        public void Sleep() { }
        public void WakeUp() { }
    }

    public class Collision
    {
        public Collision(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; private set; }
        public Transform transform { get { return gameObject.transform; } }
        public Collider collider { get { return gameObject.GetComponent<Collider>(); } }
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "plant", "tiles", "gift" };
        public static int NameToLayer(string name) { return Array.IndexOf(names, name); }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        static IEnumerable<Collider> Active(int mask)
        {
            return World.objects.Where(o => o.activeInHierarchy && (mask & (1 << o.layer)) != 0)
                .SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled);
        }

        // Slab test of the segment from + dir * [0, length] against a box; returns the entry distance.
        static bool Hit(Collider c, Vector3 from, Vector3 dir, float length, out float dist)
        {
            Vector3 min, max;
            dist = 0;
            if (!c.Bounds(out min, out max)) return false;
            float t0 = 0, t1 = length;
            float[] o = { from.x, from.y, from.z }, d = { dir.x, dir.y, dir.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
                float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
                if (a > b) { float s = a; a = b; b = s; }
                t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
                if (t0 > t1) return false;
            }
            dist = t0;
            return true;
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
        {
            Vector3 d = end - start;
            return Raycast(new Ray(start, d), d.magnitude, layerMask);
        }

        public static bool Raycast(Ray ray, float maxDistance, int layerMask) { return RaycastAll(ray, maxDistance, layerMask).Length > 0; }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Active(layerMask).ToList())
            {
                float dist;
                // A ray starting inside a box hits it at distance 0 here, while Unity's raycasts
                // do not report a collider that contains the origin.
                if (Hit(c, ray.origin, ray.direction, maxDistance, out dist))
                    hits.Add(new RaycastHit { collider = c, distance = dist, point = ray.origin + ray.direction * dist });
            }
            return hits.ToArray();
        }

        static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax, int axis)
        {
            const float eps = 1e-4f;
            float[] a0 = { amin.x, amin.y, amin.z }, a1 = { amax.x, amax.y, amax.z }, b0 = { bmin.x, bmin.y, bmin.z }, b1 = { bmax.x, bmax.y, bmax.z };
            for (int i = 0; i < 3; i++)
                if (i != axis && (a1[i] <= b0[i] + eps || b1[i] <= a0[i] + eps)) return false;
            return true;
        }

        internal static void Step(float dt)
        {
            var solids = Active(~0).Where(c => !c.isTrigger).ToList();
            foreach (Rigidbody body in World.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody>()).ToList())
            {
                // Constraints, drag and rotation play no part in this step, unlike Unity.
                if (body.isKinematic) continue;
                if (body.useGravity) body.velocity += gravity * dt;
                Transform t = body.transform;
                Vector3 from = t.position, to = from + body.velocity * dt;
                Collider own = body.GetComponent<Collider>();
                Vector3 min, max;
                if (own == null || !own.Bounds(out min, out max)) { t.position = to; continue; }
                float bottom = from.y - min.y;
                Vector3 move = to - from;
                Vector3 nmin = min + move, nmax = max + move;
                foreach (Collider c in solids)
                {
                    Vector3 cmin, cmax;
                    if (c.transform.IsChildOf(t) || !c.Bounds(out cmin, out cmax)) continue;
                    // Falling onto the top of a collider below stops the fall there.
                    if (body.velocity.y <= 0 && min.y >= cmax.y - 1e-3f && nmin.y < cmax.y && Overlap(nmin, nmax, cmin, cmax, 1))
                    {
                        to.y = cmax.y + bottom;
                        body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
                        nmin.y = cmax.y; nmax.y = cmax.y + (max.y - min.y);
                    }
                    // A collider that moved into the body pushes it out along the shorter horizontal way.
                    else if (Overlap(nmin, nmax, cmin, cmax, -1))
                    {
                        float px = Math.Min(nmax.x - cmin.x, cmax.x - nmin.x), pz = Math.Min(nmax.z - cmin.z, cmax.z - nmin.z);
                        Vector3 push = px <= pz
                            ? new Vector3(nmax.x - cmin.x < cmax.x - nmin.x ? -px : px, 0, 0)
                            : new Vector3(0, 0, nmax.z - cmin.z < cmax.z - nmin.z ? -pz : pz);
                        to += push; nmin += push; nmax += push;
                    }
                }
                t.position = to;
            }
        }
    }
}
