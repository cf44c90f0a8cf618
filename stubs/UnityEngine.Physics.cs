// Stand-in for the Unity 5 engine (UnityEngine): rigid bodies with gravity, box colliders with
// trigger entry and ray casts, and the navigation agent that walks straight to its destination.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
        public Vector3 velocity { get; set; }
        Vector3 force;

        /// <summary>
        /// Forces here act with no mass and are cleared after one step, whereas Unity's default
        /// ForceMode.Force divides by the body's mass.
        /// </summary>
        public void AddForce(Vector3 f) { force += f; }

        internal void Integrate(float dt)
        {
            if (isKinematic) { force = Vector3.zero; return; }
            velocity += ((useGravity ? Physics.gravity : Vector3.zero) + force) * dt;
            force = Vector3.zero;
            transform.position += velocity * dt;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        internal virtual bool Raycast(Ray ray, out float distance) { distance = 0; return false; }
        internal virtual void Bounds(out Vector3 min, out Vector3 max) { min = max = transform.position; }
        internal Rigidbody body
        {
            get
            {
                for (Transform t = transform; !(t is null); t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r) return r;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        Vector3 HalfSize()
        {
            Vector3 s = transform.lossyScale;
            return new Vector3(Mathf.Abs(s.x * size.x), Mathf.Abs(s.y * size.y), Mathf.Abs(s.z * size.z)) * 0.5f;
        }

        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.position, h = HalfSize();
            Quaternion r = transform.rotation;
            Vector3 ax = r * Vector3.right, ay = r * Vector3.up, az = r * Vector3.forward;
            Vector3 e = new Vector3(
                Mathf.Abs(ax.x) * h.x + Mathf.Abs(ay.x) * h.y + Mathf.Abs(az.x) * h.z,
                Mathf.Abs(ax.y) * h.x + Mathf.Abs(ay.y) * h.y + Mathf.Abs(az.y) * h.z,
                Mathf.Abs(ax.z) * h.x + Mathf.Abs(ay.z) * h.y + Mathf.Abs(az.z) * h.z);
            min = c - e;
            max = c + e;
        }

        internal override bool Raycast(Ray ray, out float distance)
        {
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 o = inv * (ray.origin - transform.position), d = inv * ray.direction, h = HalfSize();
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { h.x, h.y, h.z };
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(ds[i]) < 1e-8f)
                {
                    if (os[i] < -hs[i] || os[i] > hs[i]) return false;
                    continue;
                }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far && near >= 0;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<long> touching = new HashSet<long>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance, d;
            foreach (Collider c in Engine.Colliders().ToList())
            {
                if (c.Raycast(ray, out d) && d <= best)
                {
                    best = d;
                    hitInfo = new RaycastHit { collider = c };
                }
            }
            return !(hitInfo.collider is null);
        }

        internal static void Simulate(List<Component> live)
        {
            if (Engine.frame <= 1) touching.Clear();
            float dt = Time.deltaTime;
            foreach (Rigidbody r in live.OfType<Rigidbody>()) r.Integrate(dt);
            foreach (NavMeshAgent a in live.OfType<NavMeshAgent>()) a.Move(dt);
            List<Collider> colliders = live.OfType<Collider>().ToList();
            List<Collider> triggers = colliders.Where(c => c.isTrigger).ToList();
            Dictionary<Collider, Rigidbody> bodies = colliders.ToDictionary(c => c, c => c.body);
            var now = new HashSet<long>();
            foreach (Collider a in colliders)
            {
                Rigidbody body = bodies[a];
                if (body == null) continue;
                Vector3 amin, amax, bmin, bmax;
                a.Bounds(out amin, out amax);
                foreach (Collider b in a.isTrigger ? colliders : triggers)
                {
                    if (b == a || bodies[b] == body) continue;
                    b.Bounds(out bmin, out bmax);
                    // Overlap is tested on world-aligned boxes around each collider, so rotated
                    // boxes can touch sooner than under Unity's exact shape test.
                    if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y || amin.z > bmax.z || bmin.z > amax.z) continue;
                    long key = Math.Min(a.id, b.id) * 4294967296L + Math.Max(a.id, b.id);
                    if (!now.Add(key) || touching.Contains(key)) continue;
                    // Only entry is reported. Unlike Unity, this stub sends no OnTriggerStay,
                    // OnTriggerExit or collision messages.
                    Enter(a, b);
                    Enter(b, a);
                }
            }
            touching = now;
        }

        static void Enter(Collider self, Collider other)
        {
            if (self.destroyed || other.destroyed) return;
            foreach (MonoBehaviour mb in self.gameObject.GetComponents<MonoBehaviour>())
                if (mb.awoken) Engine.Send(mb, "OnTriggerEnter", other);
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public Vector3 destination { get; private set; }
        public bool hasPath { get; private set; }
        bool isStopped;

        public bool SetDestination(Vector3 target)
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            destination = target;
            hasPath = true;
            return true;
        }
        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }
        public void ResetPath() { hasPath = false; }
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; hasPath = false; return true; }

        internal void Move(float dt)
        {
            if (!enabled || !hasPath || isStopped) return;
            // The agent slides straight to the destination at full speed, with no path round
            // obstacles, no acceleration and no stopping distance, unlike Unity's agent.
            transform.position = Vector3.MoveTowards(transform.position, destination, speed * dt);
            if (Vector3.Distance(transform.position, destination) <= 1e-3f) hasPath = false;
        }
    }
}
