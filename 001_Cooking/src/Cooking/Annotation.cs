/*
 * Base component for an annotation label. It holds the text, the background renderer and the show
 * and hide durations that subclasses use, and its SetActive does nothing, so each subclass
 * supplies the animation.
 */
using DG.Tweening;
using I2.Loc;
using Cyletix;
using Cyletix.Extensions;
using Cyletix.CyletixVisual;
using UnityEngine;
using RedBlueGames.Tools.TextTyper;

namespace Cooking
{
    public class Annotation : MonoBehaviour
    {
        [SerializeField] protected TMPro.TMP_Text textComp;
        [SerializeField] protected Renderer background;
        [SerializeField] protected float showDuration = 0.3f;
        [SerializeField] protected float hideDuration = 0.1f;

        public virtual void SetActive(bool toActive, string text = null)
        {
        }
    }
}
