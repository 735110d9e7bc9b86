/*
 * Builds and drives the tasting visual. PrepareTasteEffect turns the foods' seasoning and ripeness
 * into a list of line settings for the FloatingSwarm. ShowEatTasteSwarms hands that list to the
 * swarm, enables it and restarts a damped transition. Update then maps the damped value onto the
 * swarm's force, trim and alpha and onto the camera fade. When the transition ends, the swarm is
 * disabled, IsTasting is cleared and the stored callback runs once. PlayEatEffect spawns the eat
 * particle and sound separately.
 */
using Cooking;
using Cooking.Audio;
using Cyletix;
using Cyletix.Runtime.Render;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Swarm
{
    /// <summary>
    /// Settings for one swarm line; debug holds the name of the food a line was made for, for
    /// inspection.
    /// </summary>
    [Serializable]
    public class TasteLineConfig
    {
        public string debug;
        public Color color = Color.white;
        public float radius = 1f;
        public float speed = 1f;
    }

    [Serializable]
    public class TasteEffectController
    {
        [SerializeField] private bool debug;

        [SerializeField] protected FloatingSwarm swarm;

        /// <summary>
        /// Share of the swarm's instances given to one full unit of a seasoning, applied to the
        /// size-weighted average of that seasoning.
        /// </summary>
        [SerializeField] protected float perSeasoningPercent = 0.15f;
        [SerializeField] protected TasteLineConfig saltLineConfig;
        [SerializeField] protected TasteLineConfig oilLineConfig;
        [SerializeField] protected TasteLineConfig sauceLineConfig;

        [SerializeField] protected float delay = 0.5f;
        [SerializeField] protected float tasteDuration = 1f;

        [SerializeField] protected AnimationCurve trimCurve;
        [SerializeField] protected AnimationCurve alphaCurve;

        [SerializeField] protected CameraFader cameraFader;
        [SerializeField] protected AnimationCurve cameraFadeCurve;

        [SerializeField] protected ParticleSystem eatParticle;
        [SerializeField] protected Transform eatParticleContainer;

        protected readonly SmoothDamper tasteTransitionDamper = new(2f);

        protected List<TasteLineConfig> tasteLineConfigs = new List<TasteLineConfig>();

        protected bool isTasting;
        protected Action onCompleted;

        public bool IsTasting => isTasting;

        public void PrepareTasteEffect(FoodController[] foods)
        {
            isTasting = true;

            tasteLineConfigs.Clear();

            var instanceCount = swarm.instanceCount;

            var saltTasteSum = 0f;
            var oilSum = 0f;
            var soyTasteSum = 0f;

            // Seasonings are weighted by each food's noRipeSize, so larger foods count more in the
            // average.
            var noRipeTotalSize = 0f;

            foreach (var food in foods)
            {
                var state = food.foodState;

                var _noRipeSize = state.noRipeSize;
                noRipeTotalSize += _noRipeSize;

                oilSum += state.oil * _noRipeSize;
                saltTasteSum += state.SaltTaste * _noRipeSize;
                soyTasteSum += state.soySauce * _noRipeSize;
            }

            // Skips the seasoning lines when the foods' total size is zero, including an empty
            // array, so the averages are never divided by zero.
            if (noRipeTotalSize != 0)
            {
                oilSum /= noRipeTotalSize;
                saltTasteSum /= noRipeTotalSize;
                soyTasteSum /= noRipeTotalSize;

                // Example: 1000 instances, 0.15 per unit and an average oil of 0.4 give
                // CeilToInt(60) = 60 oil lines.
                var oilParticleCount = Mathf.CeilToInt(instanceCount * perSeasoningPercent * oilSum);
                var saltParticleCount = Mathf.CeilToInt(instanceCount * perSeasoningPercent * saltTasteSum);
                var soyParticleCount = Mathf.CeilToInt(instanceCount * perSeasoningPercent * soyTasteSum);

                tasteLineConfigs.AddRange(Enumerable.Repeat(oilLineConfig, oilParticleCount));
                tasteLineConfigs.AddRange(Enumerable.Repeat(saltLineConfig, saltParticleCount));
                tasteLineConfigs.AddRange(Enumerable.Repeat(sauceLineConfig, soyParticleCount));
            }

            // Instances left after the seasoning lines are split among the foods by size.
            var availableCount = instanceCount - (tasteLineConfigs.Count);

            var totalUsedCount = 0;
            foreach (var food in foods)
            {
                var state = food.foodState;
                var foodConfig = food.foodConfig;

                // Each food gets lines in proportion to its size, rounded up. For example, sizes 1
                // and 3 with 900 available give 225 and 675 lines. Because each share is rounded
                // up, the total can exceed availableCount by up to one line per food.
                var foodTasteLineCount = Mathf.CeilToInt(state.noRipeSize / noRipeTotalSize * availableCount);

                for (int i = 0; i < foodTasteLineCount; i++)
                {
                    tasteLineConfigs.Add(new TasteLineConfig()
                    {
                        color = foodConfig.ripeLineGradient.Evaluate(Mathf.Clamp01(state.ripe + UnityEngine.Random.Range(-0.1f, 0.1f))),
                        radius = foodConfig.lineRadius,
                        speed = foodConfig.lineSpeed,

                        debug = food.name
                    });
                }

                totalUsedCount += foodTasteLineCount;
            }

            Debug.Log($"Total count particle: {totalUsedCount}");

            cameraFader.FadeTo(1f, 0.12f);
        }

        public void PlayEatEffect()
        {
            GeneratorHelper.GenFromPrefab(eatParticle, eatParticleContainer);
            AudioManager.Play(FMODConstants.Events.Taste.Eat);
        }

        public void ShowEatTasteSwarms(Action onCompleted)
        {
            this.onCompleted = onCompleted;
            // Restarts the damper with 0, 1 and tasteDuration; Update reads its value each frame
            // until IsCompleted.
            tasteTransitionDamper.Reset(0, 1f, tasteDuration);

            swarm.ResetParticles(tasteLineConfigs);
            swarm.enabled = true;
        }

        public void Update(float dt)
        {
            // Once the damper is complete this does nothing, so it can be called every frame
            // before and after tasting.
            if (!tasteTransitionDamper.IsCompleted)
            {
                var dampedValue = tasteTransitionDamper.Update();

                // The attractor force moves from 10 at value 0 to -1 at value 1, so the lines are
                // first drawn together and then pushed apart; at 0.5 the force is 4.5.
                swarm.attractorForce = Mathf.Lerp(10f, -1f, dampedValue);
                swarm.trim = trimCurve.Evaluate(dampedValue);
                swarm.maxAlpha = alphaCurve.Evaluate(dampedValue);

                cameraFader.fade = cameraFadeCurve.Evaluate(dampedValue);

                // This is checked right after the update, so the callback runs in the same frame
                // the transition ends. It runs only once, because the outer check fails on later
                // frames.
                if (tasteTransitionDamper.IsCompleted)
                {
                    swarm.enabled = false;
                    isTasting = false;

                    onCompleted?.Invoke();
                }
            }
        }
    }
}
