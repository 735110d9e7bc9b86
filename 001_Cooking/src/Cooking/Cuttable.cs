/*
 * Cuts a food object along a plane and turns each resulting mesh into its own FoodController. Cut
 * stores the callback and cutting normal, then starts an asynchronous slice with the food's
 * renderers. OnSliceFinished later wraps the pieces, gives them a small gap along the normal and
 * destroys the original. It then briefly limits how fast overlapping rigidbodies can push apart
 * and hands the pieces to the stored callback. The callback and normal are single fields, so a
 * second Cut before the first finishes replaces them.
 */
using WelnoLio.ObjectSlicer;
using System.Collections;
using UnityEngine;
using Cooking.Audio;

namespace Cooking
{
    /// <summary>
    /// Slices a food in two through the WelnoLio slicer and turns each half into its own
    /// FoodController.
    /// </summary>
    public class Cuttable : BzSliceableObjectBase
    {
        public FoodController foodController;

        protected FoodConfig foodConfig;
        protected FoodState foodState;
        protected float lastCuttingTime;
        /// <summary>
        /// Set by each Cut and read by OnSliceFinished, so only the most recent caller is notified.
        /// </summary>
        protected CutCallback callback;
        protected Vector3 currentCuttingNormal;

        public delegate void CutCallback(FoodController[] foods, BzSliceTryResult sliceResult);

        private void Awake()
        {
            // Slice results arrive later through OnSliceFinished rather than during Cut.
            asynchronously = true;
        }

        private void Start()
        {
            foodConfig = foodController.foodConfig;
            foodState = foodController.foodState;
            // The first renderer's shared material is handed to the slicer, so renderers must hold
            // at least one entry.
            defaultSliceMaterial = foodController.renderers[0].sharedMaterial;
        }

        public void Cut(Vector3 position, Vector3 rightSideNormal, CutCallback callback = null)
        {
            var now = Time.timeSinceLevelLoad;
            // Two cuts within 0.01 seconds only log a warning; the second cut still proceeds.
            if (now - lastCuttingTime < 0.01f)
            {
                Debug.LogWarning(string.Format("Repeat cutting happened on {0}", foodController),
                    gameObject);
            }

            lastCuttingTime = now;
            this.callback = callback;
            currentCuttingNormal = rightSideNormal;
            // The plane passes through position with rightSideNormal as its normal, and the same
            // normal later sets which way each piece is nudged.
            Slice(new Plane(rightSideNormal, position), null, foodController.renderers);
        }

        protected override void OnSliceFinished(BzSliceTryResult result)
        {
            Debug.Log($"Slice {foodController.name} finished: {result.sliced}");
            FoodController[] resultFoodControllers = WrapResults(result);

            if (result.sliced)
            {
                // On success the new pieces get the slowed separation; otherwise the uncut food
                // does.
                SmoothDepenetration(resultFoodControllers);
            }
            else
            {
                SmoothDepenetration(foodController);
            }

            // Receives null for the food array when nothing was sliced.
            callback?.Invoke(resultFoodControllers, result);
        }

        private FoodController[] WrapResults(BzSliceTryResult result)
        {
            if (result.sliced)
            {
                GameObject outObjNeg = result.outObjectNeg;
                GameObject outObjPos = result.outObjectPos;
                Transform parent = foodController.transform.parent;

                FoodController posFood = null;
                FoodController negFood = null;

                if (outObjPos)
                {
                    outObjPos.transform.parent = parent;
                    posFood = FoodController.WrapModel(outObjPos, foodController);
                    posFood.name = foodController.name + "-U";
                    posFood.OnGeneratedFromCut();
                    // Moves this piece 0.0004 along the normal, and the other piece moves the same
                    // amount the opposite way, leaving a 0.0008 gap.
                    posFood.transform.position += currentCuttingNormal * 0.0004f;
                }

                if (outObjNeg)
                {
                    outObjNeg.transform.parent = parent;
                    negFood = FoodController.WrapModel(outObjNeg, foodController);
                    negFood.name = foodController.name + "-L";
                    negFood.OnGeneratedFromCut();
                    negFood.transform.position -= currentCuttingNormal * 0.0004f;
                }

                // Both pieces are marked as cut before the original object is disabled and
                // destroyed.
                posFood.foodState.hasCut = negFood.foodState.hasCut = true;
                foodController.enabled = false;
                Destroy(foodController.gameObject);

                // The positive-side piece is always first and the negative-side piece second.
                return new FoodController[] { posFood, negFood };
            }

            return null;
        }

        public void SmoothDepenetration(FoodController[] foods)
        {
            // Expects at least two entries; a null food yields a null Rigidbody that the coroutine
            // skips. It runs on the first piece, since this food is destroyed at the end of the frame.
            foods[0].StartCoroutine(SmoothDepenetrationCO(new Rigidbody[2]
                {foods[0]?.rig, foods[1]?.rig}));
        }

        public void SmoothDepenetration(FoodController food)
        {
            StartCoroutine(SmoothDepenetrationCO(food.rig));
        }

        /// <summary>
        /// Plays the configured cut event at this transform through AudioManager, or logs an error
        /// with the config as context when no event is set.
        /// </summary>
        public void PlayCutFX()
        {
            if (!foodConfig._cutSfx.IsNull)
            {
                AudioManager.Play(foodConfig._cutSfx, transform);
            }
            else
            {
                Debug.LogError(foodController.name + " has no cutting sfx", foodConfig);
            }
        }

        /// <summary>
        /// Saves each body's maxDepenetrationVelocity and caps it at 0.01 for one second, so
        /// overlapping pieces drift apart instead of jumping. It then restores the saved values.
        /// Null entries keep a zero slot and are skipped both times, and destroyed bodies compare
        /// equal to null by the time of the restore.
        /// </summary>
        public static IEnumerator SmoothDepenetrationCO(Rigidbody[] rigids)
        {
            float[] maxVelocities = new float[rigids.Length];

            for (int i = 0; i < rigids.Length; i++)
            {
                Rigidbody rigid = rigids[i];
                if (rigid == null)
                {
                    continue;
                }

                maxVelocities[i] = rigid.maxDepenetrationVelocity;
                rigid.maxDepenetrationVelocity = 0.01f;
            }

            yield return new WaitForSeconds(1f);

            for (int i = 0; i < rigids.Length; i++)
            {
                Rigidbody rigid = rigids[i];
                if (rigid == null)
                {
                    continue;
                }

                rigid.maxDepenetrationVelocity = maxVelocities[i];
            }
        }

        /// <summary>
        /// Single-body version of the same one-second cap. It stops early if the body is missing at
        /// the start or destroyed during the wait.
        /// </summary>
        public static IEnumerator SmoothDepenetrationCO(Rigidbody rigid)
        {
            float maxVelocity = 0f;

            if (rigid == null)
            {
                yield break;
            }

            maxVelocity = rigid.maxDepenetrationVelocity;
            rigid.maxDepenetrationVelocity = 0.01f;

            yield return new WaitForSeconds(1f);

            if (rigid == null)
            {
                yield break;
            }

            rigid.maxDepenetrationVelocity = maxVelocity;
        }
    }
}
