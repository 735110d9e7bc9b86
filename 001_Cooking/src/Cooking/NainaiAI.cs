using Cooking.MobileSim;
using Cooking.Phone;
using Cooking.Serving;
using Cyletix.Extensions;
using UnityEngine;
using Yarn.Unity;

namespace Cooking
{
    /// <summary>
    /// Grandma on the other end of the chat: answers photos and emoji with lines from the reply
    /// files, shares the player's progress with the dialogue through Yarn variables, names the
    /// served dish and starts her reaction, or the final dialogue on the last level.
    /// </summary>
    public class NainaiAI : MonoSingleton<NainaiAI>
    {
        [SerializeField] protected string nainaiName = "Nainai";
        [SerializeField] protected MessageApp messageApp;
        [SerializeField] protected PhoneAPI phoneAPI;
        [SerializeField] protected ServingViewManager servingViewManager;
        [SerializeField] protected InMemoryVariableStorage variableStorage;
        [SerializeField] protected CSVFile photoReplies;
        [SerializeField] protected CSVFile emojiReplies;
        /// <summary>
        /// Lines with a {0} where the dish name goes.
        /// </summary>
        [SerializeField] protected CSVFile dishReplies;
        [SerializeField] protected string halfServedNode = "HalfServed";
        [SerializeField] protected string finalNode = "Final";

        public bool isLastLevel;
        public bool isReadingMessage;

        /// <summary>
        /// Kept in the Yarn variable $hasTakenDownCuttingBoard, so a dialogue can wait for it with
        /// WaitUntilBool.
        /// </summary>
        public bool hasTakenDownCuttingBoard
        {
            get => GetBool("$hasTakenDownCuttingBoard");
            set => variableStorage.SetValue("$hasTakenDownCuttingBoard", value);
        }

        /// <summary>
        /// The reaction and final dialogues end with `set $talkingFinished to true`.
        /// </summary>
        public bool isTalkingFinished => GetBool("$talkingFinished");

        private void Awake()
        {
            photoReplies.Load();
            emojiReplies.Load();
            dishReplies.Load();
        }

        private void Start()
        {
            // Defined as false before any dialogue waits on it, since WaitUntilBool passes an
            // undefined variable.
            hasTakenDownCuttingBoard = false;
        }

        private void OnEnable()
        {
            GameManager.Events.onReceivePhoto += HandleReceivePhoto;
            GameManager.Events.onReceiveEmoji += HandleReceiveEmoji;
        }

        private void OnDisable()
        {
            GameManager.Events.onReceivePhoto -= HandleReceivePhoto;
            GameManager.Events.onReceiveEmoji -= HandleReceiveEmoji;
        }

        private void Update()
        {
            // Messages count as read while the phone is raised.
            if (isReadingMessage) phoneAPI.ResetUnreadMessageCount();
        }

        private bool GetBool(string variable) => variableStorage.TryGetValue(variable, out bool b) && b;

        private void HandleReceivePhoto(PhotoInfo photo) => Reply(photoReplies.GetNextLine());

        private void HandleReceiveEmoji(string emoji) => Reply(emojiReplies.GetNextLine());

        private void Reply(string text)
        {
            messageApp.SendMessage(nainaiName, text, 1f, MessageApp.ENUM_TYPE_QUICK_AI_RESPONSE);
        }

        /// <summary>
        /// The dish line goes ahead of the reaction: an extra dialogue beside the level's story, or
        /// on the last level the final dialogue after the story is cut off.
        /// </summary>
        public void OnHalfServed()
        {
            var dish = servingViewManager.LastEvaluation.FormatResult(FoodEvaluation.FormatType.Dish).top.Join(" ");
            if (isLastLevel) messageApp.BeforeStartFinalDialogue();
            messageApp.SendMessage(nainaiName, string.Format(dishReplies.GetNextLine(), dish), 1f,
                isLastLevel ? MessageApp.ENUM_TYPE_LINE : MessageApp.ENUM_TYPE_EXTRA_LINE);
            if (isLastLevel) messageApp.StartDialogue(finalNode);
            else messageApp.StartExtraDialogue(halfServedNode);
        }
    }
}
