// Stand-in for RedBlueGames TextTyper: types a text into the TextMeshPro text beside it one character per print delay
// (a rich-text tag at once) in the frame loop, then invokes PrintCompleted.
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace RedBlueGames.Tools.TextTyper
{
    public class TextTyper : MonoBehaviour
    {
        [SerializeField] float defaultPrintDelay = 0.02f;
        [SerializeField] UnityEvent printCompleted = new UnityEvent();
        TMP_Text textComponent;
        Coroutine typing;

        public UnityEvent PrintCompleted => printCompleted;
        public TMP_Text TextComponent => textComponent != null ? textComponent : textComponent = GetComponent<TMP_Text>();

        /// <summary>Types `text`, or the text the component already holds when none is given.</summary>
        public void TypeText(string text = null, float printDelay = -1)
        {
            StopTyping();
            typing = StartCoroutine(Type(text ?? TextComponent.text, printDelay > 0 ? printDelay : defaultPrintDelay));
        }

        /// <summary>Stops typing and empties the text.</summary>
        public void Clean()
        {
            StopTyping();
            TextComponent.text = "";
        }

        void StopTyping()
        {
            if (typing != null) StopCoroutine(typing);
            typing = null;
        }

        IEnumerator Type(string text, float delay)
        {
            TextComponent.text = "";
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '<' && text.IndexOf('>', i) > i) i = text.IndexOf('>', i);
                TextComponent.text = text.Substring(0, i + 1);
                yield return new WaitForSeconds(delay);
            }
            typing = null;
            PrintCompleted.Invoke();
        }
    }
}
