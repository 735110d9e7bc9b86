/*
 * Spawns each configured food prefab, with no parent, at its configured position and attaches the
 * new food to that config's placer at the same position.
 */
using Cyletix;

namespace Cooking
{
    public class BowersManager : MonoSingleton<BowersManager>
    {
        public void AssignFoods(FoodPlaceConfig[] placeConfigs)
        {
            foreach (var config in placeConfigs)
            {
                var food = config.foodPrefab.GenFromPrefab(null, config.position, false);
                food.AddToPlacer(config.placer, config.position);
            }
        }
    }
}
