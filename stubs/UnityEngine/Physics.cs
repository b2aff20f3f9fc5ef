// Stand-in for the Unity engine's physics: a plain step, not a physics engine. Bodies fall, drag,
// keep their constraints, move and turn about Z; colliders are world-axis boxes; a moving body is
// pushed out of static or kinematic boxes; joints share velocity and break on hard hits; hinge
// motors turn and roll. Trigger and collision messages as Unity sends them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7;
        public bool useGravity = true, isKinematic;
        public RigidbodyConstraints constraints;
        public RigidbodyInterpolation interpolation;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        internal bool Dynamic { get { return !isKinematic && gameObject.activeInHierarchy; } }

        static float Scale(ForceMode mode, float mass)
        {
            switch (mode)
            {
                case ForceMode.Force: return Time.fixedDeltaTime / mass;
                case ForceMode.Acceleration: return Time.fixedDeltaTime;
                case ForceMode.Impulse: return 1f / mass;
                default: return 1f;
            }
        }
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) velocity += force * Scale(mode, mass);
        }
        /// <summary>Also turns the body: torque = (r × F).z.</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 point, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(0, 0, Vector3.Cross(point - position, force).z, mode);
        }
        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) angularVelocity += new Vector3(x, y, z) * Scale(mode, mass);
        }
        /// <summary>Falls off linearly to nothing at the radius.</summary>
        public void AddExplosionForce(float force, Vector3 center, float radius)
        {
            Vector3 d = position - center;
            float falloff = radius > 0 ? 1 - d.magnitude / radius : 0;
            if (falloff > 0) AddForce(d.normalized * force * falloff);
        }
        public void MovePosition(Vector3 target)
        {
            if (isKinematic) velocity = (target - position) / Time.fixedDeltaTime;
            position = target;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; !ReferenceEquals(t, null); t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }
        internal virtual bool Bounds(out Vector3 min, out Vector3 max) { min = max = transform.position; return false; }
    }

    /// <summary>A world-axis box, scaled by the object's scale.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override bool Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.position + Vector3.Scale(center, s);
            Vector3 half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
            min = c - half;
            max = c + half;
            return true;
        }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public float breakForce = float.PositiveInfinity, breakTorque = float.PositiveInfinity;
        public bool enablePreprocessing = true;
        public Vector3 anchor;
        internal bool broken;
    }
    public class FixedJoint : Joint { }
    public struct JointSpring { public float spring, damper, targetPosition; }
    public struct JointMotor { public float targetVelocity, force; public bool freeSpin; }
    /// <summary>Springs have no effect here; the motor turns the body.</summary>
    public class HingeJoint : Joint
    {
        public JointSpring spring;
        public bool useSpring;
        public JointMotor motor;
        public bool useMotor;
        public float angle
        {
            get
            {
                float other = connectedBody == null ? 0 : connectedBody.transform.eulerAngles.z;
                float a = (transform.eulerAngles.z - other) % 360f;
                return a > 180 ? a - 360 : a < -180 ? a + 360 : a;
            }
        }
    }

    public struct ContactPoint { public Vector3 point, normal; }
    public class Collision
    {
        public GameObject gameObject;
        public Transform transform;
        public Collider collider;
        public Rigidbody rigidbody;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
    }
    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static Dictionary<(Collider, Collider), Collision[]> touching = new Dictionary<(Collider, Collider), Collision[]>();
        static HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            ignored.Clear(); touching.Clear(); triggers.Clear();
            gravity = new Vector3(0, -9.81f, 0);
        }
        static (int, int) Key(Collider a, Collider b) { return a.instanceId < b.instanceId ? (a.instanceId, b.instanceId) : (b.instanceId, a.instanceId); }
        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ignore) ignored.Add(Key(a, b)); else ignored.Remove(Key(a, b));
        }

        static List<Collider> Live()
        {
            return Engine.components.OfType<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
        }
        static float BoxDistance(Vector3 p, Vector3 min, Vector3 max)
        {
            float dx = Math.Max(Math.Max(min.x - p.x, 0), p.x - max.x);
            float dy = Math.Max(Math.Max(min.y - p.y, 0), p.y - max.y);
            float dz = Math.Max(Math.Max(min.z - p.z, 0), p.z - max.z);
            return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }
        /// <summary>Every box touching the sphere, triggers included.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Live().Where(c => c.Bounds(out Vector3 min, out Vector3 max) && BoxDistance(position, min, max) <= radius).ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = -1)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }
        /// <summary>A box that holds the origin is not hit, as in Unity.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            Vector3 d = direction.normalized;
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.Bounds(out Vector3 min, out Vector3 max)) continue;
                if (BoxDistance(origin, min, max) == 0) continue;
                float near = 0, far = maxDistance;
                if (Slab(origin.x, d.x, min.x, max.x, ref near, ref far) && Slab(origin.y, d.y, min.y, max.y, ref near, ref far)
                    && Slab(origin.z, d.z, min.z, max.z, ref near, ref far))
                    hits.Add(new RaycastHit { collider = c, distance = near, point = origin + d * near });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
        static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-8f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }

        static int Depth(Transform t) { int d = 0; for (; !ReferenceEquals(t.parent, null); t = t.parent) d++; return d; }
        static bool Live(Joint j)
        {
            return !j.broken && j.gameObject.activeInHierarchy && (ReferenceEquals(j.connectedBody, null) || j.connectedBody);
        }

        internal static void Step(float dt)
        {
            List<Rigidbody> bodies = Engine.components.OfType<Rigidbody>().Where(b => b.Dynamic).OrderBy(b => Depth(b.transform)).ToList();
            List<Joint> joints = Engine.components.OfType<Joint>().Where(Live).ToList();
            foreach (Rigidbody b in bodies)
            {
                if (b.useGravity) b.velocity += gravity * dt;
                b.velocity *= Math.Max(0, 1 - b.drag * dt);
                b.angularVelocity *= Math.Max(0, 1 - b.angularDrag * dt);
            }
            foreach (HingeJoint h in joints.OfType<HingeJoint>())
            {
                Rigidbody b = h.GetComponent<Rigidbody>();
                if (h.useMotor && b != null && b.Dynamic)
                    b.angularVelocity.z = Mathf.MoveTowards(b.angularVelocity.z, h.motor.targetVelocity * Mathf.Deg2Rad, h.motor.force * dt / b.mass);
            }
            for (int pass = 0; pass < 3; pass++)
                foreach (Joint j in joints) Couple(j);
            foreach (Rigidbody b in bodies)
            {
                Constrain(b);
                b.position += b.velocity * dt;
                b.transform.rotation = Quaternion.Euler(0, 0, b.angularVelocity.z * Mathf.Rad2Deg * dt) * b.transform.rotation;
            }
            Collide(dt);
            foreach (Rigidbody b in Engine.components.OfType<Rigidbody>().Where(b => b.isKinematic)) b.velocity = Vector3.zero;
        }

        /// <summary>An unbroken joint moves its body and its connected body with their mass-weighted mean velocity.</summary>
        static void Couple(Joint j)
        {
            Rigidbody a = j.GetComponent<Rigidbody>(), b = j.connectedBody;
            if (a == null || !a.Dynamic) return;
            bool both = b != null && b.Dynamic;
            Vector3 v = b == null ? Vector3.zero : both ? (a.velocity * a.mass + b.velocity * b.mass) / (a.mass + b.mass) : b.velocity;
            a.velocity = v;
            if (both) b.velocity = v;
            if (!(j is FixedJoint)) return;
            Vector3 w = b == null ? Vector3.zero : both ? (a.angularVelocity * a.mass + b.angularVelocity * b.mass) / (a.mass + b.mass) : b.angularVelocity;
            a.angularVelocity = w;
            if (both) b.angularVelocity = w;
        }
        static void Constrain(Rigidbody b)
        {
            RigidbodyConstraints c = b.constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) b.velocity.x = 0;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) b.velocity.y = 0;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) b.velocity.z = 0;
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) b.angularVelocity.x = 0;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) b.angularVelocity.y = 0;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) b.angularVelocity.z = 0;
            b.angularVelocity.z = Mathf.Clamp(b.angularVelocity.z, -b.maxAngularVelocity, b.maxAngularVelocity);
        }

        static void Collide(float dt)
        {
            List<Collider> live = Live();
            Dictionary<(Collider, Collider), Collision[]> nowTouching = new Dictionary<(Collider, Collider), Collision[]>();
            HashSet<(Collider, Collider)> nowTriggers = new HashSet<(Collider, Collider)>();
            List<(Joint, float)> breaks = new List<(Joint, float)>();
            for (int i = 0; i < live.Count; i++)
                for (int k = i + 1; k < live.Count; k++)
                {
                    Collider a = live[i], b = live[k];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra != null && ra == rb) || ignored.Contains(Key(a, b)) || !Overlap(a, b, out _, out _)) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (ra != null || rb != null) nowTriggers.Add((a, b));
                        continue;
                    }
                    bool aMoves = ra != null && !ra.isKinematic, bMoves = rb != null && !rb.isKinematic;
                    if (aMoves == bMoves) continue;
                    Collider mover = aMoves ? a : b, still = aMoves ? b : a;
                    Collision[] sides = Resolve(mover, still, breaks);
                    nowTouching[(a, b)] = aMoves ? sides : new[] { sides[1], sides[0] };
                }
            foreach ((Joint joint, float force) in breaks)
            {
                if (joint.broken) continue;
                joint.broken = true;
                joint.gameObject.SendMessage("OnJointBreak", force);
                Object.Destroy(joint);
            }
            foreach ((Collider a, Collider b) in nowTriggers)
            {
                string m = triggers.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
                Message(a, m, b);
                Message(b, m, a);
            }
            foreach ((Collider a, Collider b) in triggers.Where(p => !nowTriggers.Contains(p)))
            {
                Message(a, "OnTriggerExit", b);
                Message(b, "OnTriggerExit", a);
            }
            foreach (KeyValuePair<(Collider, Collider), Collision[]> pair in nowTouching)
            {
                string m = touching.ContainsKey(pair.Key) ? "OnCollisionStay" : "OnCollisionEnter";
                Message(pair.Key.Item1, m, pair.Value[0]);
                Message(pair.Key.Item2, m, pair.Value[1]);
            }
            foreach (KeyValuePair<(Collider, Collider), Collision[]> pair in touching.Where(p => !nowTouching.ContainsKey(p.Key)))
            {
                Message(pair.Key.Item1, "OnCollisionExit", pair.Value[0]);
                Message(pair.Key.Item2, "OnCollisionExit", pair.Value[1]);
            }
            triggers = nowTriggers;
            touching = nowTouching;
        }
        static void Message(Collider c, string method, object arg)
        {
            if (c && c.gameObject.activeInHierarchy) Engine.Send(c.gameObject, method, new[] { arg });
        }
        static bool Overlap(Collider a, Collider b, out Vector3 min, out Vector3 max)
        {
            a.Bounds(out Vector3 amin, out Vector3 amax);
            b.Bounds(out Vector3 bmin, out Vector3 bmax);
            min = new Vector3(Math.Max(amin.x, bmin.x), Math.Max(amin.y, bmin.y), Math.Max(amin.z, bmin.z));
            max = new Vector3(Math.Min(amax.x, bmax.x), Math.Min(amax.y, bmax.y), Math.Min(amax.z, bmax.z));
            return min.x < max.x && min.y < max.y && min.z < max.z;
        }

        /// <summary>
        /// Pushes the moving body out along the shortest axis, takes its velocity into the box and
        /// keeps 0.9 of the rest, turning included; returns the Collision the mover receives, then the one the still side
        /// receives.
        /// </summary>
        static Collision[] Resolve(Collider mover, Collider still, List<(Joint, float)> breaks)
        {
            Rigidbody body = mover.attachedRigidbody, other = still.attachedRigidbody;
            Overlap(mover, still, out Vector3 min, out Vector3 max);
            mover.Bounds(out Vector3 mmin, out Vector3 mmax);
            still.Bounds(out Vector3 smin, out Vector3 smax);
            Vector3 mc = (mmin + mmax) * 0.5f, sc = (smin + smax) * 0.5f;
            float px = max.x - min.x, py = max.y - min.y;
            Vector3 normal = px < py ? new Vector3(mc.x >= sc.x ? 1 : -1, 0, 0) : new Vector3(0, mc.y >= sc.y ? 1 : -1, 0);
            Vector3 relative = body.velocity - (other == null ? Vector3.zero : other.velocity);
            ContactPoint[] contacts = { new ContactPoint { point = (min + max) * 0.5f, normal = normal } };

            body.position += normal * (px < py ? px : py);
            float into = Vector3.Dot(body.velocity, normal);
            Vector3 along = body.velocity - normal * into;
            body.velocity = along * 0.9f + (into > 0 ? normal * into : Vector3.zero);
            body.angularVelocity *= 0.9f;
            HingeJoint hinge = body.GetComponent<HingeJoint>();
            if (hinge != null && hinge.useMotor && !hinge.broken && mover is BoxCollider box)
                body.velocity.x = -body.angularVelocity.z * Math.Abs(box.size.y * box.transform.lossyScale.y) * 0.5f;

            float force = body.mass * relative.magnitude / Time.fixedDeltaTime;
            foreach (Joint j in body.GetComponents<Joint>())
                if (!j.broken && force > j.breakForce) breaks.Add((j, force));

            Collision toMover = new Collision { gameObject = still.gameObject, transform = still.transform, collider = still, rigidbody = other, relativeVelocity = relative, contacts = contacts };
            Collision toStill = new Collision { gameObject = mover.gameObject, transform = mover.transform, collider = mover, rigidbody = body, relativeVelocity = relative, contacts = contacts };
            return new[] { toMover, toStill };
        }
    }
}
