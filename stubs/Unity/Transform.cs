// Stand-in for the Unity engine: transforms, rect geometry of a screen-space overlay canvas, math types.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Transform parent { get { return parentTransform; } }
        public virtual Vector3 position { get; set; }

        List<Transform> Siblings() { return ReferenceEquals(parentTransform, null) ? Engine.roots : parentTransform.children; }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            Siblings().Remove(this);
            parentTransform = p;
            Siblings().Add(this);
            if (worldPositionStays) position = world;
            Engine.Refresh(gameObject);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public void SetSiblingIndex(int index)
        {
            List<Transform> s = Siblings();
            s.Remove(this);
            s.Insert(Math.Clamp(index, 0, s.Count), this);
        }

        public bool IsChildOf(Transform t)
        {
            for (Transform x = this; !ReferenceEquals(x, null); x = x.parentTransform)
                if (ReferenceEquals(x, t)) return true;
            return false;
        }

        /// <summary>
        /// In this stub, only direct children are matched, by their exact name; Unity's Find also
        /// takes a slash-separated path to deeper descendants.
        /// </summary>
        public Transform Find(string childName)
        {
            foreach (Transform c in children)
                if (c.gameObject.name == childName) return c;
            return null;
        }

        // No rotation or scale: local space is world space moved to the pivot.
        public Vector3 InverseTransformPoint(Vector3 p) { return p - position; }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        RectTransform Parent { get { return parentTransform as RectTransform; } }

        Vector2 Size()
        {
            RectTransform p = Parent;
            if (ReferenceEquals(p, null)) return sizeDelta;
            Vector2 ps = p.Size();
            return new Vector2(ps.x * (anchorMax.x - anchorMin.x), ps.y * (anchorMax.y - anchorMin.y)) + sizeDelta;
        }

        public Rect rect
        {
            get
            {
                Vector2 s = Size();
                return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y);
            }
        }

        // The pivot sits at the anchors' point (lerped by pivot) plus anchoredPosition.
        public override Vector3 position
        {
            get
            {
                RectTransform p = Parent;
                if (ReferenceEquals(p, null)) return anchoredPosition;
                Rect r = p.rect;
                Vector2 local = new Vector2(r.xMin + r.width * Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x),
                                            r.yMin + r.height * Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
                return (Vector2)p.position + local + anchoredPosition;
            }
            set { anchoredPosition += (Vector2)(value - position); }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 change = value - offsetMin;
                sizeDelta -= change;
                anchoredPosition += Vector2.Scale(change, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 change = value - offsetMax;
                sizeDelta += change;
                anchoredPosition += Vector2.Scale(change, pivot);
            }
        }

        // bottom-left, top-left, top-right, bottom-right
        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            Vector3 p = position;
            corners[0] = new Vector3(p.x + r.xMin, p.y + r.yMin);
            corners[1] = new Vector3(p.x + r.xMin, p.y + r.yMax);
            corners[2] = new Vector3(p.x + r.xMax, p.y + r.yMax);
            corners[3] = new Vector3(p.x + r.xMax, p.y + r.yMin);
        }

        internal bool Contains(Vector2 screen)
        {
            Vector2 p = (Vector2)position;
            Rect r = rect;
            return screen.x >= p.x + r.xMin && screen.x <= p.x + r.xMax && screen.y >= p.y + r.yMin && screen.y <= p.y + r.yMax;
        }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = screenPoint;
            return true;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public float xMin { get { return x; } }
        public float yMin { get { return y; } }
        public float xMax { get { return x + width; } }
        public float yMax { get { return y + height; } }
    }

    /// <summary>
    /// This stub has no == or != operators, unlike Unity's Vector2, so equality goes only through
    /// the field-by-field Equals of a struct.
    /// </summary>
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 one { get { return new Vector2(1f, 1f); } }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
        public static Vector2 Scale(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { return new Vector2(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t)); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f); } }
    }

    public static class ColorUtility
    {
        public static string ToHtmlStringRGBA(Color c)
        {
            string Hex(float v) { return Mathf.RoundToInt(Mathf.Clamp01(v) * 255f).ToString("X2"); }
            return Hex(c.r) + Hex(c.g) + Hex(c.b) + Hex(c.a);
        }
    }

    public static class Mathf
    {
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }

        public static float SmoothStep(float from, float to, float t)
        {
            t = Clamp01(t);
            t = -2f * t * t * t + 3f * t * t;
            return to * t + from * (1f - t);
        }

        public static float PingPong(float t, float length)
        {
            t -= (float)Math.Floor(t / (length * 2f)) * length * 2f;
            return length - Math.Abs(t - length);
        }

        public static float MoveTowards(float current, float target, float maxDelta)
        {
            if (Math.Abs(target - current) <= maxDelta) return target;
            return current + Math.Sign(target - current) * maxDelta;
        }
    }
}
