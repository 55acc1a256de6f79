// Stand-in for the game engine's colliders and hit tests: Physics2D.OverlapPoint over box and polygon
// colliders, Physics.Raycast over box colliders. Rotation is not taken into account.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Collider2D subclasses test points in world space; OverlapPoint and Raycast search Player's
    /// component list for enabled colliders on active objects.
    /// </summary>
    public class Collider : Behaviour { }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class MeshCollider : Collider { }

    public class Collider2D : Behaviour
    {
        internal virtual bool Contains(Vector2 p) { return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        internal override bool Contains(Vector2 p)
        {
            var s = transform.lossyScale;
            var pos = transform.position;
            float cx = pos.x + offset.x * Math.Abs(s.x), cy = pos.y + offset.y * Math.Abs(s.y);
            return Math.Abs(p.x - cx) <= size.x * Math.Abs(s.x) / 2 && Math.Abs(p.y - cy) <= size.y * Math.Abs(s.y) / 2;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public int pathCount = 1;
        public Vector2[] points = new Vector2[0];

        internal override bool Contains(Vector2 p)
        {
            var world = points.Select(q => (Vector2)transform.TransformPoint(q)).ToArray();
            bool inside = false;
            for (int i = 0, j = world.Length - 1; i < world.Length; j = i++)
                if ((world[i].y > p.y) != (world[j].y > p.y) &&
                    p.x < (world[j].x - world[i].x) * (p.y - world[i].y) / (world[j].y - world[i].y) + world[i].x)
                    inside = !inside;
            return inside;
        }
    }

    public static class Physics2D
    {
        /// <summary>The enabled collider on an active object that holds the point, the lowest z first.</summary>
        public static Collider2D OverlapPoint(Vector2 point)
        {
            return Player.components.OfType<Collider2D>()
                .Where(c => c.enabled && c.gameObject.activeInHierarchy && c.Contains(point))
                .OrderBy(c => c.transform.position.z).FirstOrDefault();
        }
    }

    public static class Physics
    {
        /// <summary>The nearest enabled box collider on an active object along the ray.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit { distance = float.MaxValue };
            // Only BoxCollider is searched, so a MeshCollider is never hit, unlike in Unity; and
            // because near starts at 0, a ray that starts inside a box hits it at distance 0,
            // whereas Unity skips colliders the ray starts in.
            foreach (var box in Player.components.OfType<BoxCollider>().Where(b => b.enabled && b.gameObject.activeInHierarchy))
            {
                var s = box.transform.lossyScale;
                var c = box.transform.TransformPoint(box.center);
                var half = new Vector3(Math.Abs(box.size.x * s.x), Math.Abs(box.size.y * s.y), Math.Abs(box.size.z * s.z)) * 0.5f;
                float near = 0, far = float.MaxValue;
                for (int a = 0; a < 3; a++)
                {
                    float o = Axis(ray.origin, a), d = Axis(ray.direction, a), lo = Axis(c, a) - Axis(half, a), hi = Axis(c, a) + Axis(half, a);
                    if (Math.Abs(d) < 1e-6f)
                    {
                        if (o < lo || o > hi) far = -1;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < hit.distance)
                    hit = new RaycastHit { transform = box.transform, distance = near, point = ray.origin + ray.direction * near };
            }
            return hit.transform != null;
        }

        static float Axis(Vector3 v, int a) { return a == 0 ? v.x : a == 1 ? v.y : v.z; }
    }
}
