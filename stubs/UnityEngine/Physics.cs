// Stand-in for the Unity engine (UnityEngine): plain physics. Colliders are boxes; a non-kinematic rigidbody moves by its
// velocity (no gravity, no response); the step sends trigger and collision messages; raycasts hit the nearest box.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                Rigidbody body = null;
                for (Transform t = transform; t != null && body == null; t = t.parent) body = t.GetComponent<Rigidbody>();
                return body;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The box becomes the world-axis-aligned bounds of its eight transformed corners, so a
        /// rotated box reaches further than Unity's oriented box collider.
        /// </summary>
        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int corner = 0; corner < 8; corner++)
            {
                Vector3 local = center + Vector3.Scale(size * 0.5f, new Vector3((corner & 1) == 0 ? -1 : 1, (corner & 2) == 0 ? -1 : 1, (corner & 4) == 0 ? -1 : 1));
                Vector3 p = transform.TransformPoint(local);
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
        }
    }

    /// <summary>
    /// Capsule and wheel colliders have no shape here, and only a BoxCollider takes part in
    /// raycasts and contacts, while in Unity these colliders are hit and collide too.
    /// </summary>
    public class CapsuleCollider : Collider { }
    public class WheelCollider : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 velocity = Vector3.zero;
        /// <summary>
        /// The step never applies angularVelocity, while Unity turns a non-kinematic body by it.
        /// </summary>
        public Vector3 angularVelocity = Vector3.zero;
        public bool isKinematic;

        public void AddForce(Vector3 force, ForceMode mode) { velocity += force; }
    }

    public enum ForceMode { VelocityChange }

    public struct RaycastHit
    {
        public float distance;
        public Collider collider;
    }

    public struct ContactPoint { public Vector3 point; }

    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
    }

    public static class Physics
    {
        internal static readonly HashSet<(BoxCollider, BoxCollider)> contacts = new HashSet<(BoxCollider, BoxCollider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, float.PositiveInfinity);
        }

        /// <summary>As in Unity, a collider that the ray starts inside is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float[] origin = Axes(ray.origin), direction = Axes(ray.direction);
            foreach (BoxCollider collider in Colliders())
            {
                collider.Bounds(out Vector3 minCorner, out Vector3 maxCorner);
                float[] min = Axes(minCorner), max = Axes(maxCorner);
                float near = 0f, far = maxDistance;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    inside &= origin[i] > min[i] && origin[i] < max[i];
                    if (Mathf.Abs(direction[i]) < 1e-8f)
                    {
                        if (origin[i] < min[i] || origin[i] > max[i]) far = -1f;
                        continue;
                    }
                    float t1 = (min[i] - origin[i]) / direction[i], t2 = (max[i] - origin[i]) / direction[i];
                    near = Mathf.Max(near, Mathf.Min(t1, t2));
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                }
                if (!inside && near <= far && (hitInfo.collider == null || near < hitInfo.distance))
                    hitInfo = new RaycastHit { distance = near, collider = collider };
            }
            return hitInfo.collider != null;
        }

        static float[] Axes(Vector3 v) { return new[] { v.x, v.y, v.z }; }

        static List<BoxCollider> Colliders()
        {
            List<BoxCollider> colliders = new List<BoxCollider>();
            foreach (GameObject go in Host.objects)
                if (go.inScene && go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is BoxCollider box && box.enabled && !c.destroyed) colliders.Add(box);
            return colliders;
        }

        internal static void Step(float deltaTime)
        {
            foreach (GameObject go in Host.objects.ToArray())
            {
                if (!go.inScene || !go.activeInHierarchy) continue;
                Rigidbody body = go.GetComponent<Rigidbody>();
                if (body != null && !body.isKinematic) go.transform.position += body.velocity * deltaTime;
                Animator animator = go.GetComponent<Animator>();
                if (animator != null && animator.enabled) animator.RootMotion(deltaTime);
            }

            List<BoxCollider> colliders = Colliders();
            HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider a = colliders[i], b = colliders[j];
                    Rigidbody bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool moving = (bodyA != null && !bodyA.isKinematic) || (bodyB != null && !bodyB.isKinematic);
                    if (bodyA == bodyB || !(trigger || moving)) continue;
                    a.Bounds(out Vector3 minA, out Vector3 maxA);
                    b.Bounds(out Vector3 minB, out Vector3 maxB);
                    Vector3 low = new Vector3(Mathf.Max(minA.x, minB.x), Mathf.Max(minA.y, minB.y), Mathf.Max(minA.z, minB.z));
                    Vector3 high = new Vector3(Mathf.Min(maxA.x, maxB.x), Mathf.Min(maxA.y, maxB.y), Mathf.Min(maxA.z, maxB.z));
                    if (low.x >= high.x || low.y >= high.y || low.z >= high.z) continue;
                    touching.Add((a, b));
                    if (contacts.Contains((a, b))) continue;
                    if (trigger)
                    {
                        Host.SendAll(a.gameObject, "OnTriggerEnter", b);
                        Host.SendAll(b.gameObject, "OnTriggerEnter", a);
                        continue;
                    }
                    Vector3 relative = (bodyA != null ? bodyA.velocity : Vector3.zero) - (bodyB != null ? bodyB.velocity : Vector3.zero);
                    ContactPoint[] points = { new ContactPoint { point = (low + high) * 0.5f } };
                    Host.SendAll(a.gameObject, "OnCollisionEnter", new Collision { collider = b, relativeVelocity = relative, contacts = points });
                    Host.SendAll(b.gameObject, "OnCollisionEnter", new Collision { collider = a, relativeVelocity = -relative, contacts = points });
                }

            // Only OnCollisionEnter is sent for collisions, and triggers get no OnTriggerStay,
            // while Unity also sends OnCollisionStay, OnCollisionExit and OnTriggerStay.
            foreach ((BoxCollider a, BoxCollider b) in contacts)
                if (!touching.Contains((a, b)) && (a.isTrigger || b.isTrigger))
                {
                    Host.SendAll(a.gameObject, "OnTriggerExit", b);
                    Host.SendAll(b.gameObject, "OnTriggerExit", a);
                }
            contacts.Clear();
            contacts.UnionWith(touching);
        }
    }
}
