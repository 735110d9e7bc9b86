// The game's scenes by build index, as the build settings list them.
using UnityEngine.SceneManagement;

namespace Host
{
    public static class SceneList
    {
        public const int Title = 0, Kitchen = 1, Demo1 = 2, FoodLab = 3, CyletixPrototype = 4;
        /// <summary>The scene the host starts with when none is given.</summary>
        public const int DefaultScene = Title;

        public static void Register()
        {
            SceneManager.RegisterScene(Title, "Title", TitleScene.Build);
            SceneManager.RegisterScene(Kitchen, "Kitchen", KitchenScene.Build);
            SceneManager.RegisterScene(Demo1, "Demo1", Demo1Scene.Build);
            SceneManager.RegisterScene(FoodLab, "FoodLab", FoodLabScene.Build);
            SceneManager.RegisterScene(CyletixPrototype, "CyletixPrototype", CyletixScene.Build);
        }
    }
}
