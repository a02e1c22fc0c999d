// Stand-in for Unity (UnityEngine): Camera (orthographic, origin-centred, 100 px per unit), Collider2D, BoxCollider2D, Physics2D.OverlapPoint.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        const float PixelsPerUnit = 100f;
        static Camera _main;

        /// <summary>Always there: looks at the origin, the screen's centre.</summary>
        public static Camera main => _main ??= new Camera();

        public bool orthographic => true;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return new Vector3((position.x - Screen.width / 2f) / PixelsPerUnit, (position.y - Screen.height / 2f) / PixelsPerUnit, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * PixelsPerUnit + Screen.width / 2f, position.y * PixelsPerUnit + Screen.height / 2f, position.z);
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        internal virtual bool OverlapPoint(Vector2 point) => false;
    }

    /// <summary>An axis-aligned box: size times the object's lossy scale, around its world position.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override bool OverlapPoint(Vector2 point)
        {
            Vector3 s = transform.lossyScale;
            Vector3 p = transform.position;
            float cx = p.x + offset.x * s.x, cy = p.y + offset.y * s.y;
            float hw = Math.Abs(size.x * s.x) / 2f, hh = Math.Abs(size.y * s.y) / 2f;
            return point.x >= cx - hw && point.x <= cx + hw && point.y >= cy - hh && point.y <= cy + hh;
        }
    }

    public static class Physics2D
    {
        /// <summary>The first enabled collider on an active scene object that holds the point, or null.</summary>
        public static Collider2D OverlapPoint(Vector2 point)
        {
            foreach (GameObject go in Host.AllObjects.ToArray())
            {
                if (!go.IsLive || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                {
                    if (c is Collider2D col && col.enabled && col.OverlapPoint(point))
                        return col;
                }
            }
            return null;
        }
    }
}
