/*
 * Drives the kitchen's level flow through a Shell that starts scenes and runs timed commands, then
 * checks LevelManager state, save slot contents and scene objects. Each test gets its own
 * temporary persistent data folder and cleared data before the shell is built. StartAtLevel writes
 * levelsPlayed into the current slot before the scene starts, since the scene reads its level from
 * the slot. Saved state is checked by reading it through a fresh DataManager rather than the
 * shared one.
 */
using System.IO;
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
        /// <summary>
        /// Holds only the shell's own text; unlike FoodTests, Console is not redirected here.
        /// </summary>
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

        [Fact]
        public void LevelBootstrapFollowsTheSaveSlot()
        {
            StartAtLevel(1);
            var level = LevelManager.Instance;
            Assert.Equal(1, level.CurrentLevelIndex);
            // A levelsPlayed of 1 gives level index 1 with none remaining, so this is the last
            // level.
            Assert.Equal(0, level.RemainLevelCount);
            Assert.True(Shell.Find("Cutting Container").activeSelf);
            Assert.False(Shell.Find("No Cutting Board").activeSelf);
            Assert.True(Shell.Find("Starch").activeSelf);
            Assert.Equal("Level2", Shell.Find("Yarn Runner").GetComponent<Yarn.Unity.DialogueRunner>().startNode);
            Assert.Equal("Level2_en", Shell.Find("Fridge Calendar").GetComponent<Image>().sprite.texture.name);
            Assert.Equal(level.CurrentLevelConfig.foodsPrefab.childCount, Shell.Find("Fridge Foods").transform.childCount);
            Assert.True(NainaiAI.Instance.isLastLevel);
            StartAtLevel(2); // as the level menu's third button saves it
            // A count of 2 still boots level index 1 rather than going past the last level.
            Assert.Equal(1, LevelManager.Instance.CurrentLevelIndex);
        }

        [Fact]
        public void NextLevelIsSavedAndLoadedAfterTheCalendarWaitsForInteract()
        {
            StartAtLevel(0);
            var first = LevelManager.Instance;
            first.LoadNextLevel();
            // LoadNextLevel saves at once, since a fresh DataManager already reads levelsPlayed 1.
            Assert.Equal(1, new DataManager().GetCurrentSlot().levelsPlayed);
            shell.Execute("wait 4");
            Assert.True(Shell.Find("Transition").activeSelf);
            Assert.Equal("Level1_en", Shell.Find("Transition Calendar").GetComponent<Image>().sprite.texture.name);
            shell.Execute("wait 2");
            // The same LevelManager is still in place after the 4 and 2 waits, because the
            // transition waits for Interact.
            Assert.Same(first, LevelManager.Instance);
            // Interact turns the calendar to the next level, and after a 6 wait a new LevelManager
            // runs level index 1 in the Kitchen scene.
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
            // Loading past the last level shows Demo End after a 3 wait and leaves levelsPlayed at
            // 1.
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
            // After the 90 wait, the current time is 89.9 to 90.2 seconds past the level's start
            // time.
            Assert.InRange((LevelManager.Instance.GetCurrentTime() - start).TotalSeconds, 89.9, 90.2);
        }

        [Fact]
        public void SaveAndPhotoAreWrittenAndReadBack()
        {
            var slot = GameManager.DataManager.GetCurrentSlot();
            var photo = new Texture2D(8, 4);
            photo.SetPixel(1, 1, Color.red);
            // The photo, a tutorial flag and hasUsedPhone are all stored in the slot before a
            // single Save writes them.
            slot.AddPhoto(photo, new Vector3(0.1f, 0.2f, 0), Quaternion.Euler(0, 0, 30));
            slot.tutorData.Add("Drag");
            slot.hasUsedPhone = true;
            GameManager.DataManager.Save();

            var loaded = new DataManager().GetCurrentSlot();
            Assert.True(loaded.hasUsedPhone);
            Assert.True(loaded.tutorData.Has("Drag"));
            var back = loaded.photos[0].LoadTexture();
            Assert.Equal((8, 4), (back.width, back.height));
            // The red pixel at 1,1 and the 8 by 4 size both survive the save and reload.
            Assert.Equal(Color.red, back.GetPixel(1, 1));
            Assert.Equal(new Vector3(0.1f, 0.2f, 0), loaded.photos[0].localPosition);

            // ClearData deletes save.json and leaves the current slot with no photos.
            GameManager.DataManager.ClearData();
            Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "save.json")));
            Assert.Empty(GameManager.DataManager.GetCurrentSlot().photos);
        }

        [Fact]
        public void MusicPlaylistPausesSkipsAndMovesOnWhenATrackEnds()
        {
            StartAtLevel(0);
            // The second track's event is given length 2, so the 2.5 wait lets it end and the
            // playlist moves on to the third track.
            FMODUnity.RuntimeManager.SetEventLength("event:/Music/Kitchen2", 2);
            var music = MusicManager.Instance;
            // Nothing plays at the start; Next starts playback and skips to the second track.
            Assert.False(music.IsPlaying);
            Assert.Equal("Morning Market", music.CurrMusicObject.name);
            music.Next();
            Assert.True(music.IsPlaying);
            Assert.Equal("Slow Stove", music.CurrMusicObject.name);
            shell.Execute("wait 2.5");
            Assert.Equal("Rain on the Window", music.CurrMusicObject.name);
            music.Pause();
            // While paused, even a 100 wait does not advance the track, and Prev goes back one.
            shell.Execute("wait 100");
            Assert.Equal("Rain on the Window", music.CurrMusicObject.name);
            music.Prev();
            Assert.Equal("Slow Stove", music.CurrMusicObject.name);
        }
    }
}
