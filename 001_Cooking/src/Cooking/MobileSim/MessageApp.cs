/*
 * Runs a chat-style messaging screen on a simulated phone, fed by two Yarn dialogue runners (a
 * main one and an extra one) and by direct calls from other game code. Emitter events for lines
 * and options, and the custom Yarn commands registered in SetupRunner, are wrapped as
 * EnumeratorObject tasks and pushed through EnqueueEnumerator into one shared EnumeratorQueue,
 * which LateUpdate advances each frame. Each task takes its priority from the enumTypePriority
 * table. Line tasks simulate the sender typing before MessagesUI adds the bubble, option tasks
 * wait until the player picks, and blocker tasks hold until a flag clears. Flags such as
 * isNoTyping and isExtraDialogueRunning are shared between the command handlers and those tasks.
 */
using Cooking.HoverStories;
using Cooking.Phone;
using DG.Tweening;
using FMODUnity;
using I2.Loc;
using Cyletix;
using Cyletix.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Yarn.Unity;
using ColorUtility = UnityEngine.ColorUtility;
using Debug = UnityEngine.Debug;

namespace Cooking.MobileSim
{
    public class MessageApp : BaseApp
    {
        /// <summary>
        /// Base per-character factor for the simulated typing time; HandleLocalize replaces it from
        /// the localized string and caps it at 0.8.
        /// </summary>
        private float defaultTypingPerChar = 0.15f;
        public bool devNormalTimeScale = true;
        [SerializeField] protected bool debug;
        [SerializeField] protected MessagesEmitter messagesEmitter;
        [SerializeField] protected MessagesUI messagesUI;
        [SerializeField] private InMemoryVariableStorage yarnMemoryVariableStore;
        [SerializeField] protected FullScreenImageView fullScreenImageView;
        [SerializeField] protected DialogueRunner dialogueRunner;
        [SerializeField] protected Button photoButton;
        [SerializeField] protected PhoneAPI phoneAPI;

        [SerializeField] private LocalizedString typingDurationPerCharStr;

        private EnumeratorQueue enumeratorQueue;

        /// <summary>
        /// Multiplier that Wait applies to Yarn Wait durations; Awake overwrites the serialized
        /// value with 1, so at runtime waits are unscaled.
        /// </summary>
        [SerializeField] protected float msgTimeScale = 0.1f;
        /// <summary>
        /// Pause before the typing indicator appears; DoTyping uses it whenever a negative thinking
        /// time is passed, as the line handler does and as GetSendMessageEnum's -1 default does.
        /// </summary>
        [SerializeField] protected float defaultNainaiThinkingTime = 1f;
        [SerializeField] private DialogueRunner extraDialogueRunner;
        [SerializeField] private MessagesEmitter extraMessagesEmitter;

        /// <summary>
        /// Raised for each incoming line from another person, but not while no-typing mode is on.
        /// </summary>
        public Action onReceiveNewMessage;

        /// <summary>
        /// While true (between the SetNoTyping start and end commands), lines skip the typing
        /// delay, the bubble animation, the ring and the vibration.
        /// </summary>
        protected bool isNoTyping;
        /// <summary>
        /// Delay in seconds set by the ShowKeyboard command. A positive value makes the next
        /// options batch open the keyboard after that delay, and then it resets to -1 so it applies
        /// only once.
        /// </summary>
        private float showKeyboardForNextOptions = -1f;
        private bool hasChosenSkip;
        private bool isInQuestion;
        /// <summary>
        /// Set when an extra dialogue is queued. The extra emitter's dialogue-end event or
        /// BeforeStartFinalDialogue clears it, and the blocker task waits on it.
        /// </summary>
        private bool isExtraDialogueRunning;

