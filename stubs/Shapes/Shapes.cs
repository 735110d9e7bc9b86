// Stand-in for Shapes: shape components keep the values set on them and immediate-mode Draw calls draw nothing.
using UnityEngine;

namespace Shapes
{
    public enum ThicknessSpace { Meters, Pixels, Noots }
    public enum RectPivot { Corner, Center }

    public class ShapeRenderer : MonoBehaviour
    {
        [SerializeField] Color color = Color.white;
        public Color Color { get => color; set => color = value; }
    }

    /// <summary>
    /// Line keeps only Color here, while the Shapes Line component also has Start, End and
    /// Thickness.
    /// </summary>
    public class Line : ShapeRenderer { }

    public class Disc : ShapeRenderer
    {
        [SerializeField] float radius = 1f, thickness = 0.5f, angRadiansEnd = Mathf.PI * 2;
        public float Radius { get => radius; set => radius = value; }
        public float Thickness { get => thickness; set => thickness = value; }
        public float AngRadiansEnd { get => angRadiansEnd; set => angRadiansEnd = value; }
    }

    public static class Draw
    {
        public static ThicknessSpace ThicknessSpace { get; set; }
        public static void Ring(Vector3 pos, Vector3 normal, float radius, float thickness, Color color) { }
        public static void RectangleBorder(Vector3 pos, Vector3 normal, Vector2 size, RectPivot pivot, float thickness, Color color) { }
    }
}
