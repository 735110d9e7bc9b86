/*
 * Component that only holds a FoodPlacer reference set in the Inspector.
 */
using UnityEngine;

namespace Cooking
{
    public class RefrigeratorPlate : MonoBehaviour
    {
        public FoodPlacer targetPlacer;
    }
}
