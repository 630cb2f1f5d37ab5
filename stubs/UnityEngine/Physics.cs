// Stand-in for the Unity engine's physics (UnityEngine), not Unity itself and no physics engine: a
// Rigidbody moves its object by its velocity each fixed step; colliders are axis-aligned boxes; when
// two start, keep or stop overlapping and one has a Rigidbody, both objects get OnTriggerEnter/Stay/
// Exit (one of them a trigger) or OnCollisionEnter/Stay/Exit. No collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyInterpolation
    {
        None, Interpolate
    }

    public enum ForceMode
    {
        Force, Acceleration, Impulse
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool isKinematic;
        public RigidbodyInterpolation interpolation;
        Vector3 m_Velocity;
        bool sleeping;

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set
            {
                m_Velocity = value;
                if (value != Vector3.zero)
                    sleeping = false;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float dt = mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.fixedDeltaTime : 1f;
            float perMass = mode == ForceMode.Force || mode == ForceMode.Impulse ? 1f / mass : 1f;
            velocity += force * (dt * perMass);
        }

        public void Sleep()
        {
            sleeping = true;
            m_Velocity = Vector3.zero;
        }

        public void WakeUp()
        {
            sleeping = false;
        }

        public bool IsSleeping()
        {
            return sleeping;
        }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        public Vector3 center;

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        /// <summary>The world box this collider covers.</summary>
        public abstract Bounds bounds { get; }

        protected Bounds WorldBox(Vector3 halfSize)
        {
            Vector3 c = transform.TransformPoint(center);
            Vector3 s = transform.lossyScale;
            Vector3 h = new Vector3(Math.Abs(halfSize.x * s.x), Math.Abs(halfSize.y * s.y), Math.Abs(halfSize.z * s.z));
            Vector3 ax = transform.right * h.x, ay = transform.up * h.y, az = transform.forward * h.z;
            Vector3 e = new Vector3(
                Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new Bounds(c, e * 2f);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get { return WorldBox(size * 0.5f); }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
            }
        }
    }

    public class WheelCollider : Collider
    {
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * radius)); }
        }

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider thisCollider;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;

        public Rigidbody rigidbody
        {
            get { return collider.attachedRigidbody; }
        }
    }

    public struct LayerMask
    {
        internal static readonly string[] names = new string[32];
        int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator LayerMask(int mask)
        {
            return new LayerMask { m_Mask = mask };
        }

        /// <summary>The index of a layer by the name the project gave it, -1 for none.</summary>
        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
                if (NameToLayer(n) >= 0)
                    mask |= 1 << NameToLayer(n);
            return mask;
        }
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            touching.Clear();
        }

        static List<Collider> Colliders()
        {
            List<Collider> all = new List<Collider>();
            foreach (GameObject go in Engine.Live())
                if (go.activeInHierarchy)
                    foreach (Collider c in go.GetComponents<Collider>())
                        if (c.enabled)
                            all.Add(c);
            return all;
        }

        internal static void Step(float dt)
        {
            foreach (GameObject go in Engine.Live())
            {
                Rigidbody body = go.activeInHierarchy ? go.GetComponent<Rigidbody>() : null;
                if (body != null && !body.isKinematic && !body.IsSleeping())
                    body.transform.position += body.velocity * dt;
            }

            List<Collider> all = Colliders();
            Bounds[] boxes = new Bounds[all.Count];
            Rigidbody[] bodies = new Rigidbody[all.Count];
            for (int i = 0; i < all.Count; i++)
            {
                boxes[i] = all[i].bounds;
                bodies[i] = all[i].attachedRigidbody;
            }
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    if ((bodies[i] == null && bodies[j] == null) || bodies[i] == bodies[j] || !boxes[i].Intersects(boxes[j]))
                        continue;
                    (Collider, Collider) pair = (all[i], all[j]);
                    now.Add(pair);
                    string phase = touching.Remove(pair) ? "Stay" : "Enter";
                    Report(all[i], all[j], bodies[i], bodies[j], boxes[i], boxes[j], phase);
                }
            foreach ((Collider a, Collider b) in touching)
                if (a && b && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy && a.enabled && b.enabled)
                    Report(a, b, a.attachedRigidbody, b.attachedRigidbody, a.bounds, b.bounds, "Exit");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Report(Collider a, Collider b, Rigidbody bodyA, Rigidbody bodyB, Bounds boxA, Bounds boxB, string phase)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Tell(a, bodyA, "OnTrigger" + phase, b);
                Tell(b, bodyB, "OnTrigger" + phase, a);
                return;
            }
            Tell(a, bodyA, "OnCollision" + phase, Contact(a, b, boxA, boxB));
            Tell(b, bodyB, "OnCollision" + phase, Contact(b, a, boxB, boxA));
        }

        static void Tell(Collider self, Rigidbody body, string message, object arg)
        {
            Engine.SendToObject(self.gameObject, message, arg);
            if (body != null && body.gameObject != self.gameObject)
                Engine.SendToObject(body.gameObject, message, arg);
        }

        /// <summary>What 'self' is told of touching 'other': the contact point in the middle of the overlap,
        /// its normal pointing from the other towards self along the axis of least overlap.</summary>
        static Collision Contact(Collider self, Collider other, Bounds selfBox, Bounds otherBox)
        {
            Vector3 lo = new Vector3(Math.Max(selfBox.min.x, otherBox.min.x), Math.Max(selfBox.min.y, otherBox.min.y), Math.Max(selfBox.min.z, otherBox.min.z));
            Vector3 hi = new Vector3(Math.Min(selfBox.max.x, otherBox.max.x), Math.Min(selfBox.max.y, otherBox.max.y), Math.Min(selfBox.max.z, otherBox.max.z));
            Vector3 overlap = hi - lo;
            Vector3 away = selfBox.center - otherBox.center;
            Vector3 normal;
            if (overlap.x <= overlap.y && overlap.x <= overlap.z)
                normal = new Vector3(Math.Sign(away.x) >= 0 ? 1 : -1, 0, 0);
            else if (overlap.z <= overlap.y)
                normal = new Vector3(0, 0, Math.Sign(away.z) >= 0 ? 1 : -1);
            else
                normal = new Vector3(0, Math.Sign(away.y) >= 0 ? 1 : -1, 0);
            return new Collision
            {
                collider = other,
                contacts = new[] { new ContactPoint { point = (lo + hi) * 0.5f, normal = normal, thisCollider = self } }
            };
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool hit = false;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                Bounds box = c.bounds;
                float distance;
                if (box.Contains(ray.origin) || !box.IntersectRay(ray, out distance) || distance > maxDistance)
                    continue;
                if (!hit || distance < hitInfo.distance)
                {
                    hit = true;
                    hitInfo = new RaycastHit { collider = c, distance = distance };
                }
            }
            return hit;
        }

        public static bool Raycast(Ray ray, float maxDistance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, maxDistance, layerMask);
        }
    }
}
