/*
 * Holds the tuning data for one kind of food as an asset: physics presets, cooking curves,
 * colours, sound events and names. Each rate is the product of several AnimationCurve factors,
 * each evaluated at temperature, blood or size, scaled by timeScale. UpdateFoodState advances
 * blood, ripeness, shrink and burn in a FoodState for one time step and returns the blood amount
 * released. The smaller getters compute the blood released by a cut, burn strength, seasoning and
 * oil uptake. ApplyViewConfig copies the preset for the food's current view state onto its
 * Rigidbody and Collider.
 */
using System;
using FMODUnity;
using I2.Loc;
using UnityEngine;

namespace Cooking
{
    /// <summary>
    /// One physics preset. ApplyViewConfig copies it onto a food's Rigidbody and Collider.
    /// </summary>
    [Serializable]
    public class StateConfig
    {
        /// <summary>
        /// 摩擦力.
        /// </summary>
        public PhysicMaterial physicMaterial;

        /// <summary>
        /// 质量.
        /// </summary>
        public float mass = 10f;

        /// <summary>
        /// 阻力.
        /// </summary>
        public float drag = 10f;

        /// <summary>
        /// 角阻力.
        /// </summary>
        public float angularDrag = 10f;
    }

    [CreateAssetMenu(fileName = "FoodConfig", menuName = "Cooking/FoodConfig", order = 0)]
    public class FoodConfig : ScriptableObject
    {
        /// <summary>
        /// Selected by GetStateConfig, where the Cooking state maps to fryingStateConfig.
        /// </summary>
        public StateConfig inBowlStateConfig = new StateConfig();
        public StateConfig cuttingStateConfig = new StateConfig();
        public StateConfig fryingStateConfig = new StateConfig();

        /// <summary>
        /// 确定食物的大小
        /// </summary>
        public float sizeFactor = 1f;

        /// <summary>
        /// 被切割后看上去的大小（与size正相关）
        /// </summary>
        public float extendPerUnit = .5f;


        /// <summary>
        /// Fraction of current blood removed by one cut. Blood 1 loses 0.05 per cut.
        /// </summary>
        public float cutBloodLossPercent = .05f;
        public float minCutSize = 0.01f;
        /// <summary>
        /// Multiplies the results of GetRipeSpeed, GetBloodLossSpeed and GetBurnStrength.
        /// </summary>
        public float timeScale = 0.1f;

