/*
 * Shows a timestamp label in the message list. MessagesUI stacks the label using its RectTransform
 * and outerHeight, which Bake refreshes from the current height, and SetTime waits one frame after
 * setting the text.
 */
using System.Collections;

using UnityEngine;
using TMPro;

using Cyletix.Extensions;

namespace Cooking {
namespace MobileSim {
public class MessageTimeController : MonoBehaviour
{

    [SerializeField]
    protected TMP_Text timeTextComp;

    public RectTransform rectTransform;

    public float outerHeight = 12;

    void Awake() {
        rectTransform = transform.RectTransform();
    }

    public IEnumerator SetTime(string timeStr) {
        timeTextComp.text = timeStr;
        yield return null;
    }

    void Bake() {
        outerHeight = transform.RectTransform().sizeDelta.y;
    }
}
}
}
