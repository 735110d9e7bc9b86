/*
 * Scans what a camera sees by casting a grid of rays through CameraCast and sums up the hits in a
 * PhotoInfo. rayResult is reused and cleared on each call and maps each hit GameObject to its cast
 * info. An object's share of the resolution × resolution grid becomes the percent for the wok,
 * cutting board and serve plate. Each food is counted, along with whether it is small, has no
 * placer or is on the serve plate. The result is also logged as JSON.
 */
using System.Collections.Generic;
using Cyletix;
using UnityEngine;

namespace Cooking
{
    [System.Serializable]
    public class PhotoXRay
    {
        /// <summary>
        /// Side length of the ray grid; each percent divides an object's hit boxes by its square.
        /// </summary>
        [SerializeField] protected int resolution = 4;
        [SerializeField] protected LayerMask photoRayLayerMask;
        [SerializeField] protected LayerMask photoTargetLayerMask;
        /// <summary>
        /// A cut food whose noRipeSize is below this counts as small.
        /// </summary>
        [SerializeField] protected float smallSize = 0.004f;

        private Dictionary<GameObject, CameraCastInfo> rayResult = new Dictionary<GameObject, CameraCastInfo>();

        public PhotoInfo ScanCamera(Camera camera)
        {
            var photoInfo = new PhotoInfo();
            photoInfo.FOV = camera.fieldOfView;

            rayResult.Clear();
            CameraCast.CastAll(camera, rayResult, photoRayLayerMask, photoTargetLayerMask, 3f, 0.1f, resolution, 0.8f);
            // Resolution 4 gives 16 cells, so an object hit in 6 of them gets 6 / 16 = 0.375.
            int resSquare = resolution * resolution;
            foreach (var cameraCastInfo in rayResult.Values)
            {
                GameObject hitObject = cameraCastInfo.gameObject;
                switch (hitObject.layer)
                {
                    // If several objects share this layer, the last one enumerated sets the
                    // percent.
                    case Layer.WOK:
                        photoInfo.isWokInside = true;
                        photoInfo.wokPercent = (float)cameraCastInfo.hitBoxes / resSquare;
                        break;
                    case Layer.CUTTING_BOARD:
                        photoInfo.isCuttingBoardInside = true;
                        photoInfo.cuttingBoardPercent = (float)cameraCastInfo.hitBoxes / resSquare;
                        break;
                    case Layer.FOOD:
                        var food = cameraCastInfo.collider.attachedRigidbody.GetComponent<FoodController>();
                        var state = food.foodState;
                        photoInfo.foodCount += 1;
                        if (state.hasCut && state.noRipeSize < smallSize)
                        {
                            photoInfo.smallSizeCount++;
                        }

                        // A food with no placer counts as unplated, and one on a placer tagged
                        // ServePlate counts as served; a food on any other placer adds to neither.
                        if (food.currentPlacer == null)
                        {
                            photoInfo.noPlateFoodCount += 1;
                        } else if (food.currentPlacer.CompareTag(Tags.ServePlate))
                        {
                            photoInfo.foodsInServe += 1;
                        }

                        break;
                    case Layer.PLATE:
                        // Only plates tagged ServePlate are recorded; other plates are ignored.
                        if (hitObject.CompareTag(Tags.ServePlate))
                        {
                            photoInfo.isServePlateInside = true;
                            photoInfo.servePlatePercent = (float)cameraCastInfo.hitBoxes / resSquare;
                        }

                        break;
                    // These layers can be hit but add nothing to the summary.
                    case Layer.PHONE_OBJECT:
                        break;
                    case Layer.PAINTING:
                        break;
                }
            }

            var infoJson = JsonUtility.ToJson(photoInfo, true);
            this.Watch("Info", infoJson);
            Debug.Log(infoJson);
            return photoInfo;
        }
    }
}
