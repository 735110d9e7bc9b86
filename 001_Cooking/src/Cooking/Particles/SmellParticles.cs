/*
 * Shows smell text particles whose emission rates follow the placed food's garlic, scallion and
 * spicy scores and the oil's temperature. Start registers the four configs with emission at zero.
 * Update re-evaluates the food only when the interval checker fires, while the oil rate is
 * refreshed every frame once the oil is above 220. OnDisable zeroes every rate again, so the
 * configs hold no leftover emission.
 */
using Elridor;
using Cooking.Serving;
using TMPro;
using UnityEngine;

namespace Cooking.Particles
{
	public class SmellParticles : TextParticles
	{
		[SerializeField]
		private FoodPlacer foodPlacer;
		[SerializeField]
		private Cyletix.Prototype.IntervalChecker smellCheckInterval;
		[SerializeField]
		private Liquid oil;

		[SerializeField]
		protected TextParticlesConfig garlicSmell;
		[SerializeField]
		protected TextParticlesConfig scallionSmell;
		[SerializeField]
		protected TextParticlesConfig spicySmell;
		[SerializeField]
		protected TextParticlesConfig oilSmell;

		private TextParticlesConfig[] configs;

		protected override void Start()
		{
			base.Start();
			// The array is built in Start rather than at declaration because it holds references
			// to the serialized configs; OnDisable zeroes the rates through it.
			configs = new[]{ garlicSmell, scallionSmell, spicySmell, oilSmell };
			foreach (var config in configs)
			{
				config.emitPerSec = 0;
				Set(config);
			}
		}
        private void OnDisable()
        {
			foreach (var config in configs)
			{
				config.emitPerSec = 0;
			}
		}

		protected override void Update()
		{
			base.Update();

			if (smellCheckInterval.Check(Time.deltaTime))
			{
				FoodEvaluation evaluation = foodPlacer.Evaluate();
				// Each score is scaled and capped. For example, a garlic score of 20 gives 20 / 40
				// = 0.5 per second, and any score of 40 or more gives the cap of 1. Scallion uses
				// a divisor of 20 with a cap of 0.8.
				garlicSmell.emitPerSec = Mathf.Min(evaluation.garlicSmell / 40f, 1f);
				scallionSmell.emitPerSec = Mathf.Min(evaluation.scallionSmell / 20f, 0.8f);
				spicySmell.emitPerSec = Mathf.Min(evaluation.spicySmell / 20f, 1f);
			}

			if (oil && oil.temperature > 220)
			{
				// Worked example: at 240 degrees, intensity is (300 - 240) / 300 = 0.2. That gives
				// an emission of 0.4 per second and a font size of 0.2 + 0.04 = 0.24.
				float intensity = (300 - oil.temperature) / 300f;
				oilSmell.emitPerSec = intensity * 2;
				oilSmell.fontSize = 0.2f + 0.2f * intensity;
			}
		}
	}
}
