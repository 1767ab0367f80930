// Stand-in for Unity's 2D physics, plain: no gravity, no drag, no collision response; triggers and rays only.
// Not Unity's code: written from the game's scripts' calls.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        public void AddForce(Vector2 force) => velocity += force * (Time.deltaTime / mass);
    }

    public class Collider2D : Component
    {
        internal Vector2 center => transform.position;
        internal virtual float reach => 0;
        internal virtual Vector2 Closest(Vector2 p) => center;
        // Distance along the unit direction d to where a ray from o meets the collider; infinity if it doesn't.
        internal virtual float Cast(Vector2 o, Vector2 d) => float.PositiveInfinity;

        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            // Edge colliders never overlap anything here; in Unity, an edge collider touches
            // colliders that cross its segments.
            if (a is EdgeCollider2D || b is EdgeCollider2D) return false;
            if (a is BoxCollider2D) (a, b) = (b, a);
            return (b.Closest(a.center) - a.center).magnitude <= a.reach + b.reach;
        }

        // A ray against a path of segments.
        internal static float CastPath(Vector2 o, Vector2 d, Vector2[] points)
        {
            float best = float.PositiveInfinity;
            for (int i = 0; i + 1 < points.Length; i++)
            {
                Vector2 e = points[i + 1] - points[i], w = points[i] - o;
                float denom = d.x * e.y - d.y * e.x;
                if (denom == 0) continue;
                float t = (w.x * e.y - w.y * e.x) / denom, s = (w.x * d.y - w.y * d.x) / denom;
                if (t >= 0 && s >= 0 && s <= 1) best = Math.Min(best, t);
            }
            return best;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float reach => radius;

        internal override float Cast(Vector2 o, Vector2 d)
        {
            Vector2 m = o - center;
            float b = m.x * d.x + m.y * d.y, c = m.x * m.x + m.y * m.y - radius * radius;
            if (c <= 0) return 0;
            float disc = b * b - c, t = -b - MathF.Sqrt(disc);
            return disc < 0 || t < 0 ? float.PositiveInfinity : t;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 Closest(Vector2 p) => new Vector2(
            Math.Clamp(p.x, center.x - size.x / 2, center.x + size.x / 2), Math.Clamp(p.y, center.y - size.y / 2, center.y + size.y / 2));

        internal override float Cast(Vector2 o, Vector2 d)
        {
            if (Closest(o) == o) return 0;
            float x = size.x / 2, y = size.y / 2;
            return CastPath(o, d, new[] { new Vector2(x, y), new Vector2(x, -y), new Vector2(-x, -y), new Vector2(-x, y), new Vector2(x, y) }.Select(p => center + p).ToArray());
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        internal override float Cast(Vector2 o, Vector2 d) => CastPath(o, d, points.Select(p => center + p).ToArray());
    }

    public struct RaycastHit2D
    {
        /// <summary>
        /// This hit holds only the collider, while Unity's RaycastHit2D also gives the point,
        /// normal and distance.
        /// </summary>
        public Collider2D collider;
        public Transform transform => collider?.transform;
    }

    public static class Physics2D
    {
        // The nearest collider on a layer of the mask; a ray that starts inside a collider hits it.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction * (1 / direction.magnitude);
            RaycastHit2D hit = new RaycastHit2D();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                float t = (layerMask >> c.gameObject.layer & 1) == 0 ? float.PositiveInfinity : c.Cast(origin, d);
                if (t <= distance) { distance = t; hit.collider = c; }
            }
            return hit;
        }
    }
}