        // Enumerator type consts
        public static string ENUM_TYPE_START_DIALOGUE = "start_dialogue";
        public static string ENUM_TYPE_START_EXTRA_DIALOGUE = "start_extra_dialogue";
        public static string ENUM_TYPE_EXTRA_DIALOGUE_BLOCKER = "extra_dialogue_blocker";
        public static string ENUM_TYPE_OPTIONS = "options";
        public static string ENUM_TYPE_EXTRA_OPTIONS = "extra_options";
        public static string ENUM_TYPE_LINE = "line";
        public static string ENUM_TYPE_EXTRA_LINE = "extra_line";
        public static string ENUM_TYPE_AUTO_LINES = "auto_lines";
        public static string ENUM_TYPE_AUTO_OPTIONS = "auto_options";
        public static string ENUM_TYPE_EMOJI = "emoji";
        public static string ENUM_TYPE_QUICK_AI_RESPONSE = "quick_ai_response";
        public static string ENUM_TYPE_QUESTION_BLOCKER = "question_blocker";
        /// <summary>
        /// Queue priority for each task type. Types absent here (line, options, start_dialogue,
        /// auto_lines) get 0 through the TryGetValue default in EnqueueEnumerator. The blocker's
        /// value of 1 is also the threshold that isExtraStoryRunning uses.
        /// </summary>
        private static Dictionary<string, int> enumTypePriority = new()
        {
            {ENUM_TYPE_AUTO_OPTIONS, 1},
            {ENUM_TYPE_START_EXTRA_DIALOGUE, 1},
            {ENUM_TYPE_EXTRA_DIALOGUE_BLOCKER, 1},
            {ENUM_TYPE_EXTRA_LINE, 2},
            {ENUM_TYPE_EXTRA_OPTIONS, 2},
            {ENUM_TYPE_QUESTION_BLOCKER, 4},
            {ENUM_TYPE_QUICK_AI_RESPONSE, 5},
            {ENUM_TYPE_EMOJI, 6},
        };

        protected override void Awake()
        {
            // The queue must exist before anything is enqueued, because every command handler and
            // emitter callback funnels into it.
            enumeratorQueue = new EnumeratorQueue(this) { debug = debug };

            // Both runners get the same command set. Only Typing differs: it queues its indicator
            // as a main or an extra line, matching the runner that issued it.
            SetupRunner(dialogueRunner, false);
            SetupRunner(extraDialogueRunner, true);
            
            photoButton.onClick.AddListener(HandleClickCam);

            msgTimeScale = 1;
        }

        private void SetupRunner(DialogueRunner runner, bool isExtra)
        {
            // Stopped before the handlers are registered; dialogue only starts later, through
            // StartDialogue or StartExtraDialogue.
            runner.Stop();
            // Yarn waits on handlers that return a coroutine until it finishes; handlers returning
            // void, such as QuestionStart or ShowKeyboard, take effect at once.
            runner.AddCommandHandler<float>("Wait", (time) =>
            {
                return StartCoroutine(Wait(time));
            });
            runner.AddCommandHandler<string, bool>("WaitUntilBool", (var, value) =>
            {
                return StartCoroutine(WaitUntilBool(var, value));
            });
            runner.AddCommandHandler<string>("SetNoTyping", SetNoTyping);
            runner.AddCommandHandler<float>("Typing", (duration) =>
            {
                return StartCoroutine(Typing(duration, isExtra));
            });
            runner.AddCommandHandler<string>("Time", (timeStr) =>
            {
                return StartCoroutine(AddTime(timeStr));
            });
            // QuestionStart and QuestionEnd only toggle the isInQuestion flag.
            runner.AddCommandHandler("QuestionStart", () => { isInQuestion = true; });
            runner.AddCommandHandler("QuestionEnd", () => { isInQuestion = false; });
            runner.AddCommandHandler<string, bool>("ChangeView", (viewName, keepPhone) =>
            {
                return StartCoroutine(ChangeView(viewName, keepPhone));
            });
            runner.AddCommandHandler<string>("PhoneState", (phoneState) =>
            {
                return StartCoroutine(ChangePhoneState(phoneState));
            });
            runner.AddCommandHandler("RevealPhone", () =>
            {
                return StartCoroutine(RevealPhone());
            });
            runner.AddCommandHandler("SetPhoneUsed", () =>
            {
                return StartCoroutine(SetPhoneUsed());
            });
            // ShowKeyboard only stores the delay; the next options handler consumes it.
            runner.AddCommandHandler<float>("ShowKeyboard", time =>
            {
                showKeyboardForNextOptions = time;
            });
            runner.AddCommandHandler<bool>("SetPhoneExclusive", (to) =>
            {
                return StartCoroutine(SetExclusive(to));
            });
        }