        public AnimationCurve shrinkAtRipe =
            new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0.85f));

        public AnimationCurve shrinkAtBlood =
            new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f), new Keyframe(1.5f, 1.2f));

        /// <summary>
        /// Gives 0 at temperature 20 and 1 at 200. With the default wrap mode, values outside that
        /// range take the nearest end value.
        /// </summary>
        public AnimationCurve ripeSpeedAtTemp =
            new AnimationCurve(new Keyframe(20, 0f), new Keyframe(200, 1f, 0.08f, 0.08f));

        public AnimationCurve ripeSpeedAtBlood =
            new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));

        /// <summary>
        /// Falls from 1 at size 0 to 0.1 at size 0.2, so larger pieces ripen more slowly.
        /// </summary>
        public AnimationCurve ripeSpeedAtSize =
            new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.2f, 0.1f));

        public AnimationCurve bloodLossSpeedAtTemp =
            new AnimationCurve(new Keyframe(20f, 0.01f), new Keyframe(200f, 0.5f));

        public AnimationCurve bloodLossSpeedAtSize =
            new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.2f, 0.1f));

        public AnimationCurve bloodLossSpeedAtBlood =
            new AnimationCurve(new Keyframe(0.2f, 0.1f), new Keyframe(1f, 1.3f));

        /// <summary>
        /// Upper clamp for blood in UpdateFoodState, so shrinkAtBlood is only ever evaluated up to
        /// this value, not at its 1.5 key.
        /// </summary>
        public float bloodMax = 1.2f;


        public Gradient ripeLineGradient;

        public Color32 originColor = Color.white;
        public Color32 fullRipeColor = Color.red;
        public float noBloodSaturationLoss = .3f;
        public float noBloodLightnessGain = 0.25f;

        public Color foodColor;

        /// <summary>
        /// Converts a drop in blood fraction, times size, into the amount returned by
        /// UpdateFoodState and GetCutBloodLoss.
        /// </summary>
        public float bloodPerSize = 2000;
        public float getTempTimePerSize = 40;


        public AnimationCurve burnStrengthAtTemp =
            new AnimationCurve(new Keyframe(120f, 0f), new Keyframe(200f, 0.3f));

        public AnimationCurve burnStrengthAtRipe =
            new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 0.3f), new Keyframe(1, 1));


        public const float seasoningSpeed = 0.01f;


        public AnimationCurve oilSpeedAtTemp =
            new AnimationCurve(new Keyframe(50f, 0.01f), new Keyframe(200f, 0.1f));

        public AnimationCurve oilSpeedAtSize =
            new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.2f, 0.01f));

        public float oilSpeedAdjust = 1f;
        public float oilExtendMax = 4f;
        public float oilAlphaMax = 1f;

        /// <summary>
        /// How much the sauce influence the food color
        /// </summary>
        public float sauceColorInfluence = 1f;

        /// <summary>
        /// Water on surface, will move to wok once hit liquid
        /// </summary>
        [Tooltip("Water on surface, will move to wok once hit liquid")]
        public float surfaceWaterPerSize;

        public float spicyPerSize;
        public float lineRadius = 0.005f;
        public float lineSpeed = 1f;

        /// <summary>
        /// Each string event path is paired with the EventReference field named in its MigrateTo;
        /// Cuttable plays _cutSfx.
        /// </summary>
        [EventRef(MigrateTo = "_cutSfx")] public string cutSfx;
        [SerializeField] public EventReference _cutSfx;
        [EventRef(MigrateTo = "_plateSfx")] public string plateSfx;
        [SerializeField] public EventReference _plateSfx;
        [EventRef(MigrateTo = "_boardSfx")] public string boardSfx;
        [SerializeField] public EventReference _boardSfx;
        [EventRef(MigrateTo = "_wokSfx")] public string wokSfx;
        [SerializeField] public EventReference _wokSfx;
        [EventRef(MigrateTo = "_pickSfx")] public string pickSfx;
        [SerializeField] public EventReference _pickSfx;

        public string displayName;
        public LocalizedString localizedName;
        public string nameCn;

        [Multiline] public string description;

        /// <summary>
        /// At temperature 200, blood 1 and size 0, all three factors are 1, so with timeScale 0.1
        /// the result is 0.1 per second.
        /// </summary>
        private float GetRipeSpeed(float temp, float blood, float size)
        {
            float kTemp = ripeSpeedAtTemp.Evaluate(temp);
            float kBlood = ripeSpeedAtBlood.Evaluate(blood);
            float kSize = ripeSpeedAtSize.Evaluate(size);
            return kTemp * kBlood * kSize * timeScale;
        }

        /// <summary>
        /// Takes size before blood, unlike GetRipeSpeed, so arguments must be passed in this order.
        /// </summary>
        private float GetBloodLossSpeed(float temp, float size, float blood)
        {
            float kTemp = bloodLossSpeedAtTemp.Evaluate(temp);
            float kSize = bloodLossSpeedAtSize.Evaluate(size);
            float kBlood = bloodLossSpeedAtBlood.Evaluate(blood);
            return kTemp * kSize * kBlood * timeScale;
        }

        /// <summary>
        /// Blood loss is computed from the old blood value. Ripening then uses the new, not yet
        /// clamped, blood value. Both are clamped afterwards, and shrink is taken from the clamped
        /// values. Once ripe exceeds 0.9, burn grows by 0.8 times the unclamped ripening step, so
        /// it keeps rising after ripe reaches 1. The return value scales with noRipeSize, so size 0
        /// returns 0 even when blood falls.
        /// </summary>
        public float UpdateFoodState(FoodState foodState, float dt)
        {
            float currTemp = foodState.temperature;
            float currSize = foodState.noRipeSize;
            float currBlood = foodState.blood;
            currBlood -=
                GetBloodLossSpeed(currTemp, currSize, currBlood) * dt;

            float currRipe = foodState.ripe;
            float ripeSpeed = GetRipeSpeed(currTemp, currBlood, currSize) * dt;
            currRipe += ripeSpeed;
            currRipe = Mathf.Clamp01(currRipe);
            currBlood = Mathf.Clamp(currBlood, 0, bloodMax);
            var currShrink =
                shrinkAtRipe.Evaluate(currRipe) * shrinkAtBlood.Evaluate(currBlood);

            // Measured after clamping, so a value pushed to 0 or bloodMax counts only the change
            // actually applied.
            float bloodloss = foodState.blood - currBlood;
            foodState.blood = currBlood;
            foodState.ripe = currRipe;
            foodState.shrink = currShrink;
            if (currRipe > 0.9f)
            {
                foodState.burn += ripeSpeed * 0.8f;
            }

            return bloodloss * currSize * bloodPerSize;
        }

        /// <summary>
        /// Changes foodState.blood as well as returning a value. For blood 0.8, size 0.1 and
        /// bloodPerSize 2000, blood becomes 0.76 and the result is 0.1 × 2000 × 0.04 = 8.
        /// </summary>
        public float GetCutBloodLoss(FoodState foodState)
        {
            float bloodBefore = foodState.blood;
            float size = foodState.noRipeSize;

            float percent = bloodBefore * cutBloodLossPercent;
            foodState.blood = bloodBefore - percent;

            return size * bloodPerSize * percent;
        }

        /// <summary>
        /// Zero below temperature 120. At 200 with ripe 1 the result is 0.3 × 1 × 0.1 = 0.03.
        /// </summary>
        public float GetBurnStrength(float temp, float ripe)
        {
            float kTemp = burnStrengthAtTemp.Evaluate(temp);
            float kRipe = burnStrengthAtRipe.Evaluate(ripe);
            return kTemp * kRipe * timeScale;
        }

        public float GetSeasoning(float curr, float target, float temp, float dt)
        {
            // Mathf.Lerp clamps its fraction to 1, so a large step lands exactly on target. At
            // temperature 80 with dt 0.1 the fraction is 1.2 × 0.1 / 5 = 0.024.
            return Mathf.Lerp(curr, target, (temp / 80 + 0.2f) * dt / 5f);
        }

        public float GetAddOilStep(float temp, float size, float liquidOilPercent, float dt)
        {
            // Returns 0 whenever the liquid holds no oil, because liquidOilPercent is one of the
            // factors.
            return oilSpeedAdjust *
                   oilSpeedAtTemp.Evaluate(temp) * oilSpeedAtSize.Evaluate(size) * liquidOilPercent *
                   dt;
        }

        public StateConfig GetStateConfig(FoodViewState state)
        {
            switch (state)
            {
                case FoodViewState.InBowl:
                    return inBowlStateConfig;
                case FoodViewState.Cooking:
                    return fryingStateConfig;
                case FoodViewState.Cutting:
                    return cuttingStateConfig;
                // Any other state falls back to the in-bowl preset.
                default:
                    return inBowlStateConfig;
            }
        }

        /// <summary>
        /// Reads the view state at call time, so the physics matches a state change only if this
        /// runs after the change.
        /// </summary>
        public void ApplyViewConfig(FoodController foodController)
        {
            FoodViewState state = foodController.foodViewState.CurrentStateID;
            StateConfig stateConfig = GetStateConfig(state);
            Rigidbody rig = foodController.rig;
            rig.mass = stateConfig.mass;
            rig.drag = stateConfig.drag;
            rig.angularDrag = stateConfig.angularDrag;
            foodController.col.material = stateConfig.physicMaterial;
        }
    }
}
