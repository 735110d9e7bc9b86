/*
 * Asset for one text particle stream read by TextParticles: localized text, emission per second,
 * grow, pop and fade durations, spawn radius, colour and base font size.
 */
using I2.Loc;
using UnityEngine;

namespace Cooking.Particles
{
	[CreateAssetMenu(fileName = "TextParticles", menuName = "Nainai/TextParticlesConfig", order = 0)]
	public class TextParticlesConfig: ScriptableObject
	{
		public LocalizedString text;
		public float           emitPerSec;
		public float           growTime  = 1f;
		public float           popTime   = 0.3f;
		public float           stayTime  = 1f;
		public float           radius    = 0.8f;
		public Color           color     = Color.white;
		public float           fontSize  = 1f;
	}
}
