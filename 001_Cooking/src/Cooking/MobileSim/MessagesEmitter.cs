/*
 * Acts as a Yarn Spinner dialogue view that turns dialogue events into plain callbacks for a phone
 * message screen. Each line has its character markup stripped and is passed, with the speaker
 * name, to the onLineEnd coroutine; Yarn is told the line is done only after that coroutine ends.
 * Each option set is turned into Option records and passed to onOptions together with
 * SelectOption, which forwards the chosen ID to the handler Yarn supplied for that set.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Yarn.Unity;

using Cyletix;

namespace Cooking {
namespace MobileSim {

public class MessagesEmitter : DialogueViewBase
{

    private Action<int> currentOptionSelectionHandler;

    public Action onDialogueStart;
    public Action onDialogueEnd;
    public Action onLineStart;
    public Func<string, string, Yarn.Markup.MarkupParseResult, IEnumerator> onLineEnd;
    public Action<Option[], Action<int>> onOptions;

    protected Queue<IEnumerator> enumeratorQueue;
    protected bool isCoRunning;

    internal void Awake()
    {
        enumeratorQueue = new Queue<IEnumerator>();
    }

    private void Update()
    {

    }

    public override void RunLine(LocalizedLine dialogueLine, Action onDialogueLineFinished)
    {
        StartCoroutine(GetRunLineEnum(dialogueLine, onDialogueLineFinished));
    }

    protected IEnumerator GetRunLineEnum(LocalizedLine line, Action onDialogueLineFinished)
    {
        
        onLineStart?.Invoke();

        string character;
        string text;

        Yarn.Markup.MarkupParseResult parseResult;
        // The character attribute's range is removed from the markup, so the shown text has no
        // speaker prefix, and the speaker comes from its name property. Lines without this
        // attribute get an empty speaker.
        if (line.Text.TryGetAttributeWithName("character", out var characterAttr))
        {
            parseResult = line.Text.DeleteRange(characterAttr);
            character = characterAttr.Properties["name"].StringValue;
        }
        else
        {
            parseResult = line.Text;
            character = "";
        }
        text = parseResult.Text;

        // If onLineEnd is unset, this yields null and the line finishes after one frame.
        yield return onLineEnd?.Invoke(character, text, parseResult);

        onDialogueLineFinished();
    }

    public override void DismissLine(Action onDismissalComplete)
    {
        // Dismissal completes at once; this view hides or removes nothing itself.
        onDismissalComplete();
    }

    public override void RunOptions (DialogueOption[] dialogueOptions, Action<int> onOptionSelected)
    {
        // Kept so that SelectOption can reach it later; each new option set replaces it.
        currentOptionSelectionHandler = onOptionSelected;

        var lineOpts = new Option[dialogueOptions.Length];
        int i = 0;
        foreach (var opt in dialogueOptions)
        {
            // An option with the Skip attribute is shown as italic Skip text instead of its own
            // line.
            bool isSkip = opt.Line.Text.TryGetAttributeWithName("Skip", out var skipAttr);
            var lineOpt = new Option
            {
                ID = opt.DialogueOptionID,
                text = isSkip ? "<i>Skip</i>" : opt.Line.Text.Text,
                isSkip = isSkip
            };
            // When localisation yields no text, the text ID is shown instead, so the button is not
            // empty.
            if (lineOpt.text == null) {
                Debug.LogWarning("Option " + opt.TextID + " doesn't have any localised text");
                lineOpt.text = opt.TextID;
            }
            lineOpts [i] = lineOpt;
            ++i;
        }

        onOptions?.Invoke(lineOpts, SelectOption);
    }

    public override void DialogueStarted()
    {
        onDialogueStart?.Invoke();
    }

    public override void DialogueComplete()
    {
        onDialogueEnd?.Invoke();
    }

    protected void SelectOption(int optionID)
    {
        currentOptionSelectionHandler?.Invoke(optionID);
    }

    /// <summary>
    /// Splits at the first colon: "A: hi: there" gives ("A", "hi: there"). With no colon, the
    /// speaker is empty and the whole line is the text.
    /// </summary>
    public (string, string) ParseLine(string line)
    {
        var delimPos = line.IndexOf(':');
        if (delimPos >= 0)
        {
            var character = line.Substring(0, delimPos);
            var text = line.Substring(delimPos + 1).TrimStart();
            return (character, text);
        }
        else {
            return ("", line);
        }
    }
}

} // namespace MobileSim
} // namespace Cooking
