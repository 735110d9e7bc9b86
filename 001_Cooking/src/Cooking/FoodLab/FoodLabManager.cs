using UnityEngine;

namespace Cooking.FoodLab
{
    public class FoodLabManager : MonoBehaviour
    {
        public FoodController[] foods;

        private void Awake()
        {
            foreach(var food in foods)
            {
                // Gravity is off so the test foods stay where they were placed.
                food.rig.useGravity = false;
            }

            // Food layer objects do not collide with each other, so cut halves can overlap without
            // pushing apart.
            Physics.IgnoreLayerCollision(Layers.Food, Layers.Food);
        }

        private void Setup()
        {
            foods = FindObjectsOfType<FoodController>();
        }
    }
}
