using System.IO;
using Cooking;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The kitchen's views, cursor hints, interaction arbitration and the fridge, driven by typed commands.</summary>
    public class ViewsTests
    {
        readonly StringWriter output = new StringWriter();
        readonly Shell shell;

        public ViewsTests()
        {
            Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
            GameManager.DataManager.ClearData();
            shell = new Shell(output);
            shell.Start(SceneList.Kitchen);
            shell.Execute("mouse 960 540");
        }

        void Run(params string[] lines) { foreach (var l in lines) shell.Execute(l); }
        static GameObject Find(string name) => Shell.Find(name);
        static float CartPosition => Find("Global Dolly Cart").GetComponent<CMDollyCart>().m_Position;
        static string LeftHint => Find("Row Left").activeSelf ? Find("Row Left/Text").GetComponent<TMPro.TMP_Text>().text : null;

        [Fact]
        public void WorldButtonChangesTheViewAndTheCameraFollows()
        {
            Run("point Cutting Area", "wait 0.1", "press Pick");
            Assert.Same(Find("Cutting View").GetComponent<BaseView>(), ViewsManager.Instance.CurrentView);
            Assert.Equal(Find("Cutting VCam").transform.position, Camera.main.transform.position);
        }

        [Fact]
        public void GlobalViewScrollsByTheAxisAndByThePointerAtAScreenSide()
        {
            var start = CartPosition;
            Run("axis 13 1", "wait 1", "axis 13 0");
            Assert.InRange(CartPosition - start, 0.45f, 0.55f);
            Run("mouse 1900 540", "wait 1");
            Assert.InRange(CartPosition - start, 0.95f, 1.05f);
            Run("mouse 700 540", "wait 1");
            Assert.InRange(CartPosition - start, 0.95f, 1.05f);
            Run("mouse 0 540", "wait 9");
            Assert.Equal(0, CartPosition);
        }

        [Fact]
        public void CursorHintShowsWhileThePointerIsOnAButton()
        {
            Run("point Cutting Area");
            Assert.Equal("Cut", LeftHint);
            Run("mouse 960 100");
            Assert.Null(LeftHint);
        }

        [Fact]
        public void TutorialStepIsLearnedOnFirstUseAndSaved()
        {
            Run("mouse 0 540", "wait 4", "mouse 960 540", "point Fridge Door", "wait 0.1");
            Assert.Equal("Open", LeftHint);
            Assert.True(Find("Row Left/Tutor Mark").activeSelf);
            Run("press Pick");
            Assert.False(Find("Row Left/Tutor Mark").activeSelf);
            Assert.True(new DataManager().GetCurrentSlot().tutorData.Has("Fridge Door Closed"));
        }
    }
}
