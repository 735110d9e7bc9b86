namespace Cooking
{
    /// <summary>
    /// Links a food collider to its food.
    /// </summary>
    public class FoodOutline : Outliner
    {
        public FoodController linkedFood;
    }
}
