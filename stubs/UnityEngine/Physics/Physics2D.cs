// Stand-in for UnityEngine.Collider2D, BoxCollider2D, CircleCollider2D and Rigidbody2D: shapes in the XY plane for
// the OnTriggerEnter2D/Stay2D/Exit2D messages; the body keeps its values and moves by its velocity. No dynamics.
using System;
using StubPhysics;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        static Collider2D() { PhysicsLoop.Hook(); }
        protected Collider2D() { PhysicsLoop.Hook(); }

        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody => transform.GetComponentInParent<Rigidbody2D>(true);

        public Bounds bounds => TryGetShape(out var s) ? s.ToBounds() : new Bounds(transform.position, Vector3.zero);

        internal D3 Flat(Vector2 local)
        {
            var t = transform;
            var s = t.lossyScale;
            var p = t.position + t.rotation * new Vector3(local.x * s.x, local.y * s.y, 0f);
            return new D3(p.x, p.y, 0);
        }

        internal abstract bool TryGetShape(out Shape shape);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override bool TryGetShape(out Shape shape)
        {
            var t = transform;
            var s = t.lossyScale;
            var ex = t.rotation * new Vector3(Math.Abs(size.x * s.x) * 0.5f, 0f, 0f);
            var ey = t.rotation * new Vector3(0f, Math.Abs(size.y * s.y) * 0.5f, 0f);
            shape = Shape.Box(Flat(offset), new D3(ex.x, ex.y, 0), new D3(ey.x, ey.y, 0), new D3(0, 0, 0));
            return true;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override bool TryGetShape(out Shape shape)
        {
            var s = transform.lossyScale;
            shape = Shape.Sphere(Flat(offset), Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
            return true;
        }
    }

    public class Rigidbody2D : Component
    {
        static Rigidbody2D() { PhysicsLoop.Hook(); }
        public Rigidbody2D() { PhysicsLoop.Hook(); }

        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        /// <summary>
        /// Sets the position at once, whereas Unity's Rigidbody2D.MovePosition moves the body
        /// during the next physics step.
        /// </summary>
        public void MovePosition(Vector2 position) => this.position = position;

        /// <summary>
        /// gravityScale and mass are ignored, so a non-kinematic body only drifts by its velocity,
        /// whereas Unity pulls a dynamic Rigidbody2D down by gravity times gravityScale.
        /// </summary>
        internal void Integrate(float dt)
        {
            if (isKinematic) return;
            if (velocity.x != 0 || velocity.y != 0) transform.position += new Vector3(velocity.x, velocity.y, 0f) * dt;
            if (angularVelocity != 0) transform.rotation = Quaternion.Euler(0f, 0f, angularVelocity * dt) * transform.rotation;
        }
    }
}
