// The FoodLab test scene (build index 3), built as its Unity scene would hold it: two foods floating without gravity side
// by side, and a plane cutter at the point where they meet, which cuts both once the scene starts.
using Cooking;
using Cooking.FoodLab;
using UnityEngine;
using static Host.SceneBuilder;

namespace Host
{
    public static class FoodLabScene
    {
        public static void Build()
        {
            MainCamera(null, new Vector3(0, 0.1f, -0.4f));
            var beef = KitchenScene.Config("Beef", new Color(0.6f, 0.1f, 0.1f), new Color(0.5f, 0.3f, 0.2f));
            var pepper = KitchenScene.Config("Pepper", new Color(0.8f, 0.1f, 0f), new Color(0.5f, 0.2f, 0f));
            var foods = new[]
            {
                KitchenScene.Food("Beef", null, new Vector3(0, 0, 0.025f), new Vector3(0.1f, 0.05f, 0.05f), beef, Tags.Beef),
                KitchenScene.Food("Red Pepper", null, new Vector3(0, 0, -0.02f), new Vector3(0.08f, 0.04f, 0.04f), pepper, Tags.RedPepper),
            };
            Obj("Food Lab Manager", null, typeof(FoodLabManager)).GetComponent<FoodLabManager>().foods = foods;
            Obj("Plane Cutter", null, new Vector3(0.01f, 0, 0), typeof(PlaneCutter)).transform.rotation = Quaternion.Euler(0, 0, 10);
        }
    }
}