        private void OnEnable()
        {
            // On the main emitter, lines and options become queued tasks, and a new dialogue
            // clears any leftover option buttons.
            messagesEmitter.onLineEnd += HandleLine;
            messagesEmitter.onOptions += HandleYarnOptions;
            messagesEmitter.onDialogueStart += HandleDialogueStart;

            // The extra emitter also reports the end of its dialogue, which releases the
            // extra-dialogue blocker; it has no dialogue-start hook.
            extraMessagesEmitter.onLineEnd += HandleExtraLine;
            extraMessagesEmitter.onOptions += HandleExtraYarnOptions;
            extraMessagesEmitter.onDialogueEnd += HandleExtraDialogueEnd;

            messagesUI.onUpdateOptions += HandleUpdateOptions;
            messagesUI.onSelectEmoji += HandleSelectEmoji;
            LocalizationManager.OnLocalizeEvent += HandleLocalize;
            // Applied once right away, so the typing speed matches the current language before any
            // localize event fires.
            HandleLocalize();
        }

        private void OnDisable()
        {
            messagesEmitter.onLineEnd -= HandleLine;
            messagesEmitter.onOptions -= HandleYarnOptions;
            messagesEmitter.onDialogueStart -= HandleDialogueStart;

            messagesUI.onUpdateOptions -= HandleUpdateOptions;
            messagesUI.onSelectEmoji -= HandleSelectEmoji;
            LocalizationManager.OnLocalizeEvent -= HandleLocalize;

            extraMessagesEmitter.onLineEnd -= HandleExtraLine;
            extraMessagesEmitter.onOptions -= HandleExtraYarnOptions;
            extraMessagesEmitter.onDialogueEnd -= HandleExtraDialogueEnd;
        }

        private void LateUpdate()
        {
            // The queue is advanced here once per frame, after the regular Update calls.
            enumeratorQueue.Update();
        }

        private People GetPeople(string name)
        {
            // The name Me, and also a null or empty name, marks the player as the sender; every
            // other name counts as another person.
            return new People { name = name, isMe = name == "Me" || string.IsNullOrEmpty(name) };
        }

        /// <summary>
        /// Simulates the other side typing: it waits the thinking time, shows the indicator, holds
        /// it for a length-based duration and then hides it.
        /// </summary>
        protected IEnumerator DoTyping(string text, float thinkingTime = -1)
        {
            if (thinkingTime < 0)
            {
                thinkingTime = defaultNainaiThinkingTime;
            }

            yield return Wait(thinkingTime);

            yield return messagesUI.SetTyping(true);

            // Worked example with the default 0.15: 10 chars give 0.15 * ln(1.1) * 100 ≈ 1.4 s, 50
            // chars ≈ 6.1 s and 200 chars ≈ 16.5 s. Short texts cost about 0.15 s per char, and
            // the cost per char falls as the text grows.
            float lengthScale = 1e2f;
            float dur = defaultTypingPerChar * Mathf.Log(text.Length / lengthScale + 1) * lengthScale;
            yield return CustomWaitForSeconds(dur);

            yield return messagesUI.SetTyping(false);
        }

        /// <summary>
        /// Main-runner line handler. It enqueues the line without interrupting and then yields on
        /// the queue's WaitForTask for that task.
        /// </summary>
        private IEnumerator HandleLine(string name, string text, Yarn.Markup.MarkupParseResult textMarkup)
        {
            // Hack: sometimes narrator type will mix with character cells, should ignore the narration
            if(name.ToLower() == "think")
            {
                // Lines spoken by think, in any letter case, are shown by the hover-story typer
                // for 3 s outside the queue. The coroutine ends once the typer's callback fires.
                bool done = false;
                MonoSingleton<HoverStoriesTyper>.Instance.ShowText(text, 3f, () => { done = true; });
                yield return CustomWaitUntil(() => { return done; });
                yield break;
            }
            
            yield return WaitEnumerator(EnqueueEnumerator(new EnumeratorObject {
                enumerator = GetHandleLineEnum(name, text, textMarkup),
                name = "Yarn Line: " + text,
                type = ENUM_TYPE_LINE,
            }, false));
        }

