// Scene builder (being written).
namespace Host
{
    public static class KitchenScene
    {
        public static void Build()
        {
        }
    }
}
