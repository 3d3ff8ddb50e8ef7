// A stand-in for the Unity engine, not the engine: vectors, rotations, colours and random numbers.
using System;
using Numerics = System.Numerics;

namespace UnityEngine
{
    /// <summary>
    /// Equality here is the default field-by-field struct comparison and there is no == operator,
    /// unlike Unity, whose Vector3 == treats vectors within a tiny distance as equal.
    /// </summary>
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public static float Magnitude(Vector3 vector)
        {
            return Mathf.Sqrt(vector.x * vector.x + vector.y * vector.y + vector.z * vector.z);
        }

        // The angle between two directions, in degrees; 0 when either has no length.
        public static float Angle(Vector3 from, Vector3 to)
        {
            float lengths = Magnitude(from) * Magnitude(to);
            if (lengths == 0)
            {
                return 0;
            }
            float cos = (from.x * to.x + from.y * to.y + from.z * to.z) / lengths;
            return MathF.Acos(Math.Clamp(cos, -1, 1)) * Quaternion.degrees;
        }

        internal Numerics.Vector3 ToNumerics() => new Numerics.Vector3(x, y, z);
        internal static Vector3 From(Numerics.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
    }

    public struct Quaternion
    {
        internal const float degrees = 180 / MathF.PI;

        internal float x, y, z, w;

        internal Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        Quaternion(Numerics.Quaternion q) : this(q.X, q.Y, q.Z, q.W)
        {
        }

        Numerics.Quaternion ToNumerics() => new Numerics.Quaternion(x, y, z, w);

        public static Quaternion identity
        {
            get { return new Quaternion(0, 0, 0, 1); }
        }

        // Unity's order: about z, then x, then y.
        internal static Quaternion Euler(Vector3 eulers)
        {
            return new Quaternion(Numerics.Quaternion.CreateFromYawPitchRoll(eulers.y / degrees, eulers.x / degrees, eulers.z / degrees));
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            if (Vector3.Magnitude(axis) == 0)
            {
                return identity;
            }
            return new Quaternion(Numerics.Quaternion.CreateFromAxisAngle(Numerics.Vector3.Normalize(axis.ToNumerics()), angle / degrees));
        }

        // b's rotation, then a's.
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.ToNumerics() * b.ToNumerics());

        public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.From(Numerics.Vector3.Transform(v.ToNumerics(), q.ToNumerics()));

        // Degrees about x, y and z, each in [0, 360), read back in Unity's order.
        internal Vector3 eulerAngles
        {
            get
            {
                Vector3 forward = this * new Vector3(0, 0, 1);
                Vector3 right = this * new Vector3(1, 0, 0);
                Vector3 up = this * new Vector3(0, 1, 0);
                return new Vector3(Wrap(MathF.Asin(Math.Clamp(-forward.y, -1, 1))), Wrap(MathF.Atan2(forward.x, forward.z)), Wrap(MathF.Atan2(right.y, up.y)));
            }
        }

        static float Wrap(float radians)
        {
            float angle = radians * degrees % 360;
            angle = angle < 0 ? angle + 360 : angle;
            return angle >= 360 ? 0 : angle;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;

        public static float Pow(float f, float p) => MathF.Pow(f, p);
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static float Log(float f) => MathF.Log(f);
        public static float Abs(float f) => MathF.Abs(f);

        // The shortest turn from current to target, in degrees, in [-180, 180).
        public static float DeltaAngle(float current, float target) => ((target - current) % 360 + 540) % 360 - 180;
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();

        public static float value
        {
            // NextSingle gives values in [0, 1), so 1 never comes out here, unlike Unity, whose
            // Random.value can also return 1.
            get { return source.NextSingle(); }
        }

        // Uniform on the sphere: a uniform height, and a uniform turn about the vertical.
        public static Vector3 onUnitSphere
        {
            get
            {
                float height = 2 * value - 1;
                float turn = 2 * MathF.PI * value;
                float radius = MathF.Sqrt(1 - height * height);
                return new Vector3(radius * MathF.Cos(turn), radius * MathF.Sin(turn), height);
            }
        }

        // A uniformly random rotation, from three uniform numbers (Shoemake's method).
        public static Quaternion rotation
        {
            get
            {
                float u = value, first = 2 * MathF.PI * value, second = 2 * MathF.PI * value;
                float a = MathF.Sqrt(1 - u), b = MathF.Sqrt(u);
                return new Quaternion(a * MathF.Sin(first), a * MathF.Cos(first), b * MathF.Sin(second), b * MathF.Cos(second));
            }
        }
    }
}
