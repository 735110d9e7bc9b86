/*
 * Drives a chat-style phone screen. It stacks message bubbles, time labels and a typing bubble by
 * hand inside a container, keeps the scroll position sensible as content grows, and resizes an
 * option panel under the list. Placement relies on contentHeight, a running total of each placed
 * item's height plus verticalSpace, and a queue makes placement coroutines lay out one at a time.
 * A typing bubble that is present stays last, so new items take its slot and push it down.
 * NewMessageButtonHelper shows a jump-to-bottom button when messages arrive while the view is
 * scrolled up.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TMPro;
using I2.Loc;

using Cyletix;
using Cyletix.Extensions;
using UnityEngine.Events;
using Cooking.UI;
namespace Cooking {
namespace MobileSim {

public class MessagesUI : MonoBehaviour {

    [SerializeField]
    protected MessageController messageLeftPrefab;

    [SerializeField]
    protected MessageController messageRightPrefab;

    [SerializeField]
    protected MessageController typingPrefab;

    [SerializeField]
    protected MessageTimeController timePrefab;

    [SerializeField]
    public Transform messagesContainer;

    [SerializeField]
    public float verticalSpace = 10;

    /// <summary>
    /// Running total of stacked heights, starting at verticalSpace as the top margin. The next item
    /// is placed at anchored y equal to minus this value.
    /// </summary>
    protected float contentHeight;

    [SerializeField]
    protected NewMessageButtonHelper newMessageButtonHelper;

    [SerializeField]
    private RectTransform messageActions;
    [SerializeField]
    protected Button inputButton;
    [SerializeField]
    protected GameObject inputIcon;
    [SerializeField]
    protected GameObject optionsContainer;

    public List<Button> optionButtons;

    public Action<int> onUpdateOptions;

    [SerializeField]
    protected Button emojiInputButton;
    [SerializeField]
    protected GameObject emojiOptionsContainer;
    public Action<string> onSelectEmoji;

    protected List<TMP_Text> optionTextComps;
    protected float messageViewMinHeight;
    protected float actionsFullHeight;
    protected float optionHeight;
    protected float optionGap;
    protected int currentOptionCount;
    protected int availableOptionCount;
    protected bool isOptionExpanded;

    [SerializeField]
    public ScrollRect scrollRect;
    [SerializeField]
    protected RectTransform scrollContent;

    protected bool isAtBottom;
    /// <summary>
    /// Height of a typing bubble placed by the previous placement, or 0. The next keep-scroll shift
    /// subtracts it.
    /// </summary>
    protected float extraHeight;

    [SerializeField]
    protected List<Message> messages;

    protected MessageController currentTyping;

    /// <summary>
    /// Placements wait here until they reach the front, so two coroutines never read and grow
    /// contentHeight at once.
    /// </summary>
    protected Queue<MessageController> messageLayoutQueue;


    [SerializeField]
    protected TMP_Text statusTextComp;

    void Start() {
        messageLayoutQueue = new Queue<MessageController>();

        contentHeight = verticalSpace;

        scrollRect.onValueChanged.AddListener(HandleScroll);

        actionsFullHeight = messageActions.sizeDelta.y;
        messageViewMinHeight = scrollRect.RectTransform().sizeDelta.y;

        // Needs at least two option buttons. The gap is the vertical distance between the first
        // two minus one button height: with y values -10 and -60 and a height of 40, the gap is
        // 10.
        optionHeight = optionButtons[0].RectTransform().sizeDelta.y;
        optionGap = optionButtons[0].RectTransform().anchoredPosition.y
                    - optionButtons[1].RectTransform().anchoredPosition.y
                    - optionHeight;

        availableOptionCount = optionButtons.Count;
        optionTextComps = new List<TMP_Text>();
        foreach (var b in optionButtons)
        {
            b.gameObject.SetActive(false);
            optionTextComps.Add(b.GetComponentInChildren<TMP_Text>(true));
        }

        inputButton.onClick.AddListener(HandleClickInput);
        ToggleInputButton(false);

        emojiInputButton.onClick.AddListener(HandleClickEmojiInputButton);

        newMessageButtonHelper.Initialize(DoScrollToBottom);
    }

    public Coroutine AddMessage(Message message, bool hasAnimation = true)
    {
        messages.Add(message);
        return StartCoroutine(AddMessageCO(message, hasAnimation));
    }

    private IEnumerator AddMessageCO(Message message, bool hasAnimation) {
        // An incoming message from the other side replaces the typing bubble. RemoveMessage only
        // destroys it and subtracts its height; it does not reassign currentTyping.
        if (currentTyping && !message.IsFromMe)  {
            RemoveMessage(currentTyping);
        }

        var prefab = message.IsFromMe ? messageRightPrefab : messageLeftPrefab;
        var msgCtrl = GeneratorHelper.GenFromPrefab<MessageController>(prefab, messagesContainer, Vector3.zero, true);

        yield return msgCtrl.SetMessage(message, hasAnimation);

        // Jumps to the bottom only for animated messages that are the player's own or arrive while
        // the view is already at the bottom; other messages keep the reader's place.
        var scrollToBottom = hasAnimation && (message.IsFromMe || isAtBottom);
        yield return PlaceNewMessage(msgCtrl, !scrollToBottom, false);

        newMessageButtonHelper.HandleNewMessage();
    }

    public Coroutine AddTime(DateTime time)
    {
        return StartCoroutine(DoAddTime(time));
    }

    private IEnumerator DoAddTime(DateTime time)
    {
        string timeStr;
        try
        {
            // The format pattern comes from localisation. A bad pattern throws, and the catch
            // falls back to the culture's full date and short time pattern "f".
            timeStr = time.ToString(LocalizationManager.GetTranslation("PhoneUI/dateFormat"), LocalizationManager.CurrentCulture);
        }
        catch(Exception e)
        {
            Debug.LogError("Can't format date");
            Debug.LogError(e);
            timeStr = time.ToString("f", LocalizationManager.CurrentCulture);
        }

        var timeController = GeneratorHelper.GenFromPrefab<MessageTimeController>(timePrefab, messagesContainer, Vector3.zero, true);

        yield return timeController.SetTime(timeStr);

        timeController.rectTransform.SetLeft(0);
        timeController.rectTransform.SetRight(0);
        // As in PlaceNewMessage, a time label takes the typing bubble's slot and the typing bubble
        // moves below it.
        var typingMsgDeltaY = currentTyping ? currentTyping.outerHeight + verticalSpace : 0f;
        // Same slot logic as PlaceNewMessage, without the queue, the scroll handling or the
        // extraHeight update.
        timeController.rectTransform.SetAnchoredPositionY(-contentHeight + typingMsgDeltaY);
        contentHeight += timeController.outerHeight + verticalSpace;
        if (currentTyping)
        {
            currentTyping.rectTransform.SetAnchoredPositionY(-contentHeight + typingMsgDeltaY);
        }
        messagesContainer.RectTransform().SetSizeDeltaY(contentHeight);
    }

    public Coroutine SetTyping(bool on) {
        return StartCoroutine(SetTypingCO(on));
    }

    private IEnumerator SetTypingCO(bool on)
    {
        if (on)
        {
            if (currentTyping)
            {
                currentTyping.SetVisibility(true);
            }
            else
            {
                var typing = GeneratorHelper.GenFromPrefab<MessageController>(typingPrefab, messagesContainer, Vector3.zero, true);
                // Placed with isTypingMessage set, so its height is remembered in extraHeight.
                yield return PlaceNewMessage(typing, !isAtBottom, true);

                currentTyping = typing;
            }
        }
        else if (currentTyping)
        {
            currentTyping.SetVisibility(false);
        }
    }

    /// <summary>
    /// Waits its turn in the queue, then places the item at the typing bubble's slot. For example,
    /// with contentHeight 100, a 40-high typing bubble and verticalSpace 10, the offset is 50 and
    /// the item goes to -50. A 30-high item raises contentHeight to 140, and the typing bubble
    /// moves to -90.
    /// </summary>
    private IEnumerator PlaceNewMessage(MessageController msgCtrl, bool shouldKeepScroll, bool isTypingMessage)
    {
        messageLayoutQueue.Enqueue(msgCtrl);
        while (messageLayoutQueue.Peek() != msgCtrl)
        {
            yield return null;
        }

        msgCtrl.rectTransform.SetLeft(0);
        msgCtrl.rectTransform.SetRight(0);

        var typingMsgDeltaY = 0f;

        if (currentTyping)
        {
            if (isTypingMessage) {
                UnityEngine.Debug.LogError("Two typing messages were added!");
            }

            typingMsgDeltaY = currentTyping.outerHeight + verticalSpace;
        }

        msgCtrl.rectTransform.SetAnchoredPositionY(-contentHeight + typingMsgDeltaY);

        var deltaHeight = msgCtrl.outerHeight + verticalSpace;
        contentHeight += deltaHeight;

        if (currentTyping)
        {
            currentTyping.rectTransform.SetAnchoredPositionY(-contentHeight + typingMsgDeltaY);
        }
        
        messagesContainer.RectTransform().SetSizeDeltaY(contentHeight);

        if (shouldKeepScroll)
        {
            // Shifts the content by the added height so the visible messages stay still. If the
            // previous item was a typing bubble, its height is subtracted first.
            KeepScroll(deltaHeight - extraHeight);
        }
        else
        {
            yield return ScrollToBottom();
        }

        if (isTypingMessage)
        {
            extraHeight = deltaHeight;
        }
        else
        {
            extraHeight = 0;
        }

        // Dequeued only after scrolling, so the next waiting placement starts from final values.
        messageLayoutQueue.Dequeue();
    }

    private void RemoveMessage(MessageController msgCtrl)
    {
        Destroy(msgCtrl.gameObject);
        // Other items are not moved and the container keeps its size; a later placement fixes the
        // size.
        contentHeight -= msgCtrl.outerHeight + verticalSpace;
    }

    /// <summary>
    /// Assumes there are no more options than buttons. Buttons beyond the count are hidden, and
    /// with the default hideOptions the panel stays closed until the input button opens it.
    /// </summary>
    public void SetOptions(Option[] options, Action<int> onSelect, bool hideOptions = true)
    {
        int i = 0;
        for (; i < options.Length; i++)
        {
            var option = options[i];
            optionButtons[i].gameObject.SetActive(true);
            optionButtons[i].onClick.RemoveAllListeners();
            // option is declared inside the loop, so each listener keeps its own ID.
            optionButtons[i].onClick.AddListener(()=>HandleSelect(option.ID, onSelect));
            var optionText = optionTextComps[i];
            if (optionText != null)
            {
                optionText.text = option.text;
            }
        }
        currentOptionCount = i;
        for (; i < availableOptionCount; i++)
        {
            optionButtons[i].gameObject.SetActive(false);
        }

        ToggleInputButton(true);
        if (!hideOptions)
        {
            ShowOptions(OptionType.Dialogue);
        }
    }

    public void ShowOptions(OptionType optionType)
    {
        switch (optionType)
        {
            case OptionType.Dialogue:
                optionsContainer.SetActive(true);
                emojiOptionsContainer.SetActive(false);

                UpdateHeightByOptionCount(currentOptionCount);

                break;
            case OptionType.Emoji:
                optionsContainer.SetActive(false);
                emojiOptionsContainer.SetActive(true);

                // The emoji panel is sized as if two option rows were shown.
                UpdateHeightByOptionCount(2);
                
                break;
            default:
                break;
        }
    }

    private void HideOptions()
    {
        UpdateHeightByOptionCount(0);

        optionsContainer.SetActive(false);
        emojiOptionsContainer.SetActive(false);
    }

    public void CleanupOptions() {
        HideOptions();
        ToggleInputButton(false);
        // ToggleInputButton has just reported currentOptionCount, so this final call leaves
        // listeners with 0.
        onUpdateOptions.Invoke(0);
    }

    private void HandleClickInput()
    {
        if (optionsContainer.activeSelf)
        {
            HideOptions();
            return;
        }

        ShowOptions(OptionType.Dialogue);
    }

    private void ToggleInputButton(bool toActive)
    {
        inputButton.interactable = toActive;
        inputIcon.SetActive(toActive);
        onUpdateOptions.Invoke(currentOptionCount);
    }

    private void HandleSelect(int id, Action<int> onSelect)
    {
        CleanupOptions();
        // Cleanup runs before the callback, so options that onSelect sets right away are not
        // cleared afterward.
        onSelect(id);
    }

    private void UpdateHeightByOptionCount(int count)
    {
        // Space freed by unused rows. With 4 buttons, height 40, gap 10 and 2 options, it is 2 ×
        // 40 + 2 × 10 = 100; 0 options frees the whole panel.
        var deltaY = (availableOptionCount - count) * optionHeight
                            + (availableOptionCount - count) * optionGap;
        // Special case: last option is expanded
        if (count == 1 && optionTextComps[0].preferredHeight > optionTextComps[0].fontSize * 2)
        {
            // A lone option whose text is taller than two font sizes gets a double-height button,
            // so one fewer row of space is freed.
            deltaY -= optionHeight;
            optionButtons[0].RectTransform().SetSizeDeltaY(optionHeight * 2);
            isOptionExpanded = true;
        }
        else if (isOptionExpanded)
        {
            optionButtons[0].RectTransform().SetSizeDeltaY(optionHeight);
            isOptionExpanded = false;
        }
        this.Watch("DeltaY", deltaY);

        SetOptionsHeight(deltaY);
    }

    private void SetOptionsHeight(float height)
    {
        // The actions panel shrinks by the same amount the scroll view grows, so their total
        // height stays the same; a height of 0 restores the sizes read in Start.
        messageActions.SetSizeDeltaY(actionsFullHeight - height);
        scrollRect.RectTransform().SetSizeDeltaY(messageViewMinHeight + height);
    }

    private void HandleClickEmojiInputButton()
    {
        if (emojiOptionsContainer.activeSelf)
        {
            HideOptions();

            return;
        }

        ShowOptions(OptionType.Emoji);
    }

    private IEnumerator RebuildMessagesLayout() {
        yield return null;
        yield return null;

        LayoutRebuilder.MarkLayoutForRebuild(messagesContainer.RectTransform());
    }

    public void DoScrollToBottom() {
        StartCoroutine(ScrollToBottom());
    }

    protected IEnumerator ScrollToBottom() {
        // Waits one frame before resetting the content position; anchored y 0 is used here as the
        // bottom.
        yield return null;

        scrollContent.SetAnchoredPositionY(0);
    }

    protected void KeepScroll(float deltaHeight) {
        // Lowers the content's anchored y by the given amount to make up for content just added
        // above the bottom.
        scrollContent.SetAnchoredPositionY(scrollContent.anchoredPosition.y - deltaHeight);
    }

    private void HandleScroll(Vector2 normalizedPos) {
        // A small tolerance counts a nearly bottomed scroll as at the bottom.
        isAtBottom = normalizedPos.y <= 0.001f;
        newMessageButtonHelper.HandleScroll(isAtBottom);
        this.Watch("isAtBottom", isAtBottom);
        this.Watch("anchorPos",scrollContent.anchoredPosition);
    }

    public void OnClickEmojiOption(GameObject option)
    {
        // The option's GameObject name is read as a hexadecimal code point: a name of 263A becomes
        // character U+263A. A name that is not hex, or is out of range, is logged and nothing is
        // sent. The panel is hidden either way.
        var unicodeStr = option.name;
        try {
            var emoji = char.ConvertFromUtf32(Convert.ToInt32(unicodeStr, 16));
            onSelectEmoji?.Invoke(emoji);
        }
        catch(Exception e)
        {
            Debug.LogError("Can't parse emoji: " + unicodeStr);
            Debug.LogError(e);
        }

        HideOptions();
    }
}

/// <summary>
/// Shows the button when a message arrives while the view is not at the bottom, and hides it once
/// the view reaches the bottom. isAtBottom starts false, so before the first scroll event every new
/// message shows the button.
/// </summary>
[Serializable]
public class NewMessageButtonHelper {

    [SerializeField]
    protected Button button;

    protected bool isAtBottom;

    protected bool isAllRead;

    public void Initialize(Action _onClickButton) {
        button.onClick.AddListener(() => {
            _onClickButton();
        });
        isAllRead = true;
    }

    public void HandleScroll(bool isAtBottom) {
        this.isAtBottom = isAtBottom;

        if (isAtBottom) {
            button.gameObject.SetActive(false);
            isAllRead = true;
        }
    }

    public void HandleNewMessage() {
        if (!isAtBottom) {
            isAllRead = false;
            button.gameObject.SetActive(true);
        }
    }
}

}
}