        /// <summary>
        /// Works like HandleLine for the extra runner, but it has no think special case and tags
        /// the task extra_line, which gives it priority 2.
        /// </summary>
        private IEnumerator HandleExtraLine(string name, string text, Yarn.Markup.MarkupParseResult textMarkup)
        {
            yield return WaitEnumerator(EnqueueEnumerator(new EnumeratorObject {
                enumerator = GetHandleLineEnum(name, text, textMarkup),
                name = "ExtraYarn Line: " + text,
                type = ENUM_TYPE_EXTRA_LINE,
            }, false));
        }
        
        private IEnumerator GetHandleLineEnum(string name, string text, Yarn.Markup.MarkupParseResult textMarkup)
        {
            People sender = GetPeople(name);

            // Only other people's lines get a typing delay, and none at all while no-typing mode
            // is on.
            if (!sender.isMe && !isNoTyping)
            {
                yield return DoTyping(text);
            }

            Texture2D image = null;
            if (textMarkup.TryGetAttributeWithName("image", out var imageAttr))
            {
                // The image src must start with Resources/ and contain a dot. The prefix and
                // everything from the first dot on are cut to form the Resources.Load path, so
                // Resources/Chat/cake.png becomes Chat/cake. A missing texture is only logged, and
                // the message is sent without an image.
                var resourcesStrLen = "Resources/".Length;
                var resStr = imageAttr.Properties["src"].StringValue;
                resStr = resStr.Substring(resourcesStrLen, resStr.IndexOf(".") - resourcesStrLen);
                image = Resources.Load<Texture2D>(resStr);
                if (!image)
                {
                    Debug.LogError("Can't load image: " + resStr);
                }
            }

            // Each br tag inserts a newline at its position. breakLen adds one for each earlier
            // insert, because the positions refer to the text before any insert: tags at 5 and 10
            // insert at 5 and then at 11.
            var breakLen = 0;
            foreach (var tag in textMarkup.Attributes)
            {
                switch (tag.Name)
                {
                    case "br":
                        text = text.Insert(tag.Position + breakLen, "\n");
                        ++breakLen;
                        break;
                }
            }

            Message msg = new()
            {
                sender = sender,
                text = text,
                image = image,
            };

            // In no-typing mode the bubble is added without animation, and there is no ring,
            // vibration or new-message event.
            messagesUI.AddMessage(msg, !isNoTyping);

            if (!isNoTyping)
            {
                phoneAPI.MessageRing(!msg.IsFromMe);
                if (!msg.IsFromMe)
                {
                    // An incoming message vibrates lightly (0.3) when the phone is awake and fully
                    // (1) otherwise, and then notifies listeners.
                    phoneAPI.Vibrate(phoneAPI.IsPhoneAwake() ? 0.3f : 1f);
                    onReceiveNewMessage?.Invoke();
                }
            }
        }

        private void HandleYarnOptions(Option[] options, Action<int> onSelect)
        {
            EnqueueOptionsEnum(options, onSelect, "YarnOption: " + string.Join("; ", options.Map(o => o.text)),
                ENUM_TYPE_OPTIONS);

            // A pending ShowKeyboard delay is consumed by whichever options batch arrives next,
            // main or extra.
            if (showKeyboardForNextOptions > 0f)
            {
                StartCoroutine(DelayShowKeyboard(showKeyboardForNextOptions));
                showKeyboardForNextOptions = -1f;
            }
        }

