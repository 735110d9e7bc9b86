/*
 * Emits floating text particles for each registered TextParticlesConfig. Every frame, each config
 * spawns a count derived from its emit rate and dt. Particles are pooled TMP_Text copies placed at
 * a random point within the config radius. Each one grows, pops with an overshoot, fades out and
 * goes back to the pool. Set registers a config and returns an action that unregisters it.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Cyletix.Audio;
using QFSW.QC;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cooking.Particles
{
	public class TextParticles: MonoBehaviour
	{
		[SerializeField]
		protected TMP_Text textPrefab;

		[SerializeField]
		private float range = 0.3f;

		protected HashSet <TextParticlesConfig> textParticlesConfigs = new HashSet <TextParticlesConfig>();

		private SimplePool <TMP_Text> pool;
		private Vector3               toScale;
		private Vector3               fromScale;

		protected virtual void Start()
		{
			this.pool = new SimplePool <TMP_Text>(
				() => textPrefab.GenFromPrefab(transform, Vector3.zero, true),
				textComp => textComp.gameObject.SetActive(true),
				textComp => textComp.gameObject.SetActive(false),
				Destroy,
				10,
				100);

			toScale   = textPrefab.transform.localScale;
			// Particles start at a tenth of the prefab scale.
			fromScale = toScale * 0.1f;
		}

		protected virtual void Update()
		{
			float dt = Time.deltaTime;

			foreach (TextParticlesConfig config in this.textParticlesConfigs)
			{
				int particleCount = Cyletix.Random.RandomHelper.AmountByDt(config.emitPerSec, dt);
				this.Watch($"{config.text} count", particleCount);

				for (int i = 0; i < particleCount; i++) EmitParticle(config);
			}
		}

		private void EmitParticle(TextParticlesConfig config)
		{
			TMP_Text textComp = pool.Get();
			textComp.text      = config.text;
			textComp.color     = config.color;
			// The font size varies by up to 0.1 either way around the config size.
			textComp.fontSize = config.fontSize + (UnityEngine.Random.value - 0.5f) * 0.2f;

			Transform t = textComp.transform;
			t.localPosition = UnityEngine.Random.insideUnitSphere * config.radius;
			t.localScale    = fromScale;

			// Grows to half scale over growTime, then to full scale over popTime with OutBack,
			// then fades to zero alpha over stayTime and returns to the pool.
			DOTween.Sequence()
			       .Append(t.DOScale(toScale * 0.5f, config.growTime))
			       .Append(t.DOScale(toScale, config.popTime).SetEase(Ease.OutBack))
			       .Append(textComp.DOFade(0, config.stayTime))
			       .OnComplete(() => pool.Release(textComp));
		}

		public Action Set(TextParticlesConfig config)
		{
			// Registering the same config twice keeps one entry. The returned action stops new
			// emission, and live particles still finish.
			if (!this.textParticlesConfigs.Contains(config))
				this.textParticlesConfigs.Add(config);
			return () => this.textParticlesConfigs.Remove(config);
		}
	}
}
