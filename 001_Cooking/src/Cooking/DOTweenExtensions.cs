/*
 * Adds a world-space rotation punch: a sequence that rotates by deltaEuler and then back, each leg
 * taking half the duration.
 */
using DG.Tweening;
using UnityEngine;

namespace Cooking{
public static class DOTweenExtensions{
    public static Tween DOPunchWorldRotation(this Transform trans, Vector3 deltaEuler, float duration){
        duration /= 2;// make sure the whole tweening last the same as targeting duration
        var punchRotation = DOTween.Sequence();
        var prePunchRotation = trans.rotation;
        // Putting the delta on the left applies it about world axes rather than local ones.
        var postPunchRotation = Quaternion.Euler(deltaEuler) * prePunchRotation;
        punchRotation.Append(trans.DORotateQuaternion(postPunchRotation, duration));
        punchRotation.Append(trans.DORotateQuaternion(prePunchRotation, duration));

        return punchRotation;
    }
}
}