        private void HandleExtraYarnOptions(Option[] options, Action<int> onSelect)
        {
            EnqueueOptionsEnum(options, onSelect, "YarnOption: " + string.Join("; ", options.Map(o => o.text)),
                ENUM_TYPE_EXTRA_OPTIONS);
            
            if (showKeyboardForNextOptions > 0f)
            {
                StartCoroutine(DelayShowKeyboard(showKeyboardForNextOptions));
                showKeyboardForNextOptions = -1f;
            }
        }

        /// <summary>
        /// Option tasks are enqueued with willInterrupt true and InterruptType.Cancel. They also
        /// carry a factory that rebuilds an identical options enumerator, and an onInterrupt hook
        /// that removes the option buttons.
        /// </summary>
        private EnumeratorObject EnqueueOptionsEnum(Option[] options, Action<int> onSelect, string name, string type, bool hide = true)
        {
            return EnqueueEnumerator(new EnumeratorObject
            {
                enumerator = GetHandleOptionsEnum(options, onSelect, hide),
                name = name,
                type = type,
                interruptType = InterruptType.Cancel,
                getNewEnumerator = () =>
                {
                    return GetHandleOptionsEnum(options, onSelect, hide);
                },
                onInterrupt = () =>
                {
                    messagesUI.CleanupOptions();
                },
            }, true);
        }

        /// <summary>
        /// Shows the options and waits until one is picked. The pick callback forwards the id to
        /// onSelect, clears the wait flag and records whether options[id] is a skip, so the id must
        /// also be a valid index.
        /// </summary>
        private IEnumerator GetHandleOptionsEnum(Option[] options, Action<int> onSelect, bool hide = true)
        {
            bool hasOptions = true;
            messagesUI.SetOptions(options, (id) =>
            {
                onSelect.Invoke(id);
                hasOptions = false;
                hasChosenSkip = options[id].isSkip;
            }, hide);

            yield return CustomWaitUntil(() => !hasOptions);
        }

        private void HandleDialogueStart()
        {
            messagesUI.CleanupOptions();
        }

        /// <summary>
        /// A chosen emoji is queued at once as the player's message, with no thinking wait and the
        /// emoji type (priority 6), and is then broadcast through GameManager.Events.
        /// </summary>
        private void HandleSelectEmoji(string emoji)
        {
            SendMessage("Me", emoji, 0, ENUM_TYPE_EMOJI, false);
            GameManager.Events.onReceiveEmoji?.Invoke(emoji);
        }

        private void HandleUpdateOptions(int count)
        {
            phoneAPI.NotifyMessageOptionsCount(count);
        }

        private void HandleLocalize()
        {
            // The per-char duration is stored as a localized string so each language can tune the
            // typing speed. It is written with a dot whatever the system's culture. On a parse
            // failure the previous value is kept.
            bool success = float.TryParse(typingDurationPerCharStr, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float dur);
            if (success)
            {
                Debug.Log(string.Format("Per-char typing duration is {0} from ({1})", dur, typingDurationPerCharStr));
                defaultTypingPerChar = Math.Min(dur, 0.8f);
            } 
            else
            {
                Debug.LogWarning(string.Format("Failed to parse per-char typing duration {0}", typingDurationPerCharStr));
            }
        }

        /// <summary>
        /// Handler for the Yarn Wait command: time is scaled by msgTimeScale and counted in game
        /// time.
        /// </summary>
        private IEnumerator Wait(float time)
        {
            time *= msgTimeScale;
            yield return CustomWaitForSeconds(time);
        }

        /// <summary>
        /// Polls the Yarn variable each frame until it equals value. If the variable is not
        /// defined, it logs a warning and stops waiting at once.
        /// </summary>
        private IEnumerator WaitUntilBool(string variableName, bool value)
        {
            Debug.Log(string.Format("Waiting until {0} == {1}", variableName, value));
            yield return CustomWaitUntil(() =>
            {
                if (yarnMemoryVariableStore.TryGetValue(variableName, out bool b))
                {
                    return value == b;
                }
                else
                {
                    Debug.LogWarning("talkingFinished is not defined.");
                    return true;
                }
            });
        }

