using UnityEngine;

namespace Cyletix.Prototype
{
	public class UnscaledTimeTrailRenderer : MonoBehaviour
	{
		float originalTrailTime;
		TrailRenderer trail;
		// Start is called before the first frame update
		void Awake()
		{
			trail = GetComponent<TrailRenderer>();

			originalTrailTime = trail.time;
		}

		// Update is called once per frame
		void Update()
		{
			if (Time.timeScale == 0.0f)
			{
				// While paused the trail collapses to almost nothing. The stored length returns
				// once timeScale is non-zero.
				trail.time = 0.001f;
				return;
			}

			// With a 2 s trail and timeScale 0.5, the trail becomes 1 s.
			trail.time = originalTrailTime * Time.timeScale;
		}
	}
}
