// Stand-in for the Unity engine (not the engine itself): plain 2D physics with axis-aligned box
// colliders, velocity-driven bodies that stop at solid boxes, contact messages and queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        public Vector2 linearVelocity { get; set; }
        /// <summary>
        /// This is stored only, because Step applies no gravity, where Unity pulls bodies down by
        /// gravity times this scale.
        /// </summary>
        public float gravityScale { get; set; } = 1f;
        public bool simulated { get; set; } = true;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public abstract Bounds bounds { get; }

        /// <summary>Enabled, on an active object, and not on a body that is switched off.</summary>
        internal bool TakesPart
        {
            get
            {
                if (!enabled || Destroyed || !gameObject.activeInHierarchy)
                    return false;
                var body = GetComponent<Rigidbody2D>();
                return body == null || body.simulated;
            }
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public Vector2 offset { get; set; }

        /// <summary>position + offset × scale, size × scale; rotation is ignored.</summary>
        public override Bounds bounds
        {
            get
            {
                // Only the object's own localScale counts here, while Unity also folds in the
                // parents' scale.
                Vector3 scale = transform.localScale;
                Vector3 center = transform.position + new Vector3(offset.x * scale.x, offset.y * scale.y, 0f);
                return new Bounds(center, new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0f));
            }
        }
    }

    public sealed class Collision2D
    {
        /// <summary>
        /// Only the other collider is filled in, where Unity's Collision2D also gives contact
        /// points and relative velocity.
        /// </summary>
        public Collider2D collider { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public struct ContactFilter2D
    {
        public bool useLayerMask;
        public LayerMask layerMask;
        public bool useTriggers;
    }

    public static class Physics2D
    {
        private const float Epsilon = 1e-4f;
        private const float TouchDistance = 2e-3f;

        private static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();
        private static HashSet<(Collider2D, Collider2D)> _overlapping = new HashSet<(Collider2D, Collider2D)>();

        public static bool queriesHitTriggers { get; set; } = true;

        private static List<Collider2D> Colliders()
            => Object.FindObjectsByType<Collider2D>(FindObjectsSortMode.None).Where(c => c.TakesPart).ToList();

        /// <summary>Nearest collider along the ray; a ray starting inside one hits it at distance 0.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            direction = direction / direction.magnitude;
            var best = new RaycastHit2D { distance = float.PositiveInfinity };
            foreach (var c in Colliders().Where(c => queriesHitTriggers || !c.isTrigger))
            {
                Bounds b = c.bounds;
                float near = 0f, far = distance;
                if (!Slab(origin.x, direction.x, b.min.x, b.max.x, ref near, ref far)
                    || !Slab(origin.y, direction.y, b.min.y, b.max.y, ref near, ref far)
                    || near >= best.distance)
                    continue;
                best = new RaycastHit2D { collider = c, point = origin + direction * near, distance = near };
            }
            return best.collider != null ? best : default;
        }

        private static bool Slab(float origin, float dir, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(dir) < 1e-8f)
                return origin >= min && origin <= max;
            float t1 = (min - origin) / dir, t2 = (max - origin) / dir;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }

        /// <summary>Fills results with the colliders the circle touches; returns their count.</summary>
        public static int OverlapCircle(Vector2 point, float radius, ContactFilter2D contactFilter, Collider2D[] results)
        {
            int count = 0;
            foreach (var c in Colliders())
            {
                if (count == results.Length)
                    break;
                // The mask is tested against layer 0 for every collider, since no collider has a
                // layer here, while Unity tests each collider's own layer.
                if ((!contactFilter.useTriggers && c.isTrigger) || (contactFilter.useLayerMask && (contactFilter.layerMask & 1) == 0))
                    continue;
                Bounds b = c.bounds;
                float dx = point.x - Mathf.Clamp(point.x, b.min.x, b.max.x);
                float dy = point.y - Mathf.Clamp(point.y, b.min.y, b.max.y);
                if (dx * dx + dy * dy <= radius * radius)
                    results[count++] = c;
            }
            return count;
        }

        /// <summary>Moves each simulated body by its velocity, x then y, stopping at solid boxes, then sends the new contacts.</summary>
        internal static void Step(float dt)
        {
            var colliders = Colliders();
            var bodies = Object.FindObjectsByType<Rigidbody2D>(FindObjectsSortMode.None).Where(b => b.simulated).ToList();
            foreach (var body in bodies)
            {
                var own = body.GetComponent<Collider2D>();
                Vector2 velocity = body.linearVelocity;
                Vector3 position = body.transform.position;
                bool solid = own != null && own.TakesPart && !own.isTrigger;
                // Bodies move straight by their velocity and stop flat at solid boxes. Another
                // body blocks like a wall instead of being pushed as it would be in Unity's
                // solver.
                for (int axis = 0; axis < 2; axis++)
                {
                    float move = (axis == 0 ? velocity.x : velocity.y) * dt;
                    float allowed = solid ? Sweep(own.bounds, axis, move, own, colliders) : move;
                    if (axis == 0)
                        position.x += allowed;
                    else
                        position.y += allowed;
                    body.transform.position = position;
                    if (allowed != move)
                        velocity = axis == 0 ? new Vector2(0f, velocity.y) : new Vector2(velocity.x, 0f);
                }
                body.linearVelocity = velocity;
            }

            var touching = new HashSet<(Collider2D, Collider2D)>();
            var overlapping = new HashSet<(Collider2D, Collider2D)>();
            foreach (var own in bodies.Select(b => b.GetComponent<Collider2D>()).Where(c => c != null && c.TakesPart))
            {
                foreach (var other in colliders.Where(c => c.gameObject != own.gameObject))
                {
                    Bounds a = own.bounds, b = other.bounds;
                    if (own.isTrigger || other.isTrigger)
                    {
                        if (Overlap(a, b, 0, -Epsilon) && Overlap(a, b, 1, -Epsilon))
                            overlapping.Add((own, other));
                    }
                    else if ((Overlap(a, b, 0, TouchDistance) && Overlap(a, b, 1, -Epsilon))
                        || (Overlap(a, b, 1, TouchDistance) && Overlap(a, b, 0, -Epsilon)))
                    {
                        touching.Add((own, other));
                    }
                }
            }
            // Only enter messages are sent, while Unity also sends Stay and Exit messages for
            // collisions and triggers.
            foreach (var (a, b) in touching.Except(_touching).ToList())
            {
                SendToScripts(a, "OnCollisionEnter2D", new Collision2D { collider = b });
                SendToScripts(b, "OnCollisionEnter2D", new Collision2D { collider = a });
            }
            foreach (var (a, b) in overlapping.Except(_overlapping).ToList())
            {
                SendToScripts(a, "OnTriggerEnter2D", b);
                SendToScripts(b, "OnTriggerEnter2D", a);
            }
            _touching = touching;
            _overlapping = overlapping;
        }

        /// <summary>Whether the boxes' spans on the axis overlap once widened by margin; a negative margin asks for a real overlap.</summary>
        private static bool Overlap(Bounds a, Bounds b, int axis, float margin)
            => axis == 0
                ? a.min.x < b.max.x + margin && a.max.x > b.min.x - margin
                : a.min.y < b.max.y + margin && a.max.y > b.min.y - margin;

        private static float Sweep(Bounds box, int axis, float move, Collider2D own, List<Collider2D> colliders)
        {
            foreach (var c in colliders)
            {
                if (c.isTrigger || c.gameObject == own.gameObject)
                    continue;
                Bounds b = c.bounds;
                if (!Overlap(box, b, 1 - axis, -Epsilon))
                    continue;
                float boxMin = axis == 0 ? box.min.x : box.min.y, boxMax = axis == 0 ? box.max.x : box.max.y;
                float otherMin = axis == 0 ? b.min.x : b.min.y, otherMax = axis == 0 ? b.max.x : b.max.y;
                if (move > 0f && otherMin >= boxMax - Epsilon)
                    move = Math.Min(move, otherMin - boxMax);
                else if (move < 0f && otherMax <= boxMin + Epsilon)
                    move = Math.Max(move, otherMax - boxMin);
            }
            return move;
        }

        private static void SendToScripts(Collider2D target, string message, object argument)
        {
            if (target.Destroyed)
                return;
            foreach (var component in target.gameObject.Components.ToList())
                EngineHost.Send(component, message, argument);
        }
    }
}
