/*
 * Models the contents of the pan as amounts per seasoning type and derives shares, a boiling
 * point, a fill height and visuals from them. AddContent is the single entry point that changes
 * amounts. It updates the sums and percentages, dilutes the temperature, adds steam time, tints
 * the surface and moves the level through UpdateY. Each frame, Update eases the temperature toward
 * the pan's and caps it just above boiling. It then drives the boil, drop, oil and steam particles
 * and the foam shader properties, boiling water away. At an interval it refills a shared set of
 * foods overlapping the liquid, which Touches and the oil bubbles read.
 */
using System;
using System.Collections.Generic;
using Cooking.Seasoning;
using Cyletix;
using Cyletix.Extensions;
using Cyletix.Prototype;
using MoreMountains.Tools;
using RotaryHeart.Lib.PhysicsExtension;

using UnityEngine;
using Physics = RotaryHeart.Lib.PhysicsExtension.Physics;

namespace Cooking
{
    public class Liquid: MonoBehaviour
    {
        [SerializeField] private bool debug = true;
        [SerializeField] new protected Renderer renderer;
        [SerializeField] protected SphereCollider col;

        /// <summary>
        /// Property IDs are resolved once and shared by all instances, so the property block
        /// setters avoid string lookups.
        /// </summary>
        private static readonly int _Color = Shader.PropertyToID("_Color");
        private static readonly int _FoamThreshold = Shader.PropertyToID("_FoamThreshold");
        private static readonly int _FoamMaskIntensity      = Shader.PropertyToID("_FoamMaskIntensity");
        private static readonly int _FoamTextureSpeedX = Shader.PropertyToID("_FoamTextureSpeedX");
        private static readonly int _FoamTextureSpeedY = Shader.PropertyToID("_FoamTextureSpeedY");
        
        protected MaterialPropertyBlock propertyBlock;

