/*
 * Vector extension helpers: a signed angle, Vector3-to-Vector2 array conversion, and lengthening a
 * vector by a fixed amount.
 */
using UnityEngine;
using System;
using System.Linq;

public static class VectorHelper
{
    public static float Angle(Vector3 from, Vector3 to)
    {
        // The sign comes from the z of the cross product, so it reflects turns in the XY plane:
        // from right to up gives +90.
        int sign = Vector3.Cross(from, to).z < 0 ? -1 : 1;
        return Vector3.Angle(from, to) * sign;
    }

    public static Vector2[] toVector2Array(this Vector3[] from)
    {
        return Array.ConvertAll(from, ToVector2);
    }

    static Vector2 ToVector2(this Vector3 v)
    {
        return v;
    }

    static Vector3 ToVector3(this Vector2 v)
    {
        return v;
    }

    public static Vector3 GetAdd(this Vector3 v, float a)
    {
        // Adds a to the length and keeps the direction: (3,4,0) with a = 1 gives (3.6,4.8,0).
        return v.normalized * (v.magnitude + a);
    }

    public static Vector2 GetAdd(this Vector2 v, float a)
    {
        return v.normalized * (v.magnitude + a);
    }

}
