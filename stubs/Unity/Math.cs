// Stand-in for the Unity engine: vectors, colours and the layout enums the game's scripts use.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new Vector2(0, 0);

        public static bool operator ==(Vector2 a, Vector2 b) => (a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) < 1e-10f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public float magnitude => MathF.Sqrt(Dot(this, this));
        public Vector3 normalized => magnitude > 1e-5f ? this * (1f / magnitude) : zero;

        public void Normalize() => this = normalized;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static bool operator ==(Vector3 a, Vector3 b) => Dot(a - b, a - b) < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        /// <summary>
        /// A zero plane normal gives NaN components here, while Unity returns the vector unchanged.
        /// </summary>
        public static Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeNormal) => vector - planeNormal * (Dot(vector, planeNormal) / Dot(planeNormal, planeNormal));

        public static float SignedAngle(Vector3 from, Vector3 to, Vector3 axis)
        {
            // A zero vector gives 90 degrees here, while Unity returns 0.
            float cos = Math.Clamp(Dot(from.normalized, to.normalized), -1f, 1f);
            float angle = MathF.Acos(cos) * 180f / MathF.PI;
            Vector3 cross = new Vector3(from.y * to.z - from.z * to.y, from.z * to.x - from.x * to.z, from.x * to.y - from.y * to.x);
            return Dot(axis, cross) < 0 ? -angle : angle;
        }

        static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        internal static Vector3 Rotate(System.Numerics.Quaternion rotation, Vector3 v)
        {
            System.Numerics.Vector3 r = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(v.x, v.y, v.z), rotation);
            return new Vector3(r.X, r.Y, r.Z);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color black => new Color(0, 0, 0);
        public static Color white => new Color(1, 1, 1);

        /// <summary>
        /// Colours are compared exactly here, while Unity compares them within a small tolerance.
        /// </summary>
        public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        public static bool operator !=(Color x, Color y) => !(x == y);
    }

    public struct Rect
    {
        public readonly float width, height;

        /// <summary>
        /// x and y are dropped here, while Unity's Rect keeps them.
        /// </summary>
        public Rect(float x, float y, float width, float height) { this.width = width; this.height = height; }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}
