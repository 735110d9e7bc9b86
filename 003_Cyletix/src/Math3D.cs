using UnityEngine;

public static class Math3D
{
    /// <summary>
    /// Distance of point from the plane through planePoint, positive on the side planeNormal
    /// points to. planeNormal must be normalized.
    /// </summary>
    public static float SignedDistancePlanePoint(Vector3 planeNormal, Vector3 planePoint, Vector3 point)
    {
        return Vector3.Dot(planeNormal, point - planePoint);
    }
}
