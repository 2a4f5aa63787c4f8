// Stands in for the Unity engine: 2D physics with axis-aligned boxes, contacts, triggers and queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal virtual Vector2 halfSize { get { return Vector2.zero; } }
        internal Vector2 center { get { return (Vector2)transform.position; } }
        internal Vector2 min { get { return center - halfSize; } }
        internal Vector2 max { get { return center + halfSize; } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        /// <summary>
        /// Ignores the transform's scale and any offset, both of which Unity applies to a box's
        /// size and position.
        /// </summary>
        internal override Vector2 halfSize { get { return size / 2; } }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float rotation;
        public bool simulated = true;

        /// <summary>
        /// Moves the transform at once, while Unity applies MovePosition during the next physics
        /// update.
        /// </summary>
        public void MovePosition(Vector2 position)
        {
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }
    }

    public class Collision2D
    {
        internal Collider2D collider;

        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        internal float distance;

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public struct ContactFilter2D
    {
    }

    public struct LayerMask
    {
        static Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 } };

        int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        /// <summary>
        /// An unknown name gets a new layer number from 8 upward, where Unity returns -1.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!layers.TryGetValue(layerName, out int layer)) {
                layer = Math.Max(8, layers.Values.Max() + 1);
                layers[layerName] = layer;
            }
            return layer;
        }

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
        }
    }

    public static class Physics2D
    {
        const float ContactGap = 0.01f;
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> triggers = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            contacts.Clear();
            triggers.Clear();
        }

        static List<Collider2D> Colliders()
        {
            return Engine.components.OfType<Collider2D>().Where(c => c.isActiveAndEnabled && c.GetComponent<Rigidbody2D>()?.simulated != false).ToList();
        }

        static bool HasBody(Collider2D c)
        {
            Rigidbody2D body = c.GetComponent<Rigidbody2D>();
            return body != null && body.simulated;
        }

        // Positive when the two boxes overlap on that axis, minus the gap between them otherwise.
        static float Overlap(Collider2D a, Collider2D b, int axis)
        {
            Vector2 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            return axis == 0 ? Math.Min(amax.x, bmax.x) - Math.Max(amin.x, bmin.x) : Math.Min(amax.y, bmax.y) - Math.Max(amin.y, bmin.y);
        }

        internal static void Step()
        {
            List<Collider2D> colliders = Colliders();
            foreach (Rigidbody2D body in Engine.components.OfType<Rigidbody2D>().ToList()) {
                if (body.destroyed || !body.simulated || !body.gameObject.activeInHierarchy || body.velocity == Vector2.zero) {
                    continue;
                }
                // Only velocity moves a body here, with no gravity or forces, whereas Unity's
                // dynamic bodies fall under gravity by default.
                Vector2 delta = body.velocity * Time.deltaTime;
                Collider2D own = body.gameObject.components.OfType<Collider2D>().FirstOrDefault(c => c.isActiveAndEnabled && !c.isTrigger);
                if (own != null) {
                    delta.x = Blocked(own, colliders, 0, delta.x);
                    body.transform.position += new Vector3(delta.x, 0, 0);
                    delta.y = Blocked(own, colliders, 1, delta.y);
                    body.transform.position += new Vector3(0, delta.y, 0);
                } else {
                    body.transform.position += new Vector3(delta.x, delta.y, 0);
                }
            }
            colliders = Colliders();
            var nowContacts = new HashSet<(Collider2D, Collider2D)>();
            var nowTriggers = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !(HasBody(a) || HasBody(b))) {
                        continue;
                    }
                    float ox = Overlap(a, b, 0), oy = Overlap(a, b, 1);
                    if (a.isTrigger || b.isTrigger) {
                        if (ox > 0 && oy > 0) {
                            nowTriggers.Add((a, b));
                        }
                    } else if (ox >= -ContactGap && oy >= -ContactGap) {
                        nowContacts.Add((a, b));
                    }
                }
            }
            // No OnTriggerStay2D is sent, though Unity sends it each step while a trigger overlap
            // lasts.
            foreach (var pair in nowTriggers.Where(p => !triggers.Contains(p)).ToList()) {
                SendPair(pair, "OnTriggerEnter2D", false);
            }
            foreach (var pair in triggers.Where(p => !nowTriggers.Contains(p)).ToList()) {
                SendPair(pair, "OnTriggerExit2D", false);
            }
            foreach (var pair in nowContacts.ToList()) {
                SendPair(pair, contacts.Contains(pair) ? "OnCollisionStay2D" : "OnCollisionEnter2D", true);
            }
            foreach (var pair in contacts.Where(p => !nowContacts.Contains(p)).ToList()) {
                SendPair(pair, "OnCollisionExit2D", true);
            }
            triggers = nowTriggers;
            contacts = nowContacts;
        }

        static void SendPair((Collider2D, Collider2D) pair, string message, bool collision)
        {
            (Collider2D a, Collider2D b) = pair;
            if (a.destroyed || b.destroyed) {
                return;
            }
            Engine.SendToObject(a.gameObject, message, collision ? new Collision2D { collider = b } : b);
            Engine.SendToObject(b.gameObject, message, collision ? new Collision2D { collider = a } : a);
        }

        // Shortens a move along one axis so that the body stops flush against solid colliders.
        static float Blocked(Collider2D own, List<Collider2D> colliders, int axis, float move)
        {
            if (move == 0) {
                return 0;
            }
            foreach (Collider2D other in colliders) {
                if (other.isTrigger || other.gameObject == own.gameObject || Overlap(own, other, 1 - axis) <= 0.0001f) {
                    continue;
                }
                float gap = -Overlap(own, other, axis);
                if (gap < -0.0001f) {
                    continue;
                }
                gap = Math.Max(gap, 0);
                bool ahead = axis == 0 ? (move > 0 ? other.center.x > own.center.x : other.center.x < own.center.x)
                                       : (move > 0 ? other.center.y > own.center.y : other.center.y < own.center.y);
                if (ahead && Math.Abs(move) > gap) {
                    move = Math.Sign(move) * gap;
                }
            }
            return move;
        }

        // Distance along the ray to a box grown by grow, 0 when the origin is inside the grown box only;
        // null on a miss or when the origin is inside the box itself.
        static float? Cast(Collider2D c, Vector2 origin, Vector2 direction, float distance, Vector2 grow)
        {
            Vector2 min = c.min, max = c.max;
            // A ray starting inside a box misses it, unlike Unity, whose queries by default hit a
            // collider they start in.
            if (origin.x > min.x && origin.x < max.x && origin.y > min.y && origin.y < max.y) {
                return null;
            }
            min -= grow;
            max += grow;
            float enter = 0, exit = distance;
            float[] o = { origin.x, origin.y }, d = { direction.x, direction.y }, lo = { min.x, min.y }, hi = { max.x, max.y };
            for (int axis = 0; axis < 2; axis++) {
                if (Math.Abs(d[axis]) < 1e-8f) {
                    if (o[axis] < lo[axis] || o[axis] > hi[axis]) {
                        return null;
                    }
                    continue;
                }
                float t1 = (lo[axis] - o[axis]) / d[axis], t2 = (hi[axis] - o[axis]) / d[axis];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            return enter <= exit ? enter : (float?)null;
        }

        static List<RaycastHit2D> CastAll(Vector2 origin, Vector2 direction, float distance, Vector2 grow, int layerMask)
        {
            direction = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders()) {
                if ((layerMask & 1 << c.gameObject.layer) == 0) {
                    continue;
                }
                float? t = Cast(c, origin, direction, distance, grow);
                if (t != null) {
                    hits.Add(new RaycastHit2D { collider = c, distance = t.Value });
                }
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            return CastAll(origin, direction, distance, Vector2.zero, ~0).FirstOrDefault();
        }

        /// <summary>
        /// The angle argument is ignored, so the cast box never turns.
        /// </summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            return CastAll(origin, direction, distance, size / 2, layerMask).FirstOrDefault();
        }

        /// <summary>
        /// The circle acts as a square of side twice the radius, so near box corners it can hit
        /// where Unity's round shape would pass by.
        /// </summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            return CastAll(origin, direction, distance, new Vector2(radius, radius), layerMask).ToArray();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && InCircle(c, point, radius)).ToArray();
        }

        /// <summary>
        /// The contact filter is ignored, so all layers and triggers count, where Unity applies the
        /// filter.
        /// </summary>
        public static int OverlapCircle(Vector2 point, float radius, ContactFilter2D contactFilter, List<Collider2D> results)
        {
            results.Clear();
            results.AddRange(OverlapCircleAll(point, radius, ~0));
            return results.Count;
        }

        static bool InCircle(Collider2D c, Vector2 point, float radius)
        {
            Vector2 min = c.min, max = c.max;
            var nearest = new Vector2(Math.Clamp(point.x, min.x, max.x), Math.Clamp(point.y, min.y, max.y));
            return (nearest - point).magnitude < radius;
        }
    }
}
