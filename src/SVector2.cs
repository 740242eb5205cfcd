/*
 * Holds a 2-D float vector in a serializable class, built from a Vector2 or from a Vector3 with z
 * dropped. Two instances compare equal only when x and y are exactly equal.
 */
using System;
using UnityEngine;

/// <summary>
/// A serializable 2-D vector. Compares by value, so presets holding equal positions match.
/// </summary>
[Serializable]
public class SVector2
{
    public float x;
    public float y;

    public SVector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public SVector2(Vector2 v) : this(v.x, v.y)
    {
    }

    public SVector2(Vector3 v) : this(v.x, v.y)
    {
    }

    public Vector2 ToVector2()
    {
        return new Vector2(x, y);
    }

    public override string ToString()
    {
        return "(" + x + ", " + y + ")";
    }

    public static bool operator ==(SVector2 a, SVector2 b)
    {
        if (ReferenceEquals(a, b)) return true;
        if ((object)a == null || (object)b == null) return false;
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(SVector2 a, SVector2 b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return this == (obj as SVector2);
    }

    public override int GetHashCode()
    {
        // Shifting y before the XOR means swapped pairs such as (1, 2) and (2, 1) do not in
        // general hash alike.
        return x.GetHashCode() ^ (y.GetHashCode() << 2);
    }
}
