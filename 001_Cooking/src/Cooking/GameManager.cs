using System;
using Cooking.HoverStories;
using UnityEngine;

namespace Cooking
{
    /// <summary>
    /// Static entry to the game-wide services. Each is created on first access, so the save is
    /// loaded before any Awake reads it.
    /// </summary>
    public static class GameManager
    {
        private static DataManager dataManager;
        private static ThinkingController thinkingController;

        public static DataManager DataManager => dataManager ??= new DataManager();
        public static GameConfig GameConfig { get; } = new GameConfig();
        public static Events Events { get; } = new Events();

        /// <summary>
        /// Its Thoughts asset is Resources/Thoughts.
        /// </summary>
        public static ThinkingController ThinkingController =>
            thinkingController ??= new ThinkingController { thoughts = Resources.Load<Thoughts>("Thoughts") };
    }

    [Serializable]
    public class GameConfig
    {
        public bool replyFollowOrder;
        public bool quickServe;
    }

    public class Events
    {
        public Action<string> onReceiveEmoji;
        public Action<PhotoInfo> onReceivePhoto;
        public Action onOpenFridge;
        public Action onCloseFridge;
    }
}
