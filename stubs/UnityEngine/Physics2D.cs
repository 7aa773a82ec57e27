// Stand-in for Unity's 2D physics queries (UnityEngine): box and polygon colliders, raycasts and circle overlaps.
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal abstract Vector2[] Corners();

        public Bounds bounds
        {
            get
            {
                var p = Corners();
                return new Bounds
                {
                    min = new Vector3(p.Min(v => v.x), p.Min(v => v.y)),
                    max = new Vector3(p.Max(v => v.x), p.Max(v => v.y))
                };
            }
        }

        internal bool Contains(Vector2 point)
        {
            var p = Corners();
            bool inside = false;
            for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
            {
                if ((p[i].y > point.y) != (p[j].y > point.y) && point.x < p[j].x + (point.y - p[j].y) * (p[i].x - p[j].x) / (p[i].y - p[j].y))
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        /// <summary>
        /// Corners follow position only and ignore the transform's rotation and scale, which
        /// Unity's colliders take into account.
        /// </summary>
        internal override Vector2[] Corners()
        {
            Vector2 c = (Vector2)transform.position + offset, h = size / 2;
            return new[] { c - h, new Vector2(c.x + h.x, c.y - h.y), c + h, new Vector2(c.x - h.x, c.y + h.y) };
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        internal override Vector2[] Corners() => points.Select(p => p + (Vector2)transform.position).ToArray();
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 normal;
        public float distance;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        static Collider2D[] Candidates(int layerMask) => Object.FindObjectsOfType<Collider2D>()
            .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0).ToArray();

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var d = direction.normalized;
            var best = new RaycastHit2D { distance = float.PositiveInfinity };
            foreach (var col in Candidates(layerMask))
            {
                if (col.Contains(origin))
                {
                    return new RaycastHit2D { collider = col, normal = -d };
                }
                var p = col.Corners();
                for (int i = 0; i < p.Length; i++)
                {
                    Vector2 a = p[i], e = p[(i + 1) % p.Length] - a;
                    float den = Cross(d, e);
                    if (Mathf.Abs(den) < 1e-9f) continue;
                    float t = Cross(a - origin, e) / den, u = Cross(a - origin, d) / den;
                    if (t < 0 || t > distance || u < 0 || u > 1 || t >= best.distance) continue;
                    var n = new Vector2(e.y, -e.x).normalized;
                    best = new RaycastHit2D { collider = col, normal = Vector2.Dot(n, d) > 0 ? -n : n, distance = t };
                }
            }
            return best.collider != null ? best : new RaycastHit2D();
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            OverlapCircleAll(point, radius, layerMask).FirstOrDefault();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            Candidates(layerMask).Where(c => c.Contains(point) || Near(c.Corners(), point, radius)).ToArray();

        static bool Near(Vector2[] p, Vector2 point, float radius)
        {
            for (int i = 0; i < p.Length; i++)
            {
                Vector2 a = p[i], e = p[(i + 1) % p.Length] - a;
                float t = System.Math.Clamp(Vector2.Dot(point - a, e) / e.sqrMagnitude, 0f, 1f);
                if ((a + e * t - point).sqrMagnitude <= radius * radius) return true;
            }
            return false;
        }
    }
}
