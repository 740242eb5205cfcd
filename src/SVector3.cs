using System;
using UnityEngine;

/// <summary>
/// A serializable 3-D vector, also used to store a colour's r, g and b.
/// </summary>
[Serializable]
public class SVector3
{
    public float x;
    public float y;
    public float z;

    public SVector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public SVector3(Vector3 v) : this(v.x, v.y, v.z)
    {
    }

    public static SVector3 FromColor(Color c)
    {
        return new SVector3(c.r, c.g, c.b);
    }

    public Color ToColor
    {
        get { return new Color(x, y, z); }
    }

    public Vector3 ToVector3()
    {
        return new Vector3(x, y, z);
    }

    public override string ToString()
    {
        return "(" + x + ", " + y + ", " + z + ")";
    }
}
