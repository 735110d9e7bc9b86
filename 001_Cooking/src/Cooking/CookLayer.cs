namespace Cooking
{
    /// <summary>
    /// Layers food renderers move between: Focus while examined up close, Food otherwise.
    /// </summary>
    public static class CookLayer
    {
        public const int Food = Layers.Food;
        public const int Focus = Layers.FocusFoodModal;
    }
}
