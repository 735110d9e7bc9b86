/*
 * Serializable inspector data grouping a food prefab, a food placer and a position; it holds no
 * logic.
 */
using System;
using DG.Tweening;
using Cyletix;
using UnityEngine;
using UnityEngine.Serialization;
using Cooking.Scoring;

namespace Cooking
{
    [Serializable]
    public class FoodPlaceConfig
    {
        public FoodController foodPrefab;
        public FoodPlacer placer;
        public Vector3 position;
    }
}
