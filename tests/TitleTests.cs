/*
 * Runs the title scene through the Shell's typed commands and checks scene loads, the language
 * code, save.json on disk, credits posters, audio, the Demo1 scene and two helper classes. The
 * constructor gives each test a new temporary data path and cleared save data, redirects console
 * output into a StringWriter, and starts the Title scene. Dispose puts the console back. Scene
 * reads the active build index; the tests expect 0 while still on the title.
 */
using System;
using System.IO;
using System.Linq;
using Cooking;
using Cooking.Audio;
using Host;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The title scene's jobs (start, languages, level menu, credits, audio) and Demo1, through the host.</summary>
    public class TitleTests : IDisposable
    {
        readonly StringWriter output = new StringWriter();
        readonly Shell shell;
        readonly string savePath;
        readonly TextWriter console = Console.Out;

        public TitleTests()
        {
            Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
            // Path of the save file inside this test's own temporary directory, checked directly
            // on disk.
            savePath = Path.Combine(Application.persistentDataPath, "save.json");
            GameManager.DataManager.ClearData();
            Console.SetOut(output);
            shell = new Shell(output);
            shell.Start(SceneList.Title);
        }

        public void Dispose() => Console.SetOut(console);

        static int Scene => SceneManager.GetActiveScene().buildIndex;

        [Fact]
        public void StartLoadsTheKitchenOnceFadedOut()
        {
            shell.Execute("click Start");
            shell.Execute("wait 0.5");
            // After 0.5 s the scene has not changed yet; the kitchen loads only after the fade,
            // within 3.5 s in total.
            Assert.Equal(0, Scene);
            shell.Execute("wait 3");
            Assert.Equal(SceneList.Kitchen, Scene);
        }

        [Fact]
        public void ToggleFlipsTwoLanguagesAndButtonsSetKnownOnes()
        {
            Assert.Equal("en-US", LocalizationManager.CurrentLanguageCode);
            shell.Execute("click ToggleLang");
            // The toggle flips en-US to zh-CN. French leaves the language as it is, while English
            // sets en-US.
            Assert.Equal("zh-CN", LocalizationManager.CurrentLanguageCode);
            shell.Execute("click French");
            Assert.Equal("zh-CN", LocalizationManager.CurrentLanguageCode);
            shell.Execute("click English");
            Assert.Equal("en-US", LocalizationManager.CurrentLanguageCode);
        }

        [Theory]
        [InlineData("Level 1", 0)]
        [InlineData("Level 2", 1)]
        public void LevelButtonSavesTheLevelAndLoadsTheKitchen(string button, int levelsPlayed)
        {
            // levelsPlayed is set to 5 first, so the saved value must come from the button: Level
            // 1 stores 0 and Level 2 stores 1.
            GameManager.DataManager.GetCurrentSlot().levelsPlayed = 5;
            shell.Execute("click " + button);
            Assert.Equal(levelsPlayed, JsonUtility.FromJson<SaveData>(File.ReadAllText(savePath)).saveSlots[0].levelsPlayed);
            shell.Execute("wait 4");
            Assert.Equal(SceneList.Kitchen, Scene);
        }

        [Fact]
        public void ThirdLevelButtonIsHiddenInTheTwoLevelGame()
        {
            shell.Execute("click Level 3");
            // Clicking Level 3 writes no save file at all.
            Assert.False(File.Exists(savePath));
        }

        [Fact]
        public void ClearDeletesTheSaveAndStartsAnew()
        {
            GameManager.DataManager.GetCurrentSlot().levelsPlayed = 1;
            GameManager.DataManager.Save();
            shell.Execute("click Clear");
            Assert.False(File.Exists(savePath));
            Assert.Equal(0, GameManager.DataManager.GetCurrentSlot().levelsPlayed);
            // Clear deletes save.json, resets the slot to 0 and stays on build index 0.
            Assert.Equal(0, Scene);
        }

        [Fact]
        public void PosterUnderTheCursorIsHighlightedUntilAnotherIs()
        {
            Transform Poster(int i) => Shell.Find("Poster " + i).transform;
            var rest = Poster(2).position.z;
            shell.Execute("point Poster 2");
            shell.Execute("wait 0.5");
            Assert.Equal("Code <size=0.3>(Cyletix)</size>", Shell.Find("Credits Text").GetComponent<TMP_Text>().text);
            // The hovered poster moves 0.01 toward negative z, compared to four decimal places.
            Assert.Equal(rest - 0.01f, Poster(2).position.z, 4);
            shell.Execute("point Poster 3");
            // The pointer moves off all posters, so poster 2 goes back to its resting z and the
            // credits text returns to its default.
            shell.Execute("mouse 5 5");
            shell.Execute("wait 0.5");
            Assert.Equal(rest, Poster(2).position.z, 4);
            Assert.StartsWith("Thanks", Shell.Find("Credits Text").GetComponent<TMP_Text>().text);
            // Splitting on "FMOD start {" gives one more piece than there are matches, so exactly
            // two events were started by GUID during the hovers.
            Assert.Equal(2, output.ToString().Split("FMOD start {").Length - 1);
        }

        [Fact]
        public void AudioManagerOutlivesSceneLoadsAndMTogglesTheMusicVolume()
        {
            var audio = AudioManager.Instance;
            var sound = AudioManager.Play(new FMODUnity.EventReference { Path = "event:/Phone/Hover" }, Shell.Find("Poster 1").transform);
            sound.getPlaybackState(out var state);
            Assert.Equal(FMOD.Studio.PLAYBACK_STATE.PLAYING, state);
            Assert.Contains("FMOD start event:/Phone/Hover", output.ToString());
            shell.Execute("click Start");
            shell.Execute("wait 4");
            // After the kitchen loads there is exactly one AudioManager, and it is the same
            // instance as before.
            Assert.Same(audio, UnityEngine.Object.FindObjectsOfType<AudioManager>().Single());
            // The event started on the title no longer answers getPlaybackState with OK after the
            // scene change.
            Assert.NotEqual(FMOD.RESULT.OK, sound.getPlaybackState(out _));
            shell.Execute("key M");
            FMODUnity.RuntimeManager.StudioSystem.getParameterByName("MusicVolume", out var volume);
            // Each press of M toggles the MusicVolume parameter, from 1 to 0 and back to 1.
            Assert.Equal(0f, volume);
            shell.Execute("key M");
            FMODUnity.RuntimeManager.StudioSystem.getParameterByName("MusicVolume", out volume);
            Assert.Equal(1f, volume);
        }

        [Fact]
        public void Demo1FillsEachRowWithItsIndexAndSwitchesToTheTitle()
        {
            shell.Start(SceneList.Demo1);
            var rows = Shell.Find("Content").GetComponentsInChildren<Text>();
            // Twenty rows show their indexes "0" through "19" in order.
            Assert.Equal(Enumerable.Range(0, 20).Select(i => i.ToString()), rows.Select(t => t.text));
            // The content's height is 150 per row: 20 * 150 = 3000.
            Assert.Equal(20 * 150, ((RectTransform)Shell.Find("Content").transform).sizeDelta.y);
            shell.Execute("click Switch Scene");
            Assert.Equal(0, Scene);
            Assert.NotNull(Shell.Find("Start"));
        }

        [Fact]
        public void SceneNamesFollowTheEnumOrder()
        {
            Assert.Equal("Test", new Scenes().GetSceneName(Scenes.Enum.Scene1));
            // The enum value indexes the scene names, and 2 is past the end.
            Assert.Throws<IndexOutOfRangeException>(() => new Scenes().GetSceneName((Scenes.Enum)2));
        }

        [Fact]
        public void PoolReusesTheOldestActiveObjectWhenFull()
        {
            int released = 0;
            // The release action deactivates an object and counts the call in released.
            var pool = new SimplePool<GameObject>(() => new GameObject(), g => g.SetActive(true), g => { g.SetActive(false); released++; }, null, 1, 2);
            var (a, b) = (pool.Get(), pool.Get());
            // With a and b both out, a third Get hands back a, the oldest active object, and it is
            // active again.
            Assert.Same(a, pool.Get());
            Assert.True(a.activeSelf);
            Assert.Equal(2, released);
            pool.Release(b);
            // After b is released, the next Get returns b.
            Assert.Same(b, pool.Get());
        }
    }
}
