// Stand-in for Unity's physics: axis-aligned box colliders, rigidbodies moved by their velocity,
// trigger/collision messages when boxes start or stop overlapping, and Physics.Raycast.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }

    public struct Bounds
    {
        public Vector3 min, max;
        internal bool Overlaps(Bounds o) { return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z; }
        internal bool Contains(Vector3 p) { return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z; }
    }

    public class Collider : Component
    {
        bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get; set; }
        public virtual Bounds bounds { get { return new Bounds { min = transform.position, max = transform.position }; } }
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb) return rb;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 h = size * 0.5f;
                var b = new Bounds { min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = new Vector3(float.MinValue, float.MinValue, float.MinValue) };
                for (int i = 0; i < 8; i++)
                {
                    Vector3 p = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
                    b.min = new Vector3(Math.Min(b.min.x, p.x), Math.Min(b.min.y, p.y), Math.Min(b.min.z, p.z));
                    b.max = new Vector3(Math.Max(b.max.x, p.x), Math.Max(b.max.y, p.y), Math.Max(b.max.z, p.z));
                }
                return b;
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) != 0; }
            set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
        }
        public float maxAngularVelocity { get; set; } = 7f;

        static Vector3 Change(Vector3 v, ForceMode mode, float mass)
        {
            switch (mode)
            {
                case ForceMode.Force: return v * Time.fixedDeltaTime / mass;
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                case ForceMode.Impulse: return v / mass;
                default: return v;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += Change(force, mode, mass); }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            // Divides torque by mass here, whereas Unity divides by the body's inertia tensor.
            angularVelocity += Change(torque, mode, mass);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.rotation * torque, mode); }

        /// <summary>
        /// Moves by velocity and gravity alone: drag, angularDrag and mass play no part, and solid
        /// colliders do not block the body. Unity's solver damps by drag and keeps non-trigger
        /// colliders apart.
        /// </summary>
        internal void Move(float dt)
        {
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * dt;
            transform.position += velocity * dt;
            if (!freezeRotation && angularVelocity.sqrMagnitude > 0f)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (GameObject go in Engine.objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components) if (c is Collider col && col.enabled && !col.destroyed) list.Add(col);
            return list;
        }

        internal static void Forget() { s_Touching.Clear(); }

        internal static void Step(float dt)
        {
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.activeInHierarchy) foreach (Component c in go.components.ToArray()) if (c is Rigidbody rb && !rb.destroyed) rb.Move(dt);

            List<Collider> cols = Colliders();
            var bounds = cols.Select(c => c.bounds).ToArray();
            var bodies = cols.Select(c => c.attachedRigidbody).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                    if ((bodies[i] || bodies[j]) && bodies[i] != bodies[j] && bounds[i].Overlaps(bounds[j]))
                        now.Add((cols[i], cols[j]));
            var previous = s_Touching;
            s_Touching = now;
            foreach (var pair in now.Where(p => !previous.Contains(p)).ToArray())
            {
                var (a, b) = pair;
                // Messages go only to each collider's own object. Unity also sends them to the
                // object of a rigidbody attached on a parent.
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a.gameObject, "OnTriggerEnter", b);
                    Send(b.gameObject, "OnTriggerEnter", a);
                }
                else
                {
                    Send(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
                    Send(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
                }
            }
            // Only trigger pairs get an exit message. Unity also sends OnCollisionExit and both
            // Stay messages, none of which this stub sends.
            foreach (var (a, b) in previous.Where(p => !now.Contains(p)).ToArray())
                if ((a.isTrigger || b.isTrigger) && a && b)
                {
                    Send(a.gameObject, "OnTriggerExit", b);
                    Send(b.gameObject, "OnTriggerExit", a);
                }
        }

        static void Send(GameObject go, string message, object arg)
        {
            if (!go || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed && b.enabled) Engine.Call(b, message, arg);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            float best = float.MaxValue;
            foreach (Collider c in Colliders())
            {
                // Casts against the world axis-aligned box around the collider, so a rotated box
                // can be hit in its empty corners. Unity tests the box itself and misses there.
                Bounds b = c.bounds;
                if (b.Contains(ray.origin)) continue;
                float tMin = 0f, tMax = maxDistance;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
                    float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
                    float lo = axis == 0 ? b.min.x : axis == 1 ? b.min.y : b.min.z;
                    float hi = axis == 0 ? b.max.x : axis == 1 ? b.max.y : b.max.z;
                    if (Math.Abs(d) < 1e-8f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    tMin = Math.Max(tMin, Math.Min(t1, t2));
                    tMax = Math.Min(tMax, Math.Max(t1, t2));
                    miss = tMin > tMax;
                }
                if (!miss && tMin < best)
                {
                    best = tMin;
                    hitInfo = new RaycastHit { collider = c, point = ray.origin + ray.direction * tMin };
                }
            }
            return hitInfo.collider != null;
        }
    }
}
