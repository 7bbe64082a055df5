// Stand-in for Unity's 2D physics step: moves bodies, finds contacts, bounces them and sends the contact messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class PhysicsWorld2D
    {
        // Shapes closer than this still count as touching, so a resting contact does not start again.
        private const float Skin = 0.001f;

        private class Shape
        {
            public Collider2D collider;
            public Rigidbody2D body;
            public bool circle;
            public Vector2 center;
            public float radius;
            public Vector2 half;
            public Vector2 u;
            public Vector2 v;
        }

        private struct Pair : IEquatable<Pair>
        {
            public Collider2D a;
            public Collider2D b;

            public Pair(Collider2D a, Collider2D b)
            {
                this.a = a;
                this.b = b;
            }

            public bool Equals(Pair other)
            {
                return (ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b))
                    || (ReferenceEquals(a, other.b) && ReferenceEquals(b, other.a));
            }

            public override bool Equals(object obj)
            {
                return obj is Pair && Equals((Pair)obj);
            }

            public override int GetHashCode()
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a)
                    ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(b);
            }
        }

        private static HashSet<Pair> s_Touching = new HashSet<Pair>();
        private static readonly Dictionary<Rigidbody2D, Vector2> s_Shift = new Dictionary<Rigidbody2D, Vector2>();
        private static bool s_Running;

        internal static void EnsureRunning()
        {
            if (s_Running)
            {
                return;
            }
            s_Running = true;
            Engine.FixedStepped += Step;
            Engine.Resetting += () => s_Touching.Clear();
        }

        internal static Vector2 Rotate(Vector2 p, float degrees)
        {
            double r = degrees * Math.PI / 180.0;
            float c = (float)Math.Cos(r);
            float s = (float)Math.Sin(r);
            return new Vector2(p.x * c - p.y * s, p.x * s + p.y * c);
        }

        private static void Step(float dt)
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.velocity = body.velocity * (1f / (1f + dt * body.drag));
                Vector2 move = body.velocity * dt;
                if (move.x != 0f || move.y != 0f)
                {
                    body.transform.position = body.transform.position + (Vector3)move;
                }
            }

            List<Shape> shapes = new List<Shape>();
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (collider.enabled)
                {
                    shapes.Add(MakeShape(collider));
                }
            }

            // Find every contact at the positions after the move, before any bounce moves things.
            s_Shift.Clear();
            HashSet<Pair> touching = new HashSet<Pair>();
            List<Pair> entered = new List<Pair>();
            List<Pair> solid = new List<Pair>();
            Dictionary<Collider2D, Shape> byCollider = new Dictionary<Collider2D, Shape>();
            foreach (Shape s in shapes)
            {
                byCollider[s.collider] = s;
            }
            for (int i = 0; i < shapes.Count; i++)
            {
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    Shape a = shapes[i];
                    Shape b = shapes[j];
                    if (a.body == null && b.body == null)
                    {
                        continue;
                    }
                    if (a.body != null && ReferenceEquals(a.body, b.body))
                    {
                        continue;
                    }
                    Vector2 normal;
                    float depth;
                    if (!Touch(a, b, out normal, out depth) || depth < -Skin)
                    {
                        continue;
                    }
                    Pair pair = new Pair(a.collider, b.collider);
                    touching.Add(pair);
                    if (!s_Touching.Contains(pair))
                    {
                        entered.Add(pair);
                    }
                    if (!a.collider.isTrigger && !b.collider.isTrigger)
                    {
                        solid.Add(pair);
                    }
                }
            }
            s_Touching = touching;

            foreach (Pair pair in solid)
            {
                Bounce(byCollider[pair.a], byCollider[pair.b]);
            }

            // Only new contacts send messages. Unity also sends the Stay and Exit messages for
            // contacts that continue or end, and this step never sends those.
            foreach (Pair pair in entered)
            {
                bool trigger = pair.a.isTrigger || pair.b.isTrigger;
                if (trigger)
                {
                    Send(pair.a, pair.b, "OnTriggerEnter2D", pair.b);
                    Send(pair.b, pair.a, "OnTriggerEnter2D", pair.a);
                }
                else
                {
                    Send(pair.a, pair.b, "OnCollisionEnter2D", new Collision2D(pair.b));
                    Send(pair.b, pair.a, "OnCollisionEnter2D", new Collision2D(pair.a));
                }
            }
        }

        // To the collider's object and, when different, to its body's object; nothing once either
        // side has left the game (eaten, disabled or destroyed by an earlier message).
        private static void Send(Collider2D self, Collider2D other, string message, object arg)
        {
            if (!Live(self) || !Live(other))
            {
                return;
            }
            GameObject own = self.gameObject;
            Rigidbody2D body = self.attachedRigidbody;
            own.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (body != null && !ReferenceEquals(body.gameObject, own) && Live(self) && Live(other))
            {
                body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
        }

        private static bool Live(Collider2D c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        private static Shape MakeShape(Collider2D collider)
        {
            Shape s = new Shape();
            s.collider = collider;
            s.body = collider.attachedRigidbody;
            Vector2 scale;
            float angle;
            collider.GetWorldPlacement(out s.center, out scale, out angle);
            s.u = Rotate(new Vector2(1f, 0f), angle);
            s.v = Rotate(new Vector2(0f, 1f), angle);
            CircleCollider2D circle = collider as CircleCollider2D;
            BoxCollider2D box = collider as BoxCollider2D;
            if (circle != null)
            {
                s.circle = true;
                s.radius = circle.WorldRadius(scale);
            }
            else if (box != null)
            {
                s.half = new Vector2(box.size.x * scale.x * 0.5f, box.size.y * scale.y * 0.5f);
            }
            return s;
        }

        private static Vector2 Center(Shape s)
        {
            Vector2 shift;
            if (s.body != null && s_Shift.TryGetValue(s.body, out shift))
            {
                return s.center + shift;
            }
            return s.center;
        }

        // Contact of two shapes: the normal points from a to b; depth > 0 when they overlap.
        private static bool Touch(Shape a, Shape b, out Vector2 normal, out float depth)
        {
            if (a.circle && b.circle)
            {
                Vector2 d = Center(b) - Center(a);
                float dist = d.magnitude;
                normal = dist > 1e-6f ? d / dist : new Vector2(0f, 1f);
                depth = a.radius + b.radius - dist;
                return true;
            }
            if (!a.circle && b.circle)
            {
                BoxCircle(a, b, out normal, out depth);
                return true;
            }
            if (a.circle && !b.circle)
            {
                BoxCircle(b, a, out normal, out depth);
                normal = -normal;
                return true;
            }
            return BoxBox(a, b, out normal, out depth);
        }

        // Normal from the box to the circle.
        private static void BoxCircle(Shape box, Shape circle, out Vector2 normal, out float depth)
        {
            Vector2 d = Center(circle) - Center(box);
            float lx = Vector2.Dot(d, box.u);
            float ly = Vector2.Dot(d, box.v);
            float cx = Math.Max(-box.half.x, Math.Min(box.half.x, lx));
            float cy = Math.Max(-box.half.y, Math.Min(box.half.y, ly));
            if (cx == lx && cy == ly)
            {
                // The centre is inside the box: push out through the nearest face.
                float px = box.half.x - Math.Abs(lx);
                float py = box.half.y - Math.Abs(ly);
                if (px < py)
                {
                    normal = box.u * (lx < 0f ? -1f : 1f);
                    depth = px + circle.radius;
                }
                else
                {
                    normal = box.v * (ly < 0f ? -1f : 1f);
                    depth = py + circle.radius;
                }
                return;
            }
            Vector2 local = new Vector2(lx - cx, ly - cy);
            float dist = local.magnitude;
            local = local / dist;
            normal = box.u * local.x + box.v * local.y;
            depth = circle.radius - dist;
        }

        // Separating axes of two turned boxes; the axis of least overlap gives the normal.
        private static bool BoxBox(Shape a, Shape b, out Vector2 normal, out float depth)
        {
            Vector2 d = Center(b) - Center(a);
            Vector2[] axes = { a.u, a.v, b.u, b.v };
            normal = new Vector2(0f, 1f);
            depth = float.MaxValue;
            foreach (Vector2 n in axes)
            {
                float ra = a.half.x * Math.Abs(Vector2.Dot(a.u, n)) + a.half.y * Math.Abs(Vector2.Dot(a.v, n));
                float rb = b.half.x * Math.Abs(Vector2.Dot(b.u, n)) + b.half.y * Math.Abs(Vector2.Dot(b.v, n));
                float dn = Vector2.Dot(d, n);
                float overlap = ra + rb - Math.Abs(dn);
                if (overlap < depth)
                {
                    depth = overlap;
                    normal = dn < 0f ? -n : n;
                }
            }
            return true;
        }

        // Pushes the two apart (a body weighs 1, a static collider does not move) and reflects their
        // approach speed along the normal, restitution being the larger bounciness of the two.
        private static void Bounce(Shape a, Shape b)
        {
            Vector2 normal;
            float depth;
            Touch(a, b, out normal, out depth);
            // Every body weighs 1 here whatever its mass, so two bodies split the push and the
            // impulse evenly, whereas Unity shares them out by the bodies' masses.
            float ia = a.body != null ? 1f : 0f;
            float ib = b.body != null ? 1f : 0f;
            float total = ia + ib;
            // The whole overlap is removed in this one step, whereas Unity's solver corrects only
            // part of it each step.
            if (depth > 0f)
            {
                Move(a.body, normal * (-depth * ia / total));
                Move(b.body, normal * (depth * ib / total));
            }
            Vector2 va = a.body != null ? a.body.velocity : Vector2.zero;
            Vector2 vb = b.body != null ? b.body.velocity : Vector2.zero;
            float approach = Vector2.Dot(vb - va, normal);
            if (approach >= 0f)
            {
                return;
            }
            // Any approach speed bounces here, however small, and only along the normal: no
            // friction or spin is applied. Unity treats contacts slower than its velocity
            // threshold as inelastic, applies the materials' friction and turns the bodies.
            float e = Math.Max(a.collider.sharedMaterial.bounciness, b.collider.sharedMaterial.bounciness);
            float j = -(1f + e) * approach / total;
            if (a.body != null)
            {
                a.body.velocity = va - normal * (j * ia);
            }
            if (b.body != null)
            {
                b.body.velocity = vb + normal * (j * ib);
            }
        }

        private static void Move(Rigidbody2D body, Vector2 delta)
        {
            if (body == null)
            {
                return;
            }
            Vector2 shift;
            s_Shift.TryGetValue(body, out shift);
            s_Shift[body] = shift + delta;
            body.transform.position = body.transform.position + (Vector3)delta;
        }
    }
}
