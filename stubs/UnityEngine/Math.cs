// Plain stand-in of the Unity engine's math types (vectors, Quaternion, Color, Mathf, Random, AnimationCurve), not a rebuild: written from what src/ calls.
using System;
using System.Linq;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    public static bool operator ==(Vector3 a, Vector3 b) { Vector3 d = a - b; return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f; }
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public override bool Equals(object o) => o is Vector3 v && v.x == x && v.y == y && v.z == z;
    public override int GetHashCode() => HashCode.Combine(x, y, z);
}

public struct Vector4
{
    public float x, y, z, w;
    public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
}

// Kept as Euler angles (degrees, 0..360): only Euler and eulerAngles are called.
public struct Quaternion
{
    Vector3 e;
    static float Norm(float a) { a %= 360f; return a < 0 ? a + 360f : a; }
    public static Quaternion Euler(float x, float y, float z) { return new Quaternion { e = new Vector3(Norm(x), Norm(y), Norm(z)) }; }
    public static Quaternion Euler(Vector3 v) => Euler(v.x, v.y, v.z);
    /// <summary>
    /// Returns the angles as given to Euler, reduced to 0..360. Unity rebuilds them from the stored
    /// rotation, so (180, 0, 0) can come back there as an equal rotation written as (0, 180, 180).
    /// </summary>
    public Vector3 eulerAngles => e;
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color white => new Color(1, 1, 1, 1);
    public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);
    public static Color black => new Color(0, 0, 0, 1);
    public static Color clear => new Color(0, 0, 0, 0);
    public static bool operator ==(Color p, Color q)
    {
        float dr = p.r - q.r, dg = p.g - q.g, db = p.b - q.b, da = p.a - q.a;
        return dr * dr + dg * dg + db * db + da * da < 1e-10f;
    }
    public static bool operator !=(Color p, Color q) => !(p == q);
    public override bool Equals(object o) => o is Color c && c.r == r && c.g == g && c.b == b && c.a == a;
    public override int GetHashCode() => HashCode.Combine(r, g, b, a);

    public static void RGBToHSV(Color c, out float H, out float S, out float V)
    {
        float max = Math.Max(c.r, Math.Max(c.g, c.b)), d = max - Math.Min(c.r, Math.Min(c.g, c.b));
        V = max;
        S = max > 0 ? d / max : 0;
        if (d <= 0) H = 0;
        else if (max == c.r) H = ((c.g - c.b) / d + 6f) % 6f / 6f;
        else if (max == c.g) H = ((c.b - c.r) / d + 2f) / 6f;
        else H = ((c.r - c.g) / d + 4f) / 6f;
    }

    public static Color HSVToRGB(float H, float S, float V)
    {
        if (S <= 0) return new Color(V, V, V);
        float h = (H % 1f + 1f) % 1f * 6f, f = h - (float)Math.Floor(h);
        float p = V * (1 - S), q = V * (1 - S * f), t = V * (1 - S * (1 - f));
        switch ((int)Math.Floor(h) % 6)
        {
            case 0: return new Color(V, t, p);
            case 1: return new Color(q, V, p);
            case 2: return new Color(p, V, t);
            case 3: return new Color(p, q, V);
            case 4: return new Color(t, p, V);
            default: return new Color(V, p, q);
        }
    }
}

public static class Mathf
{
    public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    public static int RoundToInt(float f) => (int)Math.Round(f);
    public static float Clamp01(float v) => v < 0 ? 0 : v > 1 ? 1 : v;
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float Abs(float f) => Math.Abs(f);
    public static int Abs(int i) => Math.Abs(i);
    public static float Min(float a, float b) => a < b ? a : b;
    public static int Min(int a, int b) => a < b ? a : b;
    public static float Max(float a, float b) => a > b ? a : b;
    public static int Max(int a, int b) => a > b ? a : b;
}

public static class Random
{
    static System.Random rng = new System.Random();
    public static void InitState(int seed) { rng = new System.Random(seed); }
    public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
    /// <summary>
    /// NextDouble stays below 1, so max is never returned here, while Unity's float Range can
    /// return max.
    /// </summary>
    public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
}

public struct Keyframe
{
    public float time, value;
    public Keyframe(float time, float value) { this.time = time; this.value = value; }
}

public class AnimationCurve
{
    public Keyframe[] keys { get; set; }
    public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }
    public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
    {
        return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
    }

    /// <summary>
    /// Interpolates in a straight line between neighbouring keys. Unity evaluates Hermite segments
    /// from key tangents, and Keyframe(time, value) there has flat tangents, so a curve from the
    /// params constructor eases between keys in Unity. Linear matches Unity, which gives both of
    /// its keys the line's slope.
    /// </summary>
    public float Evaluate(float time)
    {
        if (keys.Length == 0) return 0;
        if (time <= keys[0].time) return keys[0].value;
        for (int i = 1; i < keys.Length; i++)
        {
            Keyframe a = keys[i - 1], b = keys[i];
            if (time <= b.time) return b.time > a.time ? a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time) : b.value;
        }
        return keys[keys.Length - 1].value;
    }
}
