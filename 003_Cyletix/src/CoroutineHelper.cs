/*
 * Provides coroutines that yield once per frame until a condition is met: a mouse button press,
 * any key or Rewired button, a legacy Animation ending, or an Animator leaving its current state
 * on layer 0.
 */
using UnityEngine;
using System.Collections;
using Rewired;

namespace Cyletix
{
    public class CoroutineHelper
    {
        public static IEnumerator WaitForMouseButton(int index)
        {
            // Checks begin on the next frame, so a press in the frame the coroutine starts is not
            // counted.
            yield return null;
            while (true)
            {
                if (Input.GetMouseButtonDown(index))
                {
                    yield return null;
                    yield break;
                }
                yield return null;
            }
        }

        static public IEnumerator WaitForAnyInput()
        {
            while (true)
            {
                if (RewiredHelper.GetAnyButtonDownFromAnyPlayer())
                    yield break;
                yield return null;
            }
        }

        public static IEnumerator WaitForAnimation(Animation animation)
        {
            while (animation.isPlaying)
            {
                yield return null;
            }
        }
        public static IEnumerator WaitForAnimator(Animator animator)
        {
            int startNameHash = animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
            // Ends when the short name hash of layer 0 changes, not when the clip finishes
            // playing.
            while (startNameHash == animator.GetCurrentAnimatorStateInfo(0).shortNameHash)
            {
                yield return null;
            }
        }
    }
}
