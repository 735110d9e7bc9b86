using UnityEngine;

public static class UnityExtensions
{
    /// <summary>
    /// World length that screenSize pixels span at distance from a perspective camera, measured
    /// on the screen's height: at 60 degrees of field of view, 1080 pixels span about 1.15 units
    /// at distance 1.
    /// </summary>
    public static float ScreenToWorldSize(Camera camera, float screenSize, float distance)
    {
        float worldHeight = 2f * distance * Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
        return screenSize * worldHeight / Screen.height;
    }
}