        /// <summary>
        /// DateTime.Parse uses the current culture and throws if the command's string cannot be
        /// parsed.
        /// </summary>
        private IEnumerator AddTime(string timeStr)
        {
            DateTime time = DateTime.Parse(timeStr);
            yield return messagesUI.AddTime(time);
        }

        /// <summary>
        /// Only Refrigerator is acted on; any other view name is ignored, and the command just
        /// takes one frame.
        /// </summary>
        private IEnumerator ChangeView(string viewName, bool keepPhone)
        {
            if (viewName == "Refrigerator")
            {
                MonoSingleton<ViewsManager>.Instance.ChangeView(MonoSingleton<ViewsManager>.Instance.refrigeratorViewManager, keepPhone);
            }

            yield return null;
        }

        private IEnumerator ChangePhoneState(string phoneState)
        {
            // Any name outside these five throws. Camera is not set as a state; it opens a
            // non-closeable camera, and the photo is posted as a message.
            PhoneState ps = phoneState switch
            {
                "Watching" => PhoneState.Watching,
                "Folding" => PhoneState.Folding,
                "Hiding" => PhoneState.Hiding,
                "FoldingHover" => PhoneState.FoldingHover,
                "Camera" => PhoneState.Camera,
                _ => throw new InvalidOperationException(),
            };
            if (ps == PhoneState.Camera)
            {
                SendPhoto(null, false);
            }
            else
            {
                phoneAPI.ChangePhoneState(ps);
            }
            yield return null;
        }

        private IEnumerator RevealPhone()
        {
            phoneAPI.RevealPhone(null);
            yield return null;
        }

        private IEnumerator SetPhoneUsed()
        {
            GameManager.DataManager.GetCurrentSlot().hasUsedPhone = true;
            // Recall UpdateState to reset refrigerator button affordance
            MonoSingleton<ViewsManager>.Instance.refrigeratorViewManager.UpdateRefrigeratorControllerState();
            yield return null;
        }

        private IEnumerator SetExclusive(bool to)
        {
            phoneAPI.SetExclusive(to);
            yield return null;
        }

        /// <summary>
        /// Handler for the Yarn Typing command. It shows the indicator for a fixed time as a task
        /// in the same queue as the surrounding lines, and waits on that task.
        /// </summary>
        private IEnumerator Typing(float time, bool isExtra = false)
        {
            yield return WaitEnumerator(EnqueueEnumerator(new EnumeratorObject
            {
                enumerator = getTypingEnum(time),
                name = "Typing",
                type = isExtra? ENUM_TYPE_EXTRA_LINE : ENUM_TYPE_LINE,
            }, false));
        }

        private IEnumerator getTypingEnum(float time)
        {
            yield return messagesUI.SetTyping(true);
            yield return CustomWaitForSeconds(time);
            yield return messagesUI.SetTyping(false);
        }

        /// <summary>
        /// Any argument other than start or end is ignored. Ending no-typing mode also scrolls the
        /// list to the bottom.
        /// </summary>
        private void SetNoTyping(string startOrEnd)
        {
            switch (startOrEnd)
            {
                case "start":
                    isNoTyping = true;
                    break;

                case "end":
                    isNoTyping = false;
                    messagesUI.DoScrollToBottom();
                    break;
            }
        }

        /// <summary>
        /// Opens the dialogue option panel after the delay stored by ShowKeyboard.
        /// </summary>
        private IEnumerator DelayShowKeyboard(float delay)
        {
            yield return CustomWaitForSeconds(delay);
            messagesUI.ShowOptions(OptionType.Dialogue);
        }

        private void HandleClickCam()
        {
            SendPhoto(null, true);
        }

        /// <summary>
        /// With a null result nothing is posted. Otherwise the photo becomes an animated message
        /// from Me with empty text and is broadcast.
        /// </summary>
        private void HandleCameraResult(PhotoInfo photoInfo)
        {
            if (photoInfo == null)
            {
                return;
            }
            var me = GetPeople("Me");
            Message msg = new()
            {
                sender = me,
                text = "",
                image = photoInfo.texture,
            };

            messagesUI.AddMessage(msg, true);
            GameManager.Events.onReceivePhoto?.Invoke(photoInfo);
        }


