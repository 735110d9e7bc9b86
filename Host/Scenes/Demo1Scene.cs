// Scene builder (being written).
namespace Host
{
    public static class Demo1Scene
    {
        public static void Build()
        {
        }
    }
}
