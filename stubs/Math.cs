// Stand-in for the Unity engine's value types: vectors, a rotation about Z, colours and Mathf.
namespace UnityEngine;

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z = 0f)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 zero => new Vector3(0f, 0f, 0f);
    public static Vector3 one => new Vector3(1f, 1f, 1f);
    public static Vector3 forward => new Vector3(0f, 0f, 1f);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    /// <summary>
    /// t is not clamped to 0..1 in this stub, unlike Unity's Vector3.Lerp, which clamps it.
    /// </summary>
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + Scale(b - a, new Vector3(t, t, t));
}

/// <summary>A rotation about the Z axis, the only one a 2D game turns about.</summary>
public struct Quaternion
{
    float _z;

    /// <summary>
    /// Only the axis's z part is used in this stub, so an axis off Z scales or drops the turn,
    /// unlike Unity, which turns about any normalized axis.
    /// </summary>
    public static Quaternion AngleAxis(float angle, Vector3 axis) => new Quaternion { _z = angle * axis.z };

    public static Vector3 operator *(Quaternion rotation, Vector3 v)
    {
        float radians = rotation._z * MathF.PI / 180f, cos = MathF.Cos(radians), sin = MathF.Sin(radians);
        return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
    }
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1f)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    public static Color white => new Color(1f, 1f, 1f);
    public static Color green => new Color(0f, 1f, 0f);
    public static Color Lerp(Color a, Color b, float t) =>
        new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);

    public override string ToString() => $"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
}

public static class Mathf
{
    public const float Rad2Deg = 180f / MathF.PI;
    public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    public static int Min(int a, int b) => Math.Min(a, b);
}