        #region Interface To Other Objects

        /// <summary>
        /// Shows ad hoc options as an interrupting auto_options task (priority 1), waits for the
        /// pick, posts the chosen text as the player's message and then reports the index. With an
        /// empty array it only logs a warning, and onSelect is never called. Option IDs equal the
        /// array indices, so the UI's id maps straight back to optionStrs.
        /// </summary>
        public IEnumerator SendOptions(string[] optionStrs, Action<int> onSelect = null, bool hide = false)
        {
            if (optionStrs.Length == 0)
            {
                Debug.LogWarning("You're trying to prompt options but provide no option");
                yield break;
            }

            var options = optionStrs.Map((o, i) => new Option { ID = i, text = o });

            int selected = -1;
            yield return WaitEnumerator(EnqueueOptionsEnum(options, i => { selected = i; }, 
                "YarnOption: " + string.Join("; ", options.Map(o => o.text)), ENUM_TYPE_AUTO_OPTIONS, hide));

            yield return GetSendMessageEnum("Me", options[selected].text, 0f, false, "line");
            onSelect?.Invoke(selected);
        }

        /// <summary>
        /// Opens the camera; onSent runs after every camera result, including a null one for which
        /// no message is posted.
        /// </summary>
        public void SendPhoto(Action onSent = null, bool closeable = true)
        {
            MonoSingleton<PhoneController>.Instance.OpenCamera((photo) =>
            {
                HandleCameraResult(photo);
                onSent?.Invoke();
            }, closeable);
        }

        public void SetFullscreenImage(Texture2D image)
        {
            fullScreenImageView.SetImage(image);
        }

        /// <summary>
        /// Queues a message without waiting for it. waitingTime is the thinking pause before
        /// typing; it defaults to 1 s here, while GetSendMessageEnum's default of -1 means
        /// defaultNainaiThinkingTime.
        /// </summary>
        public void SendMessage(string name, string text, float waitingTime = 1f, string type = "line", bool willInterrupt = false)
        {
            EnqueueEnumerator(new EnumeratorObject
            {
                enumerator = GetSendMessageEnum(name, text, waitingTime, IsWaitingForOption(), type),
                name = "Send Message: " + name + " " + text,
                type = type
            }, willInterrupt);
        }

        /// <summary>
        /// Empty or null text is dropped with a warning. Messages from others go through DoTyping
        /// first, and the bubble is added with animation even in no-typing mode.
        /// </summary>
        public IEnumerator GetSendMessageEnum(string name, string text, float waitingTime = -1, bool waitForOption = false, string type = "line")
        {
            if (string.IsNullOrEmpty(text))
            {
                Debug.LogWarning("Trying to send empty message");
                yield break;
            }

            var sender = GetPeople(name);
            Message msg = new()
            {
                sender = sender,
                text = text,
            };

            if (!msg.IsFromMe)
            {
                yield return DoTyping(text, waitingTime);
            }

            messagesUI.AddMessage(msg, true);
        }

        // Before ending the story
        public void BeforeStartFinalDialogue()
        {
            // Resets state before the final dialogue: option buttons, the question flag, all
            // queued tasks and both runners. Clearing isExtraDialogueRunning also lets any waiting
            // extra-dialogue blocker finish.
            messagesUI.CleanupOptions();
            isInQuestion = false;
            enumeratorQueue.ClearTasks();
            extraDialogueRunner.Stop();
            isExtraDialogueRunning = false;
            dialogueRunner.Stop();
        }

        /// <summary>
        /// Starting a main dialogue is queued with willInterrupt true. When the task runs, any
        /// active main dialogue is stopped before the new node starts.
        /// </summary>
        public void StartDialogue(string nodeName)
        {
            EnqueueEnumerator(new EnumeratorObject
            {
                enumerator = GetStartDialogueEnum(nodeName),
                name = "Start Dialogue",
                type = ENUM_TYPE_START_DIALOGUE,
            }, true);
        }
        
