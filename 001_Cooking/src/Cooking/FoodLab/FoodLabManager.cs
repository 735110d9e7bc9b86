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

            // Layer 13 objects do not collide with each other, so cut halves can overlap without
            // pushing apart.
            Physics.IgnoreLayerCollision(13, 13);
        }

        private void Setup()
        {
            foods = FindObjectsOfType<FoodController>();
        }
    }
}
