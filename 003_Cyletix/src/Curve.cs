/*
 * Wraps a Unity AnimationCurve whose first and last keyframes are pinned to the start and end
 * points with flat tangents. The curve can be sampled at any x, or at a time that Update
 * accumulates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyletix
{
    [Serializable]
    public class Curve
    {
        [SerializeField]
        public AnimationCurve curve;
        public Vector2 start = new Vector2(0, 0), end = new Vector2(1f, 1f);
        /// <summary>
        /// Elapsed time added up by Update; nothing in this class resets it, so Current samples
        /// ever later points.
        /// </summary>
        float time;

        public Curve()
        {
            Setup();
        }

        /// <summary>
        /// Keeps any inner keyframes but replaces the first and last. An empty curve, as in the
        /// constructor, gets keys at (0,0) and (1,1). A one-key curve has that key moved to start
        /// and a second key added at end.
        /// </summary>
        public void Setup()
        {
            if (curve == null)
                curve = new AnimationCurve();

            var keyframes = new List<Keyframe>(curve.keys);
            if (curve.length == 0)
            {
                keyframes.Add(new Keyframe(start.x, start.y, 0, 0));
                keyframes.Add(new Keyframe(end.x, end.y, 0, 0));
            }
            else if (curve.length == 1)
            {
                keyframes[0] = new Keyframe(start.x, start.y, 0, 0);
                keyframes.Add(new Keyframe(end.x, end.y, 0, 0));
            }
            else
            {
                keyframes[0] = new Keyframe(start.x, start.y, 0, 0);
                // very firstはstart、最後のkeyframeはend
                keyframes[keyframes.Count - 1] = new Keyframe(end.x, end.y, 0, 0);
            }
            // AnimationCurve.keys returns a copy, so the edited list has to be assigned back for
            // the changes to take effect.
            curve.keys = keyframes.ToArray();
        }

        public float Get(float x)
        {
            return curve.Evaluate(x);
        }

        public void Update(float dt)
        {
            time += dt;
        }

        public float Current => Get(time);

        void Debug()
        {
            foreach (var key in curve.keys)
            {
                UnityEngine.Debug.Log(string.Format("{0}, {1}, {2}, {3}", key.inTangent, key.outTangent, key.inWeight, key.outWeight));
            }
        }
    }
}
