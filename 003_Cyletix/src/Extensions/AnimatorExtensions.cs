/*
 * Reports whether an animator layer's current state is still playing. Looping states always count;
 * other states count only before their normalized time reaches 1.
 */
using UnityEngine;

namespace Cyletix.Extensions
{
    public static class AnimatorExtensions
    {
        public static bool IsPlaying(this Animator animator,int layerIndex)
        {
            var stateInfo = animator.GetCurrentAnimatorStateInfo(layerIndex);
            if(stateInfo.loop)
                return true;
            return stateInfo.normalizedTime < 1;
        }
    }
}
