using System;
using UnityEngine;

namespace Cooking
{
    /// <summary>
    /// Cooking state of one piece of food. FoodConfig's maths change it in place, and each half of
    /// a cut gets its own copy.
    /// </summary>
    [Serializable]
    public class FoodState
    {
        /// <summary>
        /// Size before cooking shrinks it: the volume of the meshes times FoodConfig.sizeFactor.
        /// </summary>
        public float noRipeSize;

        /// <summary>
        /// Extent of the uncooked meshes along each local axis, in world units.
        /// </summary>
        public Vector3 noRipeSize3D;

        public bool hasCut;
        public float temperature = 20f;
        public float blood = 1f;
        public float ripe;
        public float shrink = 1f;
        public float burn;
        public float oil;
        public float salt;
        public float soySauce;

        public float Size => noRipeSize * shrink;

        /// <summary>
        /// Soy sauce tastes salty as well.
        /// </summary>
        public float SaltTaste => salt + soySauce;
    }
}
