// Stand-in for Unity's engine (not the real UnityEngine): the math types Vector2, Vector3, Quaternion, Mathf, Random and Color.
using System;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    public static Vector3 zero => new(0f, 0f, 0f);
    public static Vector3 one => new(1f, 1f, 1f);
    public static Vector3 up => new(0f, 1f, 0f);
    public static Vector3 down => new(0f, -1f, 0f);
    public static Vector3 forward => new(0f, 0f, 1f);
    public static Vector3 back => new(0f, 0f, -1f);
    public static Vector3 right => new(1f, 0f, 0f);
    public static Vector3 left => new(-1f, 0f, 0f);
    public float sqrMagnitude => x * x + y * y + z * z;
    public float magnitude => (float)Math.Sqrt(sqrMagnitude);

    // Length 1, or zero when too short to tell a direction.
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    internal static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
}

// A rotation. Euler angles are in degrees, applied Z first, then X, then Y.
public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);
    public static Quaternion identity => new(0f, 0f, 0f, 1f);

    public static Quaternion Euler(float x, float y, float z)
    {
        double hx = x * Math.PI / 360.0, hy = y * Math.PI / 360.0, hz = z * Math.PI / 360.0;
        return new Quaternion(0f, (float)Math.Sin(hy), 0f, (float)Math.Cos(hy)) * new Quaternion((float)Math.Sin(hx), 0f, 0f, (float)Math.Cos(hx))
            * new Quaternion(0f, 0f, (float)Math.Sin(hz), (float)Math.Cos(hz));
    }

    // The angles (0..360) that Euler turns back into this rotation.
    public Vector3 eulerAngles
    {
        get
        {
            double sinX = 2.0 * (w * x - y * z);
            if (Math.Abs(sinX) > 0.99999)
            {
                // Straight up or down: Y and Z turn about one axis, so Z is 0.
                return new Vector3(Degrees(Math.Sign(sinX) * Math.PI / 2), Degrees(Math.Atan2(-2.0 * (x * z - w * y), 1.0 - 2.0 * (y * y + z * z))), 0f);
            }
            return new Vector3(Degrees(Math.Asin(sinX)), Degrees(Math.Atan2(2.0 * (x * z + w * y), 1.0 - 2.0 * (x * x + y * y))),
                Degrees(Math.Atan2(2.0 * (x * y + w * z), 1.0 - 2.0 * (x * x + z * z))));
        }
    }

    private static float Degrees(double radians)
    {
        double d = radians * 180.0 / Math.PI % 360.0;
        float f = (float)(d < 0 ? d + 360.0 : d);
        return f >= 360f ? 0f : f;
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Vector3 u = new(q.x, q.y, q.z);
        Vector3 t = 2f * Vector3.Cross(u, v);
        return v + q.w * t + Vector3.Cross(u, t);
    }

    public static Quaternion Inverse(Quaternion q)
    {
        float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
        return n == 0f ? q : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
    }

    // Forward along forward, up as near upwards as it can be.
    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
    {
        Vector3 f = forward.normalized;
        if (f.sqrMagnitude < 1e-10f)
        {
            // A zero forward gives identity here with no log message, unlike Unity, which also
            // logs that the look rotation viewing vector is zero.
            return identity;
        }
        Vector3 r = Vector3.Cross(upwards, f);
        if (r.sqrMagnitude < 1e-10f)
        {
            r = Vector3.Cross(new Vector3(0f, 0f, f.y > 0f ? -1f : 1f), f);
        }
        r = r.sqrMagnitude < 1e-10f ? Vector3.right : r.normalized;
        Vector3 u = Vector3.Cross(f, r);
        // The rotation matrix has the columns r, u, f.
        float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
        float trace = m00 + m11 + m22;
        if (trace > 0f)
        {
            float s = (float)Math.Sqrt(trace + 1f) * 2f;
            return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
        }
        if (m00 > m11 && m00 > m22)
        {
            float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
            return new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
        }
        if (m11 > m22)
        {
            float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
            return new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
        }
        float s2 = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
        return new Quaternion((m02 + m20) / s2, (m12 + m21) / s2, 0.25f * s2, (m10 - m01) / s2);
    }

    // Length 1; all zeros (new Quaternion()) counts as no rotation.
    internal Quaternion Normalized()
    {
        float n = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
        return n < 1e-6f ? identity : new Quaternion(x / n, y / n, z / n, w / n);
    }
}

public static class Mathf
{
    public const float Infinity = float.PositiveInfinity;

    public static float Max(float a, float b) => a > b ? a : b;
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);
    public static float Sqrt(float f) => (float)Math.Sqrt(f);
    public static int FloorToInt(float f) => (int)Math.Floor(f);
    public static int CeilToInt(float f) => (int)Math.Ceiling(f);
}

public static class Random
{
    private static System.Random generator = new();

    /// <summary>
    /// This seeds System.Random, so the same seed gives other numbers than in Unity, whose Random
    /// uses an Xorshift 128 generator.
    /// </summary>
    public static void InitState(int seed) => generator = new System.Random(seed);

    // min up to max - 1 (min when max is not above it).
    public static int Range(int minInclusive, int maxExclusive) => maxExclusive > minInclusive ? generator.Next(minInclusive, maxExclusive) : minInclusive;

    // min up to and including max.
    public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * (generator.Next(0, (1 << 24) + 1) / (float)(1 << 24));
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
    public static Color red => new(1f, 0f, 0f, 1f);
    public static Color green => new(0f, 1f, 0f, 1f);
    public static Color white => new(1f, 1f, 1f, 1f);
}