        /// <summary>
        /// Maps the total liquid amount to a height offset; radiusByY then maps that height to the
        /// surface radius.
        /// </summary>
        [SerializeField] private AnimationCurve yByContent = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1000, 0.06f));
        
        [SerializeField] private AnimationCurve radiusByY = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1000, 0.06f));

        [SerializeField] protected FryPanController fryPanController;

        [HideInInspector] public float temperatureV;
        public float temperature;
        public float heatTime = 20;

        public float oilForceRate = 0.05f;
        public AnimationCurve oilForceAtTemp = new AnimationCurve(new Keyframe(90, 0), new Keyframe(220, 2));

        [SerializeField] protected IntervalChecker collectorCheckInterval;
        /// <summary>
        /// Size of the overlap buffer allocated in Awake, so a single check records at most this
        /// many colliders.
        /// </summary>
        [SerializeField] protected int maxCollectedCount = 200;
        protected Collider[] touchingFoodCols;
        protected HashSet<FoodController> touchingFoods;

        /// <summary>
        /// Awake fills one entry per SeasoningType with zero, so AddContent can use += on any type
        /// without a missing key.
        /// </summary>
        protected Dictionary<SeasoningType, float> content = new Dictionary<SeasoningType, float>();
        /// <summary>
        /// Sums every non-oil amount, salt and starch included, and is the divisor for saltPercent
        /// and waterInWaterishPercent.
        /// </summary>
        public float waterBasedSum;
        /// <summary>
        /// Like waterBasedSum but without salt.
        /// </summary>
        public float waterContributeSum;
        /// <summary>
        /// Total of everything except salt and starch; it drives the fill height and every share
        /// over the whole liquid.
        /// </summary>
        protected float liquidSum;
        public float oilPercent;
        public float saltPercent;
        public float soySaucePercent;
        public float waterInWaterishPercent;
        float waterInTotalPercent;

        protected float originalLocalY;

        [SerializeField] protected GameObject particlesContainer;
        [SerializeField] protected ParticleSystem boilBubblePS;
        [SerializeField] protected ParticleSystem boilDropPS;
        [SerializeField] protected Curve boilBubbleSizeByTemperature;
        [SerializeField] protected Curve boilBubbleEmitByTemperature;
        [SerializeField] protected float boilWaterLossSpeed = 10;
        [Space]
        [SerializeField] protected OilBubbles oilBubbles;
        [SerializeField] protected AnimationCurve oilBubblesCountByTemperature;
        [SerializeField] protected ParticleSystem steamPS;
        [SerializeField] protected Vector2 foamSpeedBase = new Vector2(0.1f,-0.05f);
        [SerializeField] protected AnimationCurve tempToFoam;
        [SerializeField] protected AnimationCurve yToFoamIntensity;
        protected float foamRotation = 0;


        /// <summary>
        /// Starts at 0, so until a liquid amount is added Update caps temperature at 1.
        /// </summary>
        protected float boilingTemperature;
        /// <summary>
        /// Extra steam emission time in seconds, raised when added liquid cools the pan and counted
        /// down each frame.
        /// </summary>
        public float steamCountdown;
        protected ConfigurableJoint hingeJoint;
        protected Rigidbody rig;

        protected ParticleSystem.MainModule bubblePSMain;
        protected ParticleSystem.EmissionModule bubblePSEmit;
        protected ParticleSystem.MainModule dropPSMain;
        protected ParticleSystem.EmissionModule steamPSEmit;

        protected float originParticleContainerLocalY;
        public float OilForce => oilForceAtTemp.Evaluate(temperature);
        public Vector3 Up => transform.up;
        public bool Touches(FoodController food) => touchingFoods.Contains(food);
        
        void Awake()
        {
            propertyBlock = new MaterialPropertyBlock();
            content = new Dictionary<SeasoningType, float>();
            foreach (SeasoningType type in Enum.GetValues(typeof(SeasoningType)))
            {
                content[type] = 0;
            }
            touchingFoodCols = new Collider[maxCollectedCount];
            touchingFoods = new HashSet<FoodController>();
            // The oil bubbles receive this same set instance, so each refill in Update is seen by
            // them directly.
            oilBubbles.touchingFoods = touchingFoods;
            hingeJoint = GetComponent<ConfigurableJoint>();
            rig = GetComponent<Rigidbody>();

            // The rest height of the joint anchor; UpdateY offsets from it rather than from the
            // current anchor.
            originalLocalY = hingeJoint.anchor.y;

            bubblePSMain = boilBubblePS.main;
            bubblePSEmit = boilBubblePS.emission;
            dropPSMain = boilDropPS.main;
            steamPSEmit = steamPS.emission;
            originParticleContainerLocalY = particlesContainer.transform.localPosition.y;
        }

        void Update()
        {
            temperature =Mathf.SmoothDamp(temperature, fryPanController.temperature, ref temperatureV, heatTime);
            // Capping at one degree above boiling keeps the liquid from heating further while it
            // boils.
            temperature = Mathf.Min(boilingTemperature + 1, temperature);

            UpdateLiquidRender();
            
            // check touching foods
            if (collectorCheckInterval.Check(Time.deltaTime) && liquidSum > 0)
            {
                // The surface renderer's x scale is the radius r from UpdateY, so 0.2 times it
                // matches the collider radius set there.
                float radius = renderer.transform.localScale.x * 0.2f;

                // maybe the sphere size shouldn't leave the bound
                Bounds bound = col.bounds;
                // The trailing arguments set the library's editor preview of the sphere, drawn in
                // cyan for 0.1 seconds.
                int count = Physics.OverlapSphereNonAlloc(bound.center, radius, touchingFoodCols, Layers.Masks.Food,PreviewCondition.Editor,
                    0.1f, Color.cyan);
                touchingFoods.Clear();
                
                for (int i = 0; i < count; i++)
                {
                    // Colliders are resolved through their attached rigidbody, so several
                    // colliders of one food add a single entry to the set.
                    FoodController foodController = touchingFoodCols[i].attachedRigidbody.GetComponent<FoodController>();
                    touchingFoods.Add(foodController);
                }
            }
        }

        void UpdateLiquidRender()
        {
            float deltaTime = Time.deltaTime;
            // Only an exact zero total hides the surface.
            renderer.enabled = liquidSum != 0;
            
            if (temperature > boilingTemperature)
            {
                if (!boilBubblePS.isPlaying)
                {
                    boilBubblePS.Play();
                }
                // Drops play only while the watery part holds some water, so boiling pure oil
                // shows bubbles but no drops.
                if (waterInWaterishPercent == 0 && boilDropPS.isPlaying) boilDropPS.Stop();
                if (waterInWaterishPercent > 0 && !boilDropPS.isPlaying) boilDropPS.Play();
                
                // Water is lost at boilWaterLossSpeed per second but never more than remains: with
                // 3 left, speed 10 and a 0.5 second frame, min(3, 5) removes 3.
                AddContent(SeasoningType.Water, -Mathf.Min(content[SeasoningType.Water], boilWaterLossSpeed * deltaTime));
                
            }
            else
            {
                if (boilBubblePS.isPlaying)
                {
                    boilBubblePS.Stop();
                }
                if (boilDropPS.isPlaying) boilDropPS.Stop();
            }
            
            bubblePSMain.startSizeMultiplier = boilBubbleSizeByTemperature.Get(temperature);
            bubblePSEmit.rateOverTimeMultiplier = boilBubbleEmitByTemperature.Get(temperature);

            oilBubbles.countMultiplier = oilBubblesCountByTemperature.Evaluate(temperature);

            steamCountdown = Mathf.Max(0, steamCountdown - deltaTime);
            // With boiling at 80 and temperature at 68, the heat term is (68 - 48) / 20 = 1.
            // Adding a countdown of 0.5 and scaling by a water share of 0.5 gives a rate
            // multiplier of 0.75.
            steamPSEmit.rateOverTimeMultiplier = (Mathf.Max(0, temperature - boilingTemperature * 0.6f) / 20 + steamCountdown) * waterInTotalPercent;

            propertyBlock.SetFloat(_FoamThreshold, tempToFoam.Evaluate(temperature));
            // foamRotation grows by 10 per second and turns foamSpeedBase, so the foam scroll
            // direction circles over time.
            foamRotation += Time.deltaTime * 10;
            Vector2 foamSpeed = foamSpeedBase.MMRotate(foamRotation);
            propertyBlock.SetFloat(_FoamTextureSpeedX, foamSpeed.x);
            propertyBlock.SetFloat(_FoamTextureSpeedY, foamSpeed.y);
            // The property block sets per-renderer values without changing the shared material.
            renderer.SetPropertyBlock(propertyBlock);
        }

        public void AddContent(SeasoningType type, float value)
        {
            // A zero amount changes nothing and skips all recomputation.
            if (value == 0) return;
            content[type] += value;
            switch (type)
            {
                // Salt changes its own amount and the watery sums below, but not liquidSum.
                case SeasoningType.Salt:
                    
                    break;
                case SeasoningType.Starch:
                    // starch doesn't add liquid sum
                    break;
                default:
                    float lastSum = liquidSum;
                    liquidSum += value;
                    if (liquidSum != 0)
                    {
                        soySaucePercent= content[SeasoningType.SoySauce]/ liquidSum;
                        oilPercent = content[SeasoningType.Oil] / liquidSum;
                        waterInTotalPercent = content[SeasoningType.Water] / liquidSum;
                        // All oil boils at 230 and no oil at 80, so half oil gives 0.5 × 230 + 0.5
                        // × 80 = 155.
                        boilingTemperature = oilPercent * 230 + (1 - oilPercent) * 80;
                        float lastTemp = temperature;
                        // Temperature scales by the old total over the new one: adding 50 to 100
                        // at 150 gives 150 × 100 / 150 = 100. Removing liquid raises it instead,
                        // which Update then caps.
                        temperature *= lastSum / liquidSum;
                        // A drop from 150 to 100 would add 25, which is clamped to 3 per addition,
                        // and the countdown never exceeds 4.
                        steamCountdown += Mathf.Clamp((lastTemp - temperature) / 2, 0, 3);
                        steamCountdown = Mathf.Clamp(steamCountdown, 0, 4);
                    }
                    
                    break;
            }

            

            // Oil is kept out of the watery sums, so salt and water shares are measured against
            // non-oil content only.
            if (type != SeasoningType.Oil)
            {
                waterBasedSum += value;
                if (type != SeasoningType.Salt) waterContributeSum += value;
                if (waterBasedSum != 0)
                {
                    saltPercent = content[SeasoningType.Salt] / waterBasedSum;
                    waterInWaterishPercent = content[SeasoningType.Water] / waterBasedSum;
                }
                else
                {
                    saltPercent = waterInWaterishPercent = 0;
                }
            }

            // The surface tint blends from the oil color to the soy sauce color by soy sauce's
            // share of the liquid, and stays at the oil color when there is no liquid.
            float percentOfSoySauceByColor = liquidSum == 0 ? 0 :content[SeasoningType.SoySauce] / liquidSum;

            propertyBlock.SetColor(_Color, Color.Lerp(SeasoningBoxManager.Instance.oilColor, SeasoningBoxManager.Instance.soySauceColor, percentOfSoySauceByColor));
            renderer.SetPropertyBlock(propertyBlock);
            
            UpdateY();
        }

        void UpdateY()
        {
            float y = yByContent.Evaluate(liquidSum);
            // The joint anchor moves down by the height offset, while the particle container rises
            // by that offset scaled by this transform's y scale.
            hingeJoint.anchor = hingeJoint.anchor.GetSetY(originalLocalY - y);
            particlesContainer.transform.SetLocalPositionY(originParticleContainerLocalY + y * transform.localScale.y);
            float r = radiusByY.Evaluate(y);
            renderer.transform.localScale = new Vector3(r, 1, r);
            // Same 0.2 factor as the overlap radius in Update, so the touch check and the collider
            // agree.
            col.radius = 0.2f * r;
            // Waking the body makes it respond to the moved anchor even if it was sleeping.
            rig.WakeUp();
            // Nothing applies the block here, so this value takes effect at the next
            // SetPropertyBlock in UpdateLiquidRender or AddContent.
            propertyBlock.SetFloat(_FoamMaskIntensity, yToFoamIntensity.Evaluate(y));
        }
    }


}
