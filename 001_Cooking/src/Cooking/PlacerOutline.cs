namespace Cooking
{
    /// <summary>
    /// Links a placer collider to its food placer.
    /// </summary>
    public class PlacerOutline : Outliner
    {
        public FoodPlacer linkedPlacer;
    }
}
