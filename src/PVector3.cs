/*
 * Three-float vector class that mirrors part of UnityEngine.Vector3 and converts to and from it
 * implicitly. It is a reference type, so every operator, projection and named constant returns a
 * new instance rather than changing an existing one. Normalize returns zero for near-zero lengths
 * instead of dividing by them.
 */
using UnityEngine;


public class PVector3
{
    public float x;
    public float y;
    public float z;

    public PVector3()
    {
    }

    public PVector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public override string ToString()
    {
        return string.Concat("(", x, ", ", y, ", ", z, ")");
    }

    /// <summary>
    /// Each access builds a new instance, so changing the returned object cannot affect later uses
    /// of zero, right, up or forward.
    /// </summary>
    public static PVector3 zero { get { return new PVector3(0f, 0f, 0f); } }
    public static PVector3 right { get { return new PVector3(1, 0, 0); } }
    public static PVector3 up { get { return new PVector3(0, 1, 0); } }
    public static PVector3 forward { get { return new PVector3(0, 0, 1); } }

    /// <summary>
    /// The square root is taken in double and narrowed to float, while sqrMagnitude skips the root
    /// and suits length comparisons.
    /// </summary>
    public float magnitude { get { return (float)System.Math.Sqrt(x * x + y * y + z * z); } }
    public float sqrMagnitude { get { return x * x + y * y + z * z; } }
    public PVector3 normalized { get { return Normalize(this); } }

    public PVector3 XY() { return new PVector3(x, y, 0f); }
    public PVector3 YZ() { return new PVector3(0f, y, z); }
    public PVector3 XZ() { return new PVector3(x, 0f, z); }

    /// <summary>
    /// These project onto a plane and then normalize, so (3,5,4).XZN() gives (3,0,4)/5 =
    /// (0.6,0,0.8).
    /// </summary>
    public PVector3 XYN() { return new PVector3(x, y, 0f).normalized; }
    public PVector3 YZN() { return new PVector3(0f, y, z).normalized; }
    public PVector3 XZN() { return new PVector3(x, 0f, z).normalized; }

    public static PVector3 operator *(PVector3 lhs, float rhs) { return new PVector3(lhs.x * rhs, lhs.y * rhs, lhs.z * rhs); }
    public static PVector3 operator /(PVector3 lhs, float rhs) { return new PVector3(lhs.x / rhs, lhs.y / rhs, lhs.z / rhs); }
    public static PVector3 operator +(PVector3 lhs, PVector3 rhs) { return new PVector3(lhs.x + rhs.x, lhs.y + rhs.y, lhs.z + rhs.z); }
    public static PVector3 operator -(PVector3 lhs, PVector3 rhs) { return new PVector3(lhs.x - rhs.x, lhs.y - rhs.y, lhs.z - rhs.z); }

    public static float Dot(PVector3 lhs, PVector3 rhs) { return lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z; }
    /// <summary>
    /// Component formula for the cross product, so Cross(right, up) = (0*0-0*1, 0*0-1*0, 1*1-0*0) =
    /// (0,0,1), which is forward.
    /// </summary>
    public static PVector3 Cross(PVector3 lhs, PVector3 rhs) { return new PVector3(lhs.y * rhs.z - lhs.z * rhs.y, lhs.z * rhs.x - lhs.x * rhs.z, lhs.x * rhs.y - lhs.y * rhs.x); }

    public static PVector3 Normalize(PVector3 value)
    {
        float n = value.magnitude;
        // Any magnitude of 0.00001 or less returns zero, so a zero vector never divides by 0,
        // while (3,0,4) divides by 5 to give (0.6,0,0.8).
        if (n > 0.00001f)
            return value / n;
        return zero;
    }

    public static float Distance(PVector3 a, PVector3 b)
    {
        // Gives the same value as (a - b).magnitude.
        PVector3 delta = new PVector3(a.x - b.x, a.y - b.y, a.z - b.z);
        return (float)System.Math.Sqrt(delta.x * delta.x + delta.y * delta.y + delta.z * delta.z);
    }

    /// <summary>
    /// Each conversion copies x, y and z into a new value of the other type.
    /// </summary>
    public static implicit operator Vector3(PVector3 v)
    {
        return new Vector3(v.x, v.y, v.z);
    }

    public static implicit operator PVector3(Vector3 v)
    {
        return new PVector3(v.x, v.y, v.z);
    }
}
