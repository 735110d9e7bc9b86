// Stand-in for Unity's physics step: after each FixedUpdate pass it moves non-kinematic bodies by their velocity and
// sends OnTriggerEnter/Stay/Exit (and the 2D variants) for overlapping collider pairs where one is a trigger and one
// side has a rigidbody; the previous overlaps are kept here and cleared on PlayerLoop.OnReset.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace StubPhysics
{
    internal static class PhysicsLoop
    {
        static bool hooked;
        static List<Pair> prev3 = new List<Pair>(), prev2 = new List<Pair>();

        internal static void Hook()
        {
            if (hooked) return;
            hooked = true;
            PlayerLoop.AfterFixedUpdate += Step;
            PlayerLoop.OnReset += Reset;
        }

        static void Reset()
        {
            prev3.Clear(); prev2.Clear();
            Physics.ResetState();
        }

        static void Step()
        {
            float dt = Time.fixedDeltaTime;
            // Unity's step also resolves contacts and sends OnCollisionEnter/Stay/Exit; here
            // bodies only drift by velocity, so no collision message is ever sent.
            foreach (var rb in UnityEngine.Object.FindObjectsOfType<Rigidbody>()) rb.Integrate(dt);
            foreach (var rb in UnityEngine.Object.FindObjectsOfType<Rigidbody2D>()) rb.Integrate(dt);
            prev3 = Triggers(Collect3D(), prev3, "");
            prev2 = Triggers(Collect2D(), prev2, "2D");
        }

        internal struct Pair : IEquatable<Pair>
        {
            public Component a, b;
            public Pair(Component a, Component b) { this.a = a; this.b = b; }
            public bool Equals(Pair o) => ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b) || ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a);
            public override bool Equals(object o) => o is Pair p && Equals(p);
            public override int GetHashCode() => RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
        }

        struct Entry { public Component col; public Shape shape; public Component body; public bool trigger; public int layer; }

        static List<Entry> Collect3D()
        {
            var list = new List<Entry>();
            foreach (var c in UnityEngine.Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || !c.TryGetShape(out var s)) continue;
                var rb = c.attachedRigidbody;
                list.Add(new Entry { col = c, shape = s, body = rb != null ? rb : null, trigger = c.isTrigger, layer = c.gameObject.layer });
            }
            return list;
        }

        static List<Entry> Collect2D()
        {
            var list = new List<Entry>();
            foreach (var c in UnityEngine.Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled || !c.TryGetShape(out var s)) continue;
                var rb = c.attachedRigidbody;
                list.Add(new Entry { col = c, shape = s, body = rb != null ? rb : null, trigger = c.isTrigger, layer = c.gameObject.layer });
            }
            return list;
        }

        static bool Alive(Component c)
        {
            if (c == null || c.gameObject == null || !c.gameObject.activeInHierarchy) return false;
            return c is Collider c3 ? c3.enabled : c is Behaviour b && b.enabled;
        }

        static List<Pair> Triggers(List<Entry> cols, List<Pair> prev, string suffix)
        {
            var cur = new List<Pair>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Entry x = cols[i], y = cols[j];
                    if (!x.trigger && !y.trigger) continue;
                    if (x.body is null && y.body is null) continue;
                    if (!(x.body is null) && ReferenceEquals(x.body, y.body)) continue;
                    // The 2D pass also reads this Physics layer matrix, whereas Unity filters 2D
                    // pairs through the separate Physics2D matrix.
                    if (Physics.GetIgnoreLayerCollision(x.layer, y.layer)) continue;
                    if (Geometry.AabbOverlap(x.shape, y.shape) && Geometry.Overlap(x.shape, y.shape)) cur.Add(new Pair(x.col, y.col));
                }
            var prevSet = new HashSet<Pair>(prev);
            var curSet = new HashSet<Pair>(cur);
            foreach (var p in prev)
                if (!curSet.Contains(p) && Alive(p.a) && Alive(p.b)) Send(p, "OnTriggerExit" + suffix);
            foreach (var p in cur)
                Send(p, (prevSet.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter") + suffix);
            return cur;
        }

        static void Send(Pair p, string message)
        {
            Deliver(p.a, p.b, message);
            Deliver(p.b, p.a, message);
        }

        // To the collider's object, and to its rigidbody's object when that is another (parent) object.
        static void Deliver(Component self, Component other, string message)
        {
            if (self == null || other == null) return;
            var go = self.gameObject;
            Component body = self is Collider c3 ? (Component)c3.attachedRigidbody : self is Collider2D c2 ? c2.attachedRigidbody : null;
            go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            if (body != null && body.gameObject != go && other != null) body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }
    }
}
