/*
 * Punches a transform's rotation by force degrees on X and Z over duration seconds, returning the
 * tween.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace Cooking.Classes
{
    [Serializable]
    public class LiftShakingHelper
    {
        [SerializeField] private float force = 5;
        [SerializeField] private float duration = 0.3f;

        public Tweener Shake(Transform trans, bool isLifting)
        {
            return trans.DOPunchRotation(new Vector3(force, 0, force), duration);
        }
    }
}
