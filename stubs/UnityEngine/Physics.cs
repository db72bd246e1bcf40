// Stand-in for Unity's physics (UnityEngine.PhysicsModule) and camera, plainly: bodies move in the
// table's plane (x, z), a SphereCollider is a circle of half the x scale, a BoxCollider a
// rectangle of its scale, and the camera looks straight down on the table.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        Vector3 v;
        bool asleep;
        Vector3? moveTo;
        public bool isKinematic;

        public Vector3 position { get => transform.position; set => transform.position = value; }

        /// <summary>A new velocity wakes the body.</summary>
        public Vector3 velocity
        {
            get => v;
            set { v = value; asleep = false; }
        }

        public void Sleep()
        {
            v = Vector3.zero;
            asleep = true;
        }

        public void WakeUp() => asleep = false;

        /// <summary>Moves the body to the position within the next physics step.</summary>
        public void MovePosition(Vector3 target) => moveTo = target;

        internal void Move(float dt)
        {
            if (moveTo.HasValue)
            {
                v = (moveTo.Value - position) / dt;
                position = moveTo.Value;
                moveTo = null;
            }
            else if (isKinematic) v = Vector3.zero;
            else if (!asleep) position += v * dt;
        }
    }

    public abstract class Collider : Component
    {
        /// <summary>Whether the height y is within the collider's own height (its y scale).</summary>
        internal bool Level(float y) => Math.Abs(y - transform.position.y) < transform.localScale.y / 2;
        /// <summary>Whether a circle at p of radius r, moving at v, touches this collider, where, and the normal towards p.</summary>
        internal abstract bool Contact(Vector3 p, float r, Vector3 v, out Vector3 point, out Vector3 normal);
        internal abstract bool Raycast(Ray ray, out float distance);
    }

    public class SphereCollider : Collider
    {
        internal float radius => transform.localScale.x / 2;

        internal override bool Contact(Vector3 p, float r, Vector3 v, out Vector3 point, out Vector3 normal)
        {
            // Swept over the step: where this circle, moving relative to the body, first touched it.
            Vector3 c = transform.position, move = ((GetComponent<Rigidbody>()?.velocity ?? Vector3.zero) - v) * Engine.FixedStep;
            Vector3 f = new Vector3(p.x - c.x + move.x, 0, p.z - c.z + move.z), m = new Vector3(move.x, 0, move.z);
            float a = Vector3.Dot(m, m), b = -2 * Vector3.Dot(f, m), reach = (r + radius) * (r + radius), k = Vector3.Dot(f, f) - reach;
            float t = k <= 0 ? (Vector3.Dot(f - m, f - m) < reach ? 1 : 2) : a == 0 || b * b < 4 * a * k ? 2 : (-b - Mathf.Sqrt(b * b - 4 * a * k)) / (2 * a);
            Vector3 d = f - m * t;
            normal = d.magnitude > 0 ? d / d.magnitude : new Vector3(0, 0, c.z > 0 ? -1 : 1);
            point = c + normal * radius;
            return t >= 0 && t <= 1;
        }

        internal override bool Raycast(Ray ray, out float distance)
        {
            Vector3 oc = ray.origin - transform.position;
            float b = Vector3.Dot(oc, ray.direction), disc = b * b - Vector3.Dot(oc, oc) + radius * radius;
            distance = -b - Mathf.Sqrt(Math.Max(disc, 0));
            return disc >= 0 && distance >= 0;
        }
    }

    public class BoxCollider : Collider
    {
        internal override bool Contact(Vector3 p, float r, Vector3 v, out Vector3 point, out Vector3 normal)
        {
            Vector3 c = transform.position, h = transform.localScale / 2;
            point = new Vector3(Math.Clamp(p.x, c.x - h.x, c.x + h.x), c.y, Math.Clamp(p.z, c.z - h.z, c.z + h.z));
            Vector3 d = new Vector3(p.x - point.x, 0, p.z - point.z);
            if (d.magnitude > 0)
            {
                normal = d / d.magnitude;
                return d.magnitude < r;
            }
            // The centre is inside: out through the nearest side.
            float[] gaps = { c.x + h.x - p.x, p.x - (c.x - h.x), c.z + h.z - p.z, p.z - (c.z - h.z) };
            int side = Array.IndexOf(gaps, gaps.Min());
            normal = new[] { new Vector3(1, 0, 0), new Vector3(-1, 0, 0), new Vector3(0, 0, 1), new Vector3(0, 0, -1) }[side];
            point = side < 2 ? new Vector3(c.x + normal.x * h.x, c.y, p.z) : new Vector3(p.x, c.y, c.z + normal.z * h.z);
            return true;
        }

        internal override bool Raycast(Ray ray, out float distance)
        {
            Vector3 c = transform.position, h = transform.localScale / 2;
            float near = 0, far = float.MaxValue;
            float[] o = { ray.origin.x - c.x, ray.origin.y - c.y, ray.origin.z - c.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z }, e = { h.x, h.y, h.z };
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0)
                {
                    if (Math.Abs(o[i]) > e[i]) { distance = 0; return false; }
                    continue;
                }
                float t1 = (-e[i] - o[i]) / d[i], t2 = (e[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction / direction.magnitude; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public static class LayerMask
    {
        static readonly string[] names = new string[32];

        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(n => Array.IndexOf(names, n)).Where(i => i >= 0).Aggregate(0, (mask, i) => mask | 1 << i);

        /// <summary>Names a layer, as the project's settings do; the start names its own.</summary>
        public static void SetLayerName(int layer, string name) => names[layer] = name;
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        /// <summary>The nearest collider on the mask's layers along the ray, within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit { distance = float.MaxValue };
            foreach (Collider c in Engine.Active<Collider>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
                if (c.Raycast(ray, out float d) && d <= maxDistance && d < hit.distance)
                    hit = new RaycastHit { point = ray.origin + ray.direction * d, distance = d, collider = c };
            return hit.collider != null;
        }

        /// <summary>
        /// One fixed step: bodies move, then a body that isn't kinematic and touches another collider
        /// is pushed out and bounces off it, the other's own speed added; each new contact sends
        /// OnCollisionEnter to the behaviours on both objects.
        /// </summary>
        internal static void Step()
        {
            float dt = Engine.FixedStep;
            List<Rigidbody> bodies = Engine.Active<Rigidbody>();
            foreach (Rigidbody b in bodies) b.Move(dt);
            var now = new HashSet<(Collider, Collider)>();
            foreach (Rigidbody b in bodies.Where(b => !b.isKinematic))
            {
                SphereCollider me = b.GetComponent<SphereCollider>();
                if (me == null) continue;
                foreach (Collider other in Engine.Active<Collider>().Where(c => c.gameObject != b.gameObject && c.Level(b.position.y)))
                {
                    Vector3 p = b.position;
                    if (!other.Contact(p, me.radius, b.velocity, out Vector3 q, out Vector3 n)) continue;
                    b.position = new Vector3(q.x, p.y, q.z) + n * me.radius;
                    Vector3 ov = other.GetComponent<Rigidbody>()?.velocity ?? Vector3.zero, v = b.velocity;
                    if (Vector3.Dot(v - ov, n) < 0) b.velocity = v - n * (2 * Vector3.Dot(v, n)) + ov;
                    now.Add((me, other));
                    if (contacts.Contains((me, other))) continue;
                    foreach (var (self, them) in new[] { (b.gameObject, other.gameObject), (other.gameObject, b.gameObject) })
                        foreach (MonoBehaviour m in self.components.OfType<MonoBehaviour>())
                            m.Send("OnCollisionEnter", new Collision { gameObject = them, contacts = new[] { new ContactPoint { point = q } } });
                }
            }
            contacts = now;
        }
    }

    /// <summary>Looks straight down on the table: the 720 x 1280 screen shows 2 * orthographicSize units of z.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 32;

        public static Camera main => Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault();

        public Ray ScreenPointToRay(Vector3 pixel)
        {
            float unitsPerPixel = 2 * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Ray(new Vector3(c.x + (pixel.x - Screen.width / 2f) * unitsPerPixel, c.y, c.z + (pixel.y - Screen.height / 2f) * unitsPerPixel), new Vector3(0, -1, 0));
        }
    }
}
