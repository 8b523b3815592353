// Stand-in for Unity's physics, kept plain: axis-aligned boxes around transforms, rigidbodies that
// move by their velocity, fall with gravity and rest on solid boxes, trigger and collision messages,
// and raycasts against the boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112 }

    public class Collider : Component
    {
        /// <summary>
        /// Boxes stay axis-aligned and ignore the transform's rotation and scale, unlike Unity's
        /// box colliders.
        /// </summary>
        public Vector3 size = Vector3.one;
        public bool isTrigger;

        internal Vector3 min { get { return transform.position - size / 2; } }
        internal Vector3 max { get { return transform.position + size / 2; } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        public float angularDrag = 0.05f;
        public RigidbodyInterpolation interpolation;
        internal Vector3 force;
        internal HashSet<Collider> touching = new HashSet<Collider>(), inside = new HashSet<Collider>();

        // A force in newtons on a body of mass 1, applied over the next physics step.
        public void AddForce(Vector3 f) { force += f; }
    }

    /// <summary>
    /// An empty class with none of Unity's 2D physics.
    /// </summary>
    public class Rigidbody2D : Component { }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, maxDistance);
        }

        // Hits the nearest box in front of the origin; a box holding the origin is not hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            foreach (Collider c in Colliders())
            {
                float near = 0, far = maxDistance;
                Vector3 lo = c.min, hi = c.max;
                bool miss = false;
                for (int a = 0; a < 3 && !miss; a++)
                {
                    float o = Axis(ray.origin, a), d = Axis(ray.direction, a);
                    if (Math.Abs(d) < 1e-8f)
                    {
                        miss = o < Axis(lo, a) || o > Axis(hi, a);
                        continue;
                    }
                    float t1 = (Axis(lo, a) - o) / d, t2 = (Axis(hi, a) - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    miss = near > far;
                }
                if (miss || near <= 0 && Inside(ray.origin, ray.origin, c) || near >= hitInfo.distance) continue;
                hitInfo = new RaycastHit { collider = c, distance = near, point = ray.origin + ray.direction * near };
            }
            return hitInfo.collider != null;
        }

        static float Axis(Vector3 v, int a) { return a == 0 ? v.x : a == 1 ? v.y : v.z; }

        static List<Collider> Colliders()
        {
            return Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Collider>()).ToList();
        }

        // The box (or point) of a body at lo..hi overlaps collider c.
        static bool Inside(Vector3 lo, Vector3 hi, Collider c)
        {
            Vector3 a = c.min, b = c.max;
            return lo.x <= b.x && hi.x >= a.x && lo.y <= b.y && hi.y >= a.y && lo.z <= b.z && hi.z >= a.z;
        }

        internal static void Simulate(float dt)
        {
            List<Collider> colliders = Colliders();
            foreach (Rigidbody body in Engine.objects.ToArray().Where(go => go.activeInHierarchy)
                .Select(go => go.GetComponent<Rigidbody>()).Where(rb => rb != null).ToList())
            {
                Transform tr = body.transform;
                Collider own = body.GetComponent<Collider>();
                Vector3 half = own == null ? Vector3.zero : own.size / 2;
                Vector3 v = body.velocity + body.force * dt + (body.useGravity ? gravity * dt : Vector3.zero);
                body.force = Vector3.zero;
                Vector3 from = tr.position, to = from + v * dt;
                HashSet<Collider> touching = new HashSet<Collider>(), inside = new HashSet<Collider>();
                foreach (Collider c in colliders)
                {
                    if (IsWithin(c.transform, tr)) continue;
                    if (!Inside(to - half, to + half, c)) continue;
                    if (c.isTrigger)
                    {
                        inside.Add(c);
                        continue;
                    }
                    touching.Add(c);
                    if (from.y - half.y >= c.max.y - 0.01f && v.y <= 0)
                    {
                        to.y = c.max.y + half.y;
                        v.y = 0;
                    }
                    else
                    {
                        to = new Vector3(from.x, to.y, from.z);
                        v = new Vector3(0, v.y, 0);
                    }
                }
                tr.position = to;
                body.velocity = v;
                // OnCollisionEnter gets null, while Unity passes a Collision. Only the moving
                // body's scripts are told, while Unity messages both sides.
                foreach (Collider c in touching.Except(body.touching).ToList()) Message(body, "OnCollisionEnter", null);
                foreach (Collider c in inside.Except(body.inside).ToList()) Message(body, "OnTriggerEnter", c);
                body.touching = touching;
                body.inside = inside;
            }
        }

        static bool IsWithin(Transform t, Transform top)
        {
            for (; !ReferenceEquals(t, null); t = t.parent) if (t == top) return true;
            return false;
        }

        static void Message(Rigidbody body, string name, Collider c)
        {
            foreach (MonoBehaviour b in body.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (b.enabled && !b.destroyed) Engine.Call(b, name, c);
        }
    }
}
