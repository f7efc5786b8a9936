// Stand-in for the Unity engine's physics: plain boxes round transform.position (no rotation,
// scale, friction, bounce or mass), gravity, landing on top of solid colliders, trigger messages
// and a ray test. It leaves out everything else a physics engine does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force, Impulse
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            // Every body acts as if its mass were 1, so a Force of 10 over a step of 0.02 adds 0.2
            // to velocity. Unity divides both modes by the body's mass.
            velocity += mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual Vector2 Extents => Vector2.zero;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Extents => size / 2;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        /// <summary>
        /// The circle is tested as its bounding square, so points near the square's corners count
        /// as inside, unlike Unity's round shape.
        /// </summary>
        internal override Vector2 Extents => new Vector2(radius, radius);
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
        internal virtual Vector3 Extents => Vector3.zero;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
        internal override Vector3 Extents => size / 2;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        internal static HashSet<(Behaviour, Behaviour)> touching = new HashSet<(Behaviour, Behaviour)>();

        static (Vector3 min, Vector3 max) Bounds(Behaviour c)
        {
            Vector3 extents = c is Collider2D flat ? new Vector3(flat.Extents.x, flat.Extents.y, float.PositiveInfinity) : ((Collider)c).Extents;
            return (c.transform.position - extents, c.transform.position + extents);
        }

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b)
        {
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;
        }

        static bool Trigger(Behaviour c) => c is Collider2D flat ? flat.isTrigger : ((Collider)c).isTrigger;

        static bool Solid(Behaviour c) => c is Collider2D && !Trigger(c);

        /// <summary>Moves the bodies one fixed step, then sends trigger messages for pairs that began to overlap.</summary>
        internal static void Step(float step)
        {
            List<GameObject> live = Engine.Live();
            List<Behaviour> colliders = live.SelectMany(g => g.components).OfType<Behaviour>().Where(c => c.enabled && (c is Collider2D || c is Collider)).ToList();
            foreach (Rigidbody2D body in live.SelectMany(g => g.components).OfType<Rigidbody2D>().ToList())
            {
                body.velocity.y -= 9.81f * body.gravityScale * step;
                body.transform.position += (Vector3)(body.velocity * step);
                foreach (Collider2D own in body.gameObject.components.OfType<Collider2D>().Where(c => body.velocity.y < 0 && c.enabled && !c.isTrigger))
                {
                    foreach (Behaviour other in colliders.Where(c => Solid(c) && c.gameObject != body.gameObject && Overlap(Bounds(own), Bounds(c))))
                    {
                        Vector3 p = body.transform.position;
                        body.transform.position = new Vector3(p.x, Bounds(other).max.y + own.Extents.y, p.z);
                        body.velocity.y = 0;
                    }
                }
            }
            HashSet<(Behaviour, Behaviour)> now = new HashSet<(Behaviour, Behaviour)>();
            List<(Behaviour, Behaviour)> entered = new List<(Behaviour, Behaviour)>();
            var boxes = colliders.Select(c => (collider: c, box: Bounds(c))).OrderBy(e => e.box.min.x).ToList();
            for (int i = 0; i < boxes.Count; i++)
            {
                var (a, aBox) = boxes[i];
                for (int j = i + 1; j < boxes.Count && boxes[j].box.min.x < aBox.max.x; j++)
                {
                    var (b, bBox) = boxes[j];
                    var pair = a.id < b.id ? (a, b) : (b, a);
                    // A pair qualifies with no Rigidbody2D on either object, whereas Unity sends
                    // trigger messages only when at least one of the two has a rigidbody.
                    if ((a is Collider2D) == (b is Collider2D) && a.gameObject != b.gameObject && (Trigger(a) || Trigger(b)) && Overlap(aBox, bBox))
                    {
                        now.Add(pair);
                        if (!touching.Contains(pair))
                        {
                            entered.Add(pair);
                        }
                    }
                }
            }
            touching = now;
            // Only enter messages are sent. A pair that stops overlapping just drops out of
            // `touching`, and nothing stands in for Unity's OnTriggerStay and OnTriggerExit.
            foreach (var (a, b) in entered.Where(pair => pair.Item1.enabled && pair.Item2.enabled))
            {
                string message = a is Collider2D ? "OnTriggerEnter2D" : "OnTriggerEnter";
                Engine.Send(a.gameObject, message, true, b);
                Engine.Send(b.gameObject, message, true, a);
            }
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D nearest = new RaycastHit2D { distance = distance };
            float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            Vector2 d = direction / length;
            foreach (Collider2D c in Engine.Live().SelectMany(g => g.components).OfType<Collider2D>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                var (min, max) = Bounds(c);
                float near = 0, far = nearest.distance;
                for (int axis = 0; axis < 2 && near <= far; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y, v = axis == 0 ? d.x : d.y, lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                    if (Math.Abs(v) < 1e-9f)
                    {
                        near = o < lo || o > hi ? far + 1 : near;
                        continue;
                    }
                    float t1 = (lo - o) / v, t2 = (hi - o) / v;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far)
                {
                    nearest = new RaycastHit2D { collider = c, distance = near };
                }
            }
            return nearest;
        }
    }
}