        private IEnumerator GetStartDialogueEnum(string nodeName)
        {
            if (dialogueRunner.Dialogue.IsActive)
            {
                Debug.Log("Stopping current dialog for " + nodeName);
                dialogueRunner.Stop();
            }

            Debug.Log("Start dialogue: " + nodeName);
            dialogueRunner.StartDialogue(nodeName);
            Debug.Log("Started dialogue: " + nodeName);
            yield return null;
        }

        public bool isExtraStoryRunning()
        {
            // True when the queue's head task has priority 1 or more, which covers every type
            // listed in enumTypePriority. With no head task, the lifted comparison against null
            // gives false.
            return enumeratorQueue.PeekMainTask()?.priority >= enumTypePriority[ENUM_TYPE_EXTRA_DIALOGUE_BLOCKER];
        }

        /// <summary>
        /// Queues two interrupting tasks: one that starts the extra runner, and a blocker that
        /// holds until isExtraDialogueRunning turns false. The flag is set before the blocker is
        /// enqueued, so the blocker cannot pass before the extra dialogue ends.
        /// </summary>
        public void StartExtraDialogue(string nodeName)
        {
            EnqueueEnumerator(new EnumeratorObject
            {
                enumerator = GetStartExtraDialogueEnum(nodeName, IsWaitingForOption()),
                name = "Start Extra Dialogue",
                type = ENUM_TYPE_START_EXTRA_DIALOGUE,
            }, true);
            isExtraDialogueRunning = true;
            EnqueueEnumerator(new EnumeratorObject
            {
                enumerator = GetExtraDialogueBlockerEnum(),
                name = "Extra Dialogue Blocker",
                type = ENUM_TYPE_EXTRA_DIALOGUE_BLOCKER,
            }, true);
        }

        private IEnumerator GetStartExtraDialogueEnum(string nodeName, bool waitForOption = false)
        {
            Debug.Log("Start extra dialogue: " + nodeName);
            extraDialogueRunner.StartDialogue(nodeName);
            Debug.Log("Started extra dialogue: " + nodeName);
            yield break;
        }

        private IEnumerator GetExtraDialogueBlockerEnum()
        {
            yield return CustomWaitUntil(() => !isExtraDialogueRunning);
        }

        private void HandleExtraDialogueEnd()
        {
            isExtraDialogueRunning = false;
        }
        #endregion
        
        
        #region Methods interacting with EnumeratorQueue

        /// <summary>
        /// Looks up the priority for the task's type (0 if the type is not in the table), stores it
        /// on the task and hands the task to the queue. Callers pass the queue's result to
        /// WaitEnumerator.
        /// </summary>
        public EnumeratorObject EnqueueEnumerator(EnumeratorObject task, bool willInterrupt = false)
        {
            enumTypePriority.TryGetValue(task.type, out int priority);
            task.priority = priority;
            return enumeratorQueue.Enqueue(task, willInterrupt);
        }

        public IEnumerator WaitEnumerator(EnumeratorObject task)
        {
            yield return enumeratorQueue.WaitForTask(task);
        }

        /// <summary>
        /// True only when the queue's head task is a main or extra Yarn options task; auto_options
        /// from SendOptions does not count.
        /// </summary>
        private bool IsWaitingForOption()
        {
            var task = enumeratorQueue.PeekMainTask();
            if (task == null)
            {
                return false;
            }
            return task.type == ENUM_TYPE_OPTIONS || task.type == ENUM_TYPE_EXTRA_OPTIONS;
        }

        /// <summary>
        /// Waits on Time.time, so the delay follows the game's time scale and stalls while that
        /// scale is zero.
        /// </summary>
        private IEnumerator CustomWaitForSeconds(float time)
        {
            float target = Time.time + time;
            while (target > Time.time)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Checks the predicate once per frame; if it is already true, the wait ends without
        /// yielding a frame.
        /// </summary>
        private IEnumerator CustomWaitUntil(Func<bool> predicate)
        {
            while (!predicate())
            {
                yield return null;
            }
        }
        #endregion
    }
}
