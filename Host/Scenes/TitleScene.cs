// Scene builder (being written).
namespace Host
{
    public static class TitleScene
    {
        public static void Build()
        {
        }
    }
}
