// Stand-in for the Unity engine (UnityEngine): box colliders, rigidbodies, trigger messages, raycasts and layers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual Bounds WorldBounds => new Bounds(transform.position, Vector3.zero);
        internal Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds WorldBounds
        {
            get
            {
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    var corner = center + Vector3.Scale(size / 2, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    Vector3 p = transform.TransformPoint(corner);
                    min = Vector3.Min(min, p);
                    max = Vector3.Max(max, p);
                }
                return new Bounds((min + max) / 2, max - min);
            }
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1;
        public Vector3 velocity;
        Vector3 force;

        public Vector3 position => transform.position;
        public void AddForce(Vector3 f) => force += f;

        internal void Integrate(float dt)
        {
            if (isKinematic) { force = Vector3.zero; return; }
            velocity += ((useGravity ? Physics.gravity : Vector3.zero) + force / mass) * dt;
            force = Vector3.zero;
            transform.position += velocity * dt;
        }
    }

    public static class Physics
    {
        internal const float fixedStep = 0.02f;
        /// <summary>
        /// This is fixed and read-only here, while Unity lets code set Physics.gravity.
        /// </summary>
        public static Vector3 gravity => new Vector3(0, -9.81f, 0);
        static HashSet<(int, int)> contacts = new HashSet<(int, int)>();

        static List<Collider> Colliders() => Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();

        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;

        /// <summary>Moves the rigidbodies, then sends OnTriggerEnter (new contact) or OnTriggerStay to both sides.</summary>
        internal static void Step()
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
                body.Integrate(fixedStep);
            var cols = Colliders();
            var bounds = cols.Select(c => c.WorldBounds).ToArray();
            var bodies = cols.Select(c => c.attachedRigidbody).ToArray();
            var now = new HashSet<(int, int)>();
            var messages = new List<(Collider, Rigidbody, Collider, string)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    // Pairs with no trigger are skipped, so solid colliders never block or push
                    // each other and no OnCollisionEnter is sent, unlike Unity.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (bodies[i] == null && bodies[j] == null || bodies[i] != null && bodies[i] == bodies[j]) continue;
                    if (!Overlap(bounds[i], bounds[j])) continue;
                    var key = a.id < b.id ? (a.id, b.id) : (b.id, a.id);
                    now.Add(key);
                    string message = contacts.Contains(key) ? "OnTriggerStay" : "OnTriggerEnter";
                    messages.Add((a, bodies[i], b, message));
                    messages.Add((b, bodies[j], a, message));
                }
            // Contacts that end are dropped without a message: no OnTriggerExit is sent, unlike
            // Unity.
            contacts = now;
            foreach (var (self, body, other, message) in messages)
            {
                Deliver(self.gameObject, other, message);
                if (body != null && body.gameObject != self.gameObject) Deliver(body.gameObject, other, message);
            }
        }

        static void Deliver(GameObject go, Collider other, string message)
        {
            if (go.destroyed || other.destroyed || !go.activeInHierarchy) return;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList()) Engine.Send(b, message, other);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = maxDistance;
            foreach (var c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                // A rotated box is tested by its axis-aligned bounds, so a ray can hit here where
                // Unity's oriented box would be missed.
                Bounds b = c.WorldBounds;
                float near = 0, far = best;
                bool hit = true;
                for (int axis = 0; axis < 3 && hit; axis++)
                {
                    float o = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
                    float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
                    float lo = axis == 0 ? b.min.x : axis == 1 ? b.min.y : b.min.z;
                    float hi = axis == 0 ? b.max.x : axis == 1 ? b.max.y : b.max.z;
                    if (Math.Abs(d) < 1e-7f) { hit = o > lo && o < hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    hit = near <= far;
                }
                if (hit && near > 0 && near < best)
                {
                    best = near;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * near, distance = near, collider = c };
                }
            }
            return hitInfo.collider != null;
        }
    }

    public struct LayerMask
    {
        internal static readonly string[] names = new string[32];
        static LayerMask() { names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI"; }

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames) => layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l);
    }
}
