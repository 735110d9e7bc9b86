/*
 * Plain result of PhotoXRay.ScanCamera: which kitchen objects a photo framed, their percent fields
 * as fractions from 0 to 1 of the ray grid cells hit, and counts of the foods seen.
 */
using UnityEngine;

namespace Cooking
{
    public class PhotoInfo
    {
        public Texture2D texture;
        public float FOV;

        public bool isWokInside;
        public float wokPercent;
        public bool isCuttingBoardInside;
        public float cuttingBoardPercent;
        public int foodCount;
        public int smallSizeCount;
        public int noPlateFoodCount;
        public int uncutFoodCount;

        public bool isServePlateInside;
        public float servePlatePercent;
        public int foodsInServe;
    }
}
