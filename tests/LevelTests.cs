using System;
using System.IO;
using System.Linq;
using Cooking;
using Cooking.Audio;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The level flow of the kitchen: bootstrap from the save slot, advance, end screen, clock, save and music.</summary>
    public class LevelTests
    {
        readonly StringWriter output = new StringWriter();
        readonly Shell shell;

        public LevelTests()
        {
            Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
            GameManager.DataManager.ClearData();
            shell = new Shell(output);
        }

        void StartAtLevel(int levelsPlayed)
        {
            GameManager.DataManager.GetCurrentSlot().levelsPlayed = levelsPlayed;
            shell.Start(SceneList.Kitchen);
        }

        void Run(params string[] lines) { foreach (var l in lines) shell.Execute(l); }
        void Click(string name, string action = "Pick") => Run($"point {name}", "wait 0.1", $"press {action}");

        /// <summary>Runs frames until the condition holds (at most 60 s of game time).</summary>
        void Until(Func<bool> condition)
        {
            for (int i = 0; i < 600 && !condition(); i++) Run("wait 0.1");
            Assert.True(condition());
        }

        /// <summary>The pointer on this world point as the camera that draws it shows it.</summary>
        void Mouse(Vector3 world, Camera camera = null)
        {
            var screen = (camera ?? Camera.main).WorldToScreenPoint(world);
            Run(FormattableString.Invariant($"mouse {screen.x:0} {screen.y:0}"), "wait 0.1");
        }

        [Fact]
        public void LevelBootstrapFollowsTheSaveSlot()
        {
            StartAtLevel(1);
            var level = LevelManager.Instance;
            Assert.Equal(1, level.CurrentLevelIndex);
            Assert.Equal(0, level.RemainLevelCount);
            Assert.True(Shell.Find("Cutting Container").activeSelf);
            Assert.False(Shell.Find("No Cutting Board").activeSelf);
            Assert.True(Shell.Find("Starch").activeSelf);
            Assert.Equal("Level2", Shell.Find("Yarn Runner").GetComponent<Yarn.Unity.DialogueRunner>().startNode);
            Assert.Equal("Level2_en", Shell.Find("Fridge Calendar").GetComponent<Image>().sprite.texture.name);
            Assert.Equal(level.CurrentLevelConfig.foodsPrefab.childCount, Shell.Find("Fridge Foods").transform.childCount);
            Assert.True(NainaiAI.Instance.isLastLevel);
        }

        [Fact]
        public void NextLevelIsSavedAndLoadedAfterTheCalendarWaitsForInteract()
        {
            StartAtLevel(0);
            var first = LevelManager.Instance;
            first.LoadNextLevel();
            Assert.Equal(1, new DataManager().GetCurrentSlot().levelsPlayed);
            shell.Execute("wait 4");
            Assert.True(Shell.Find("Transition").activeSelf);
            Assert.Equal("Level1_en", Shell.Find("Transition Calendar").GetComponent<Image>().sprite.texture.name);
            shell.Execute("wait 2");
            Assert.Same(first, LevelManager.Instance);
            shell.Execute("press Interact");
            Assert.Equal("Level2_en", Shell.Find("Transition Calendar").GetComponent<Image>().sprite.texture.name);
            shell.Execute("wait 6");
            Assert.NotSame(first, LevelManager.Instance);
            Assert.Equal(1, LevelManager.Instance.CurrentLevelIndex);
            Assert.Equal(SceneList.Kitchen, SceneManager.GetActiveScene().buildIndex);
        }

        [Fact]
        public void CalendarNextDayRevealsItsLinesThenAdvancesTheLevel()
        {
            StartAtLevel(0);
            shell.Execute("click Next Day");
            shell.Execute("wait 0.5");
            Assert.True(Shell.Find("Next Line 2").activeSelf);
            Assert.False(Shell.Find("Next Line 3").activeSelf);
            shell.Execute("wait 0.5");
            Assert.Equal(1, new DataManager().GetCurrentSlot().levelsPlayed);
        }

        [Fact]
        public void LastLevelShowsTheEndScreen()
        {
            StartAtLevel(1);
            LevelManager.Instance.LoadNextLevel();
            shell.Execute("wait 3");
            Assert.True(Shell.Find("Demo End").activeInHierarchy);
            Assert.Equal(1, GameManager.DataManager.GetCurrentSlot().levelsPlayed);
        }

        [Fact]
        public void ClockRunsFromTheLevelStartTime()
        {
            StartAtLevel(0);
            var start = LevelManager.Instance.CurrentLevelConfig.startTime;
            Assert.Equal((1, 22, 18, 30), (start.Month, start.Day, start.Hour, start.Minute));
            shell.Execute("wait 90");
            Assert.InRange((LevelManager.Instance.GetCurrentTime() - start).TotalSeconds, 89.9, 90.2);
        }

        [Fact]
        public void SaveAndPhotoAreWrittenAndReadBack()
        {
            var slot = GameManager.DataManager.GetCurrentSlot();
            var photo = new Texture2D(8, 4);
            photo.SetPixel(1, 1, Color.red);
            slot.AddPhoto(photo, new Vector3(0.1f, 0.2f, 0), Quaternion.Euler(0, 0, 30));
            slot.tutorData.Add("Drag");
            slot.hasUsedPhone = true;
            GameManager.DataManager.Save();

            var loaded = new DataManager().GetCurrentSlot();
            Assert.True(loaded.hasUsedPhone);
            Assert.True(loaded.tutorData.Has("Drag"));
            var back = loaded.photos[0].LoadTexture();
            Assert.Equal((8, 4), (back.width, back.height));
            Assert.Equal(Color.red, back.GetPixel(1, 1));
            Assert.Equal(new Vector3(0.1f, 0.2f, 0), loaded.photos[0].localPosition);

            GameManager.DataManager.ClearData();
            Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "save.json")));
            Assert.Empty(GameManager.DataManager.GetCurrentSlot().photos);
        }

        [Fact]
        public void MusicPlaylistPausesSkipsAndMovesOnWhenATrackEnds()
        {
            StartAtLevel(0);
            FMODUnity.RuntimeManager.SetEventLength("event:/Music/Kitchen2", 2);
            var music = MusicManager.Instance;
            Assert.False(music.IsPlaying);
            Assert.Equal("Morning Market", music.CurrMusicObject.name);
            music.Next();
            Assert.True(music.IsPlaying);
            Assert.Equal("Slow Stove", music.CurrMusicObject.name);
            shell.Execute("wait 2.5");
            Assert.Equal("Rain on the Window", music.CurrMusicObject.name);
            music.Pause();
            shell.Execute("wait 100");
            Assert.Equal("Rain on the Window", music.CurrMusicObject.name);
            music.Prev();
            Assert.Equal("Slow Stove", music.CurrMusicObject.name);
        }

        [Fact]
        public void LevelOneIsServedThroughToTheNextDay()
        {
            StartAtLevel(0);
            var board = Shell.Find("Board Placer").GetComponent<FoodPlacer>();
            var plate = Shell.Find("Serving Plate").GetComponent<FoodPlacer>();
            var group = Shell.Find("DraggingGroup").transform;
            Until(() => Shell.Find("Option 1").activeInHierarchy);
            Run("click Option 1");
            Until(() => ViewsManager.Instance.CurrentView == ViewsManager.Instance.refrigeratorViewManager);
            Click("Fridge Door");
            Run("wait 0.5");
            Click("Tofu", "Drag");
            Click("Fridge Door");
            Run("wait 2", "mouse 960 540");
            Click("Board Placer"); // the dialogue waits for the board to be taken down
            Until(() => Shell.Find("Messages Container").GetComponentsInChildren<TMPro.TMP_Text>().Any(t => t.text == "Cut them on the board, then fry them in the pan."));
            Click("Tofu(Clone)");
            Mouse(board.transform.position + new Vector3(0, 0.13f, 0)); // on the drag plane
            Run("press Pick", "axis 13 1", "wait 1", "axis 13 0", "mouse 960 540"); // the view scrolled to the board
            Click("Knife", "Interact");
            Run("wait 1", "axis MoveX -40", "wait 0.05", "axis MoveX 0");
            for (int i = 0; i < 20 && board.CurrentFoodGroups.Count <= 10; i++) // a slice, then the knife a little to the right
                Run("axis Down 0.3", "axis Down 0.6", "axis Down 1", "wait 0.1", "axis Down 0", "wait 0.2", "axis MoveX 5", "wait 0.05", "axis MoveX 0");
            Run("press RedoCurrent", "wait 1");
            Click(((FoodController)board.CurrentFoodGroups[5]).name); // the touching slices are taken up together
            Run("mouse 1919 540", "wait 6");
            Mouse(plate.transform.position + new Vector3(0, 0.13f, 0));
            Run("press Pick");
            Assert.True(plate.CurrentFoodGroups.Count > 10);
            Until(() => NainaiAI.Instance.isTalkingFinished); // the HalfServed dialogue
            Run("point Finish Serving", "wait 0.1", "press Pick", "press 17", "click Send");
            Until(() => InteractionManager.Instance.isInEatingMode);
            Run("wait 3", "mouse 100 100", "press Interact", "wait 1"); // the phone, raised for the photo, put down
            for (int i = 0; i < 50 && (plate.HasFood || group.childCount > 0); i++)
            {
                // A food taken up is drawn, and clicked, through the focus camera.
                var focused = group.childCount > 0;
                Mouse((focused ? group.GetChild(0).GetComponent<Collider>() : ((FoodController)plate.CurrentFoodGroups[0]).col).bounds.center,
                    focused ? Cameras.CamerasManager.FocusCamera : null);
                Run("press Pick", "wait 1");
            }
            Until(() => Shell.Find("Photos").activeInHierarchy);
            Run("click Photo(Clone)", "wait 2.5");
            Click("Printed Photo(Clone)", "Interact");
            Mouse(Shell.Find("Photo Drag Plane").transform.position);
            Run("press Interact");
            Assert.Equal(1, new DataManager().GetCurrentSlot().levelsPlayed);
            Until(() => Shell.Find("Transition").activeSelf);
        }
    }
}
