// Stand-in for UnityEngine.Physics2D (Unity 2D physics): no simulation, only queries and trigger messages. Each
// enabled Collider2D on an active object of the loaded scenes is tested through its world bounds (an axis-aligned
// box; an edge's box is flat). The nearest hit is returned; a miss is a RaycastHit2D with no collider. At each fixed
// step, a trigger and another collider whose boxes meet now and did not at the step before are each sent
// OnTriggerEnter2D with the other.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        private static HashSet<(Collider2D, Collider2D)> s_Touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>The trigger contacts of one fixed step (EngineLoop runs it after FixedUpdate, as Unity does).</summary>
        internal static void SendTriggerEnters()
        {
            var colliders = new List<Collider2D>(Collider2D.Live());
            var touching = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (var i = 0; i < colliders.Count; i++)
            {
                for (var j = i + 1; j < colliders.Count; j++)
                {
                    var pair = (colliders[i], colliders[j]);
                    if ((pair.Item1.isTrigger || pair.Item2.isTrigger) && Overlap2D(pair.Item1.bounds, pair.Item2.bounds))
                    {
                        touching.Add(pair);
                        if (!s_Touching.Contains(pair) && !s_Touching.Contains((pair.Item2, pair.Item1)))
                        {
                            entered.Add(pair);
                        }
                    }
                }
            }

            s_Touching = touching;
            foreach (var (a, b) in entered)
            {
                PointerMessages.Send(a.gameObject, "OnTriggerEnter2D", b);
                PointerMessages.Send(b.gameObject, "OnTriggerEnter2D", a);
            }
        }

        internal static void Reset()
        {
            s_Touching.Clear();
        }

        /// <summary>
        /// Casts a ray in the XY plane from origin along direction, with no length limit. A collider the origin lies in
        /// is hit at distance 0, as in Unity (queries start in colliders).
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            var dir = direction.normalized;
            Collider2D nearest = null;
            var nearestDistance = float.PositiveInfinity;
            foreach (var collider in Collider2D.Live())
            {
                float distance;
                if (IntersectRay2D(collider.bounds, origin, dir, out distance) && distance < nearestDistance)
                {
                    nearest = collider;
                    nearestDistance = distance;
                }
            }

            if (nearest == null)
            {
                return default(RaycastHit2D);
            }

            return new RaycastHit2D(nearest, origin + dir * nearestDistance);
        }

        /// <summary>
        /// The first collider a 3D ray meets, each collider lying in the plane z = its bounds' centre z, within
        /// distance along the ray.
        /// </summary>
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance)
        {
            var origin = ray.origin;
            var dir = ray.direction;
            Collider2D nearest = null;
            var nearestDistance = float.PositiveInfinity;
            var nearestPoint = Vector3.zero;
            foreach (var collider in Collider2D.Live())
            {
                var bounds = collider.bounds;
                float t;
                if (Math.Abs(dir.z) < 1e-6f)
                {
                    // The ray runs parallel to the collider's plane: it meets it only when lying in it.
                    if (Math.Abs(origin.z - bounds.center.z) > 1e-6f || !IntersectRay2D(bounds, origin, new Vector2(dir.x, dir.y).normalized, out t))
                    {
                        continue;
                    }
                }
                else
                {
                    t = (bounds.center.z - origin.z) / dir.z;
                    if (t < 0f)
                    {
                        continue;
                    }

                    var p = origin + dir * t;
                    if (!Contains2D(bounds, p.x, p.y))
                    {
                        continue;
                    }
                }

                if (t <= distance && t < nearestDistance)
                {
                    nearest = collider;
                    nearestDistance = t;
                    nearestPoint = origin + dir * t;
                }
            }

            if (nearest == null)
            {
                return default(RaycastHit2D);
            }

            return new RaycastHit2D(nearest, nearestPoint);
        }

        private static bool Overlap2D(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;
        }

        private static bool Contains2D(Bounds bounds, float x, float y)
        {
            var min = bounds.min;
            var max = bounds.max;
            return x >= min.x && x <= max.x && y >= min.y && y <= max.y;
        }

        /// <summary>Slab test of a 2D ray (unit direction) against the XY box of bounds; distance is where it enters.</summary>
        private static bool IntersectRay2D(Bounds bounds, Vector2 origin, Vector2 dir, out float distance)
        {
            distance = 0f;
            var min = bounds.min;
            var max = bounds.max;
            var tEnter = 0f;
            var tExit = float.PositiveInfinity;
            if (!Slab(origin.x, dir.x, min.x, max.x, ref tEnter, ref tExit) ||
                !Slab(origin.y, dir.y, min.y, max.y, ref tEnter, ref tExit))
            {
                return false;
            }

            distance = tEnter;
            return true;
        }

        private static bool Slab(float origin, float dir, float min, float max, ref float tEnter, ref float tExit)
        {
            if (Math.Abs(dir) < 1e-9f)
            {
                return origin >= min && origin <= max;
            }

            var t1 = (min - origin) / dir;
            var t2 = (max - origin) / dir;
            if (t1 > t2)
            {
                var swap = t1;
                t1 = t2;
                t2 = swap;
            }

            tEnter = Math.Max(tEnter, t1);
            tExit = Math.Min(tExit, t2);
            return tEnter <= tExit;
        }
    }
}
