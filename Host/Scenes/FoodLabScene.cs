// Scene builder (being written).
namespace Host
{
    public static class FoodLabScene
    {
        public static void Build()
        {
        }
    }
}
