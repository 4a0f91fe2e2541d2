// Stand-in for Unity's Rigidbody, Rigidbody2D, Collision and ContactPoint (UnityEngine): bodies moved by velocity each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider otherCollider { get; set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// Only stored. The stub never turns the body by this value, whereas Unity rotates a
        /// dynamic body by its angular velocity.
        /// </summary>
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        [System.NonSerialized] HashSet<Collider> touching = new HashSet<Collider>();
        [System.NonSerialized] int lastFrame = -2;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            // The velocity changes at once. In Unity a force is applied during the next physics
            // step, so velocity read straight after AddForce still shows the old value.
            if (mode == ForceMode.Force) velocity += force * (Time.fixedDeltaTime / mass);
            else if (mode == ForceMode.Acceleration) velocity += force * Time.fixedDeltaTime;
            else if (mode == ForceMode.Impulse) velocity += force / mass;
            else velocity += force;
        }

        // Moves the transform by velocity (gravity added when used), then sends OnCollisionEnter
        // for each other collider whose box the body's boxes (or its path this frame) newly enter.
        internal override void EngineUpdate(float deltaTime)
        {
            if (isKinematic || deltaTime <= 0f) return;
            if (useGravity) velocity += Physics.gravity * deltaTime;
            Vector3 from = transform.position, to = from + velocity * deltaTime;
            // The body moves by the frame's time and is never stopped or pushed back by what it
            // touches. In Unity the fixed physics step resolves contacts, so a dynamic body does
            // not pass through colliders.
            transform.position = to;
            // A body that was not moved last frame (inactive, kinematic, pooled) starts touching nothing.
            if (touching == null || Time.frameCount != lastFrame + 1) touching = new HashSet<Collider>();
            lastFrame = Time.frameCount;
            List<Bounds> own = new List<Bounds>();
            Collider mine = null;
            foreach (Collider c in GetComponentsInChildren<Collider>())
            {
                if (!c.enabled || c.isTrigger || c.attachedRigidbody != this) continue;
                own.Add(c.bounds);
                if (mine == null) mine = c;
            }
            Vector3 step = to - from;
            HashSet<Collider> now = new HashSet<Collider>();
            foreach (Collider other in Physics.Live(Physics.CollisionMask(gameObject.layer)))
            {
                if (other.isTrigger || other.attachedRigidbody == this) continue;
                Bounds ob = other.bounds;
                RaycastHit h = new RaycastHit();
                bool hit = step.sqrMagnitude > 0f && Physics.Intersect(ob, from, step.normalized, step.magnitude, out h);
                Vector3 point = hit ? h.point : ob.ClosestPoint(to);
                foreach (Bounds b in own) hit |= b.Intersects(ob);
                if (!hit) continue;
                now.Add(other);
                if (touching.Contains(other)) continue;
                Vector3 n = (to - point).normalized;
                Collision col = new Collision();
                col.collider = other;
                col.relativeVelocity = velocity;
                col.contacts = new ContactPoint[] { new ContactPoint { point = point, normal = n, otherCollider = other } };
                // Only OnCollisionEnter is sent. Unity also sends OnCollisionStay while contact
                // lasts and OnCollisionExit when it ends.
                gameObject.SendMessage("OnCollisionEnter", col);
                if (other.attachedRigidbody == null && other.gameObject != gameObject)
                {
                    Collision back = new Collision();
                    back.collider = mine;
                    back.relativeVelocity = -velocity;
                    back.contacts = new ContactPoint[] { new ContactPoint { point = point, normal = -n, otherCollider = mine } };
                    other.gameObject.SendMessage("OnCollisionEnter", back);
                }
                if (this == null) return;
            }
            touching = now;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool isKinematic;
        public float gravityScale = 1f;
        public float mass = 1f;

        public void AddForce(Vector2 force)
        {
            if (!isKinematic) velocity += force * (Time.fixedDeltaTime / mass);
        }

        internal override void EngineUpdate(float deltaTime)
        {
            if (isKinematic) return;
            velocity += (Vector2)Physics.gravity * (gravityScale * deltaTime);
            transform.position += (Vector3)(velocity * deltaTime);
        }
    }
}
