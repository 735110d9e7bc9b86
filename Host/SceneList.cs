// The game's scenes by build index, as the build settings list them.
using UnityEngine.SceneManagement;

namespace Host
{
    public static class SceneList
    {
        public const int CyletixPrototype = 4;
        /// <summary>The scene the host starts with when none is given.</summary>
        public const int DefaultScene = CyletixPrototype;

        public static void Register()
        {
            SceneManager.RegisterScene(CyletixPrototype, "CyletixPrototype", CyletixScene.Build);
        }
    }
}
