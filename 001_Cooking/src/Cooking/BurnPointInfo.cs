/*
 * Plain serializable record of a point on a burn: its local position and direction, a progress
 * value and a texture offset.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Cyletix;
using Cyletix.Extensions;
using RedBlueGames.LiteFSM;
using UnityEngine;
using UnityEngine.Serialization;

namespace Cooking
{
    [System.Serializable]
    public class BurnPointInfo
    {
        public Vector3 localPosition;
        public Vector3 localDirection;
        public float progress;
        public float textureOffset;
    }
}
