/*
 * Keeps a pooled trail from streaking across a reuse. Disabling stops emission and saves the trail
 * time; re-enabling resumes emission after the frame ends and restores that time.
 */
using System.Collections;
using UnityEngine;

namespace Cyletix.Prototype.Pool
{
	[RequireComponent(typeof(TrailRenderer))]
	public class PoolableTrailRenderer : MonoBehaviour
	{
		TrailRenderer trailRenderer;
		float prevTrailTime;

		// Start is called before the first frame update
		void Awake()
		{
			trailRenderer = GetComponent<TrailRenderer>();
		}
		void OnEnable()
		{
			StartCoroutine(ResetCO());
		}
		void OnDisable()
		{
			prevTrailTime = trailRenderer.time;
			trailRenderer.emitting = false;
		}

		IEnumerator ResetCO()
		{
			yield return new WaitForEndOfFrame();
			trailRenderer.emitting = true;

			if (prevTrailTime > 0)
				trailRenderer.time = prevTrailTime;
		}
	}
}
