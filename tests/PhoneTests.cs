using System;
using System.IO;
using System.Linq;
using Cooking;
using Cooking.MobileSim;
using Cooking.Phone;
using Host;
using RedBlueGames.LiteFSM;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The kitchen's phone, chat, camera, photos, pause menu, music and serving, driven by typed commands.</summary>
    public class PhoneTests : IDisposable
    {
        readonly StringWriter output = new StringWriter();
        readonly TextWriter console = Console.Out;
        readonly Shell shell;

        public PhoneTests()
        {
            Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
            GameManager.DataManager.ClearData();
            Console.SetOut(output);
            shell = new Shell(output);
        }

        public void Dispose() => Console.SetOut(console);

        void Start(int levelsPlayed = 0)
        {
            GameManager.DataManager.GetCurrentSlot().levelsPlayed = levelsPlayed;
            shell.Start(SceneList.Kitchen);
        }

        void Run(params string[] lines)
        {
            foreach (var line in lines) shell.Execute(line);
        }

        /// <summary>Runs frames until the condition holds (at most 60 s of game time).</summary>
        void Until(Func<bool> condition)
        {
            for (int i = 0; i < 600 && !condition(); i++) Run("wait 0.1");
            Assert.True(condition());
        }

        static PhoneState State => ((StateMachine<PhoneState>)PhoneController.Instance.Get("phoneState")).CurrentStateID;
        static GameObject Find(string name) => Shell.Find(name);
        static string Text(string name) => Find(name).GetComponent<TMP_Text>().text;
        static int Bubbles(string prefab) => Find("Messages Container").transform.Cast<Transform>().Count(t => t.name == prefab + "(Clone)");
        static Vector3 Hand => Find("Phone Hand").transform.localPosition;

        [Fact]
        public void PhoneMovesBetweenHidingFoldedHoverAndWatching()
        {
            Start(1);
            Assert.Equal(PhoneState.Hiding, State);
            Until(() => State == PhoneState.Folding);
            Run("wait 1");
            Assert.InRange(Hand.y, -0.27f, -0.25f);
            Run("point Phone Body");
            Assert.Equal(PhoneState.FoldingHover, State);
            Run("press Interact", "wait 1");
            Assert.Equal(PhoneState.Watching, State);
            Assert.True(Find("Phone Hand").GetComponent<Animator>().GetBool("IsWatch"));
            Assert.False(Find("Lock Screen").activeSelf);
            Assert.InRange(Hand.y, -0.02f, 0);
            Run("mouse 100 100", "press Interact", "mouse 960 1000", "wait 1");
            Assert.Equal(PhoneState.Folding, State);
        }
    }
}
