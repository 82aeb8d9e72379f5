// Stands in for Unity: physics (raycasts against collider bounds, rigidbodies moved in the fixed step, collision and trigger messages), layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        static LayerMask()
        {
            Clear();
            EngineLoop.OnReset += Clear;
        }
        static void Clear()
        {
            Array.Clear(names);
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
        }
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] ?? "" : "";
        // The project's own layers are the names the game asks for, given the next free user layer.
        public static int NameToLayer(string name)
        {
            if (string.IsNullOrEmpty(name)) return -1;
            int i = Array.IndexOf(names, name);
            if (i >= 0) return i;
            i = Array.FindIndex(names, 6, n => n == null);
            if (i >= 0) names[i] = name;
            return i;
        }
        public static int GetMask(params string[] layers)
        {
            int m = 0;
            foreach (var n in layers)
            {
                int l = NameToLayer(n);
                if (l >= 0) m |= 1 << l;
            }
            return m;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public float distance;
        public Rigidbody rigidbody => collider ? collider.attachedRigidbody : null;
        public Transform transform => rigidbody ? rigidbody.transform : collider ? collider.transform : null;
    }

    public class ContactPoint
    {
        public Vector3 point, normal;
        public Collider thisCollider, otherCollider;
    }

    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
        /// <summary>
        /// Unlike Unity, gameObject and transform always come from the other collider. Unity gives
        /// the other rigidbody's object when there is one, so the two differ for a collider on a
        /// child of its body.
        /// </summary>
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public int contactCount => contacts.Length;
        public ContactPoint GetContact(int i) => contacts[i];
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public virtual Bounds bounds => Box(transform, Vector3.zero, Vector3.one);
        internal bool Live => enabled && gameObject.activeInHierarchy;

        protected static Bounds Box(Transform t, Vector3 center, Vector3 size)
        {
            var b = new Bounds(t.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(t.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i >> 1 & 2) - 1))));
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        public override Bounds bounds => Box(transform, center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
                return new Bounds(transform.TransformPoint(center), Vector3.one * (2 * r));
            }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        public int direction = 1;
        public override Bounds bounds
        {
            get
            {
                // The box is scaled per axis through the transform, so under non-uniform scale the
                // round part stretches unevenly. Unity keeps the capsule round by scaling the
                // radius with the larger of the two cross-axis scales.
                Vector3 s = Vector3.one * (2 * radius);
                s[direction] = Mathf.Max(height, 2 * radius);
                return Box(transform, center, s);
            }
        }
    }

    // The mesh is not known: an approximate unit box around the object.
    public class MeshCollider : Collider
    {
        public bool convex;
    }

    public class Rigidbody : Component
    {
        public Vector3 linearVelocity, angularVelocity;
        public float mass = 1, linearDamping, angularDamping = 0.05f;
        public bool isKinematic, useGravity = true;
        Vector3 force, impulse;

        static Rigidbody() => EngineLoop.OnFixedStep += Physics.Simulate;

        public Vector3 velocity { get => linearVelocity; set => linearVelocity = value; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        /// <summary>
        /// Moves the transform at once. Unity applies MovePosition during the next physics step
        /// instead.
        /// </summary>
        public void MovePosition(Vector3 p) => transform.position = p;
        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: force += f / mass; break;
                case ForceMode.Acceleration: force += f; break;
                case ForceMode.Impulse: impulse += f / mass; break;
                default: impulse += f; break;
            }
        }

        internal void Step(float dt)
        {
            if (isKinematic)
            {
                force = impulse = Vector3.zero;
                return;
            }
            linearVelocity += impulse + (force + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            force = impulse = Vector3.zero;
            linearVelocity *= 1 / (1 + dt * linearDamping);
            angularVelocity *= 1 / (1 + dt * angularDamping);
            transform.position += linearVelocity * dt;
            if (angularVelocity != Vector3.zero)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity.normalized) * transform.rotation;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2), AllLayers = -1;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public static bool queriesHitTriggers = true;
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static Physics() => EngineLoop.OnReset += () =>
        {
            gravity = new Vector3(0, -9.81f, 0);
            queriesHitTriggers = true;
            touching.Clear();
        };

        static List<Collider> Colliders()
        {
            var l = new List<Collider>();
            foreach (var c in Object.FindObjectsByType<Collider>(FindObjectsSortMode.None))
                if (c.Live) l.Add(c);
            return l;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Raycast(origin, direction, out _, maxDistance, layerMask, q);
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Raycast(ray.origin, ray.direction, out _, maxDistance, layerMask, q);
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask, q);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var all = RaycastAll(origin, direction, maxDistance, layerMask, q);
            hit = all.Length > 0 ? all[0] : default;
            return all.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, q);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = new List<RaycastHit>();
            Vector3 d = direction.normalized;
            if (d == Vector3.zero) return hits.ToArray();
            bool triggers = q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
            foreach (var c in Colliders())
            {
                if ((layerMask & 1 << c.gameObject.layer) == 0 || c.isTrigger && !triggers) continue;
                // Tests the collider's world-space axis-aligned bounds rather than its shape, so
                // spheres, capsules and rotated boxes are hit at their bounding box. Unity tests
                // the real collider geometry.
                if (Slab(c.bounds, origin, d, out float t, out Vector3 n) && t <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = t, point = origin + d * t, normal = n });
            }
            // Sorted nearest first. Unity gives RaycastAll results in no set order.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        // Ray against a box: a ray that starts inside the box does not hit it, as in Unity.
        static bool Slab(Bounds b, Vector3 o, Vector3 d, out float tmin, out Vector3 normal)
        {
            tmin = float.NegativeInfinity;
            float tmax = float.PositiveInfinity;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < b.min[i] || o[i] > b.max[i]) return false;
                    continue;
                }
                float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin)
                {
                    tmin = t1;
                    normal = Vector3.zero;
                    normal[i] = -Mathf.Sign(d[i]);
                }
                tmax = Mathf.Min(tmax, t2);
            }
            return tmin >= 0 && tmin <= tmax;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
            return Colliders().FindAll(c => (layerMask & 1 << c.gameObject.layer) != 0 && (triggers || !c.isTrigger) && (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        internal static void Simulate()
        {
            float dt = Time.fixedDeltaTime;
            foreach (var rb in Object.FindObjectsByType<Rigidbody>(FindObjectsSortMode.None))
                rb.Step(dt);
            var cs = Colliders();
            var rbs = cs.ConvertAll(c => c.attachedRigidbody);
            var bs = cs.ConvertAll(c => c.bounds);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                {
                    Collider a = cs[i], b = cs[j];
                    Rigidbody ra = rbs[i], rb = rbs[j];
                    if (ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynA = ra && !ra.isKinematic, dynB = rb && !rb.isKinematic;
                    if (!(trigger ? ra || rb : dynA || dynB) || !bs[i].Intersects(bs[j])) continue;
                    var pair = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    now.Add(pair);
                    // When both bodies are dynamic, only the first is pushed out and mass plays no
                    // part. Unity's solver moves both bodies according to their masses.
                    if (!trigger) Separate(dynA ? ra : rb, dynA ? bs[i] : bs[j], dynA ? bs[j] : bs[i]);
                    // Only Enter and Exit messages are sent. Unity also sends OnCollisionStay and
                    // OnTriggerStay on every step while the pair keeps touching.
                    if (!touching.Contains(pair)) Send(a, b, trigger, "Enter");
                }
            foreach (var p in touching)
                if (!now.Contains(p) && p.Item1 && p.Item2) Send(p.Item1, p.Item2, p.Item1.isTrigger || p.Item2.isTrigger, "Exit");
            touching.Clear();
            touching.UnionWith(now);
        }

        // Pushes the moving body out along the axis of least overlap and stops its motion into the other.
        static void Separate(Rigidbody r, Bounds mine, Bounds other)
        {
            int axis = 0;
            float best = float.MaxValue, push = 0;
            for (int i = 0; i < 3; i++)
            {
                float up = other.max[i] - mine.min[i], down = mine.max[i] - other.min[i];
                float o = Mathf.Min(up, down);
                if (o < best)
                {
                    best = o;
                    axis = i;
                    push = up < down ? up : -down;
                }
            }
            Vector3 v = r.linearVelocity, shift = Vector3.zero;
            shift[axis] = push;
            r.transform.position += shift;
            if (v[axis] * push < 0) v[axis] = 0;
            r.linearVelocity = v;
        }

        static void Send(Collider a, Collider b, bool trigger, string phase)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                Rigidbody r = self.attachedRigidbody;
                object arg = trigger ? other : new Collision
                {
                    collider = other,
                    relativeVelocity = (other.attachedRigidbody ? other.attachedRigidbody.linearVelocity : Vector3.zero) - (r ? r.linearVelocity : Vector3.zero),
                    contacts = new[] { new ContactPoint { point = other.bounds.ClosestPoint(self.bounds.center), thisCollider = self, otherCollider = other } }
                };
                string msg = (trigger ? "OnTrigger" : "OnCollision") + phase;
                self.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
                if (r && r.gameObject != self.gameObject) r.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
