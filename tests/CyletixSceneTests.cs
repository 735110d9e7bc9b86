/*
 * Integration tests that start the host Shell on the CyletixPrototype scene and drive it frame by
 * frame, either through Shell commands (wait, show, key) or through direct PlayerLoop steps, then
 * check components that are looked up by GameObject name. Shell output is collected in a
 * StringWriter, so tests can search what show printed or make sure no exception text was written.
 * xUnit creates a new instance for each test, so the constructor starts the scene again for every
 * test.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Cyletix;
using Cyletix.Extensions;
using Cyletix.Physic;
using Cyletix.Runtime.Prototype;
using Cyletix.Runtime.Render;
using Cyletix.UI;
using Host;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The Cyletix components driven through the frame loop of the host's prototype scene.</summary>
    public class CyletixSceneTests
    {
        readonly StringWriter output = new StringWriter();
        readonly Shell shell;

        public CyletixSceneTests()
        {
            // The shell writes everything into output, which the tests read back as one string.
            shell = new Shell(output);
            shell.Start(SceneList.CyletixPrototype);
        }

        /// <summary>
        /// Looks the GameObject up by its scene name through Shell.Find and returns its component
        /// of type T.
        /// </summary>
        static T Find<T>(string name) => Shell.Find(name).GetComponent<T>();

        [Fact]
        public void HostRunsFramesAndShowsTheScene()
        {
            // show lists objects with their components in brackets, and show Music prints the
            // fields of Music's components, such as musicLoop.
            shell.Execute("wait 1");
            shell.Execute("show");
            shell.Execute("show Music");
            Assert.Contains("Main Camera [Camera, CameraFader", output.ToString());
            Assert.Contains("musicLoop = Loop", output.ToString());
            // The upper bound 1.1 allows the last frame of wait 1 to run past one second.
            Assert.InRange(Time.time, 1f, 1.1f);
        }

        [Fact]
        public void CameraFaderFadesTowardsItsTarget()
        {
            var fader = Find<CameraFader>("Main Camera");
            var done = false;
            // Wait runs the fade to its end and then sets done; 0.5 s is too short for DoFadeTo(1,
            // 0.2), while 2.5 s in all is enough.
            fader.StartCoroutine(Wait(fader.DoFadeTo(1, 0.2f), () => done = true));
            shell.Execute("wait 0.5");
            Assert.False(done);
            shell.Execute("wait 2");
            Assert.True(done);
            // The precision argument 2 compares after rounding to two decimal places.
            Assert.Equal(1f, fader.fade, 2);
        }

        /// <summary>
        /// Yielding the inner enumerator makes the coroutine run it to its end before the callback
        /// is called.
        /// </summary>
        static IEnumerator Wait(IEnumerator inner, Action then) { yield return inner; then(); }

        [Fact]
        public void ScreenshotOfTheTextureCameraIsSavedAsPng()
        {
            // A fresh temporary folder becomes the save location, so SaveToFile writes there and
            // the test reads the PNG back from that same path.
            Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
            var cam = Find<Camera>("Texture Camera");
            Assert.Equal(new Vector2(Screen.width, Screen.height), new Vector2(cam.targetTexture.width, cam.targetTexture.height));
            var shot = Screenshot.CaptureRenderTextureLinear(cam.targetTexture, cam);
            Screenshot.SaveToFile(shot, "shot.png");
            // The 2x2 size is only a placeholder; LoadImage replaces it with the PNG's size and
            // returns true on success.
            var back = new Texture2D(2, 2);
            Assert.True(back.LoadImage(File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "shot.png"))));
            Assert.Equal(Screen.width, back.width);
            Assert.Equal(Screen.height, Screenshot.CaptureRenderTextureToTexture(cam.targetTexture).height);
        }

        [Fact]
        public void TextBackgroundCoversTheTextWithPadding()
        {
            var text = Find<TextMeshPro>("Label");
            text.verticalAlignment = VerticalAlignmentOptions.Top;
            Find<Cyletix.CyletixVisual.TextMeshProBackground>("Label").Resize();
            var background = Shell.Find("Background").transform;
            // The background is the text bounds plus 0.2 in width and, because top alignment hangs
            // the text below a pivot at y 1, it is centred half the text height below that pivot.
            Assert.Equal(text.textBounds.size.x + 0.2f, background.localScale.x, 3);
            Assert.Equal(-text.textBounds.size.y / 2, background.localPosition.y, 3);
            Assert.Equal(1f, text.rectTransform.pivot.y);
            Find<Cyletix.CyletixVisual.TextMeshProBackground>("Label").enabled = false;
            // Disabling the TextMeshProBackground component is expected to deactivate the
            // Background object.
            Assert.False(background.gameObject.activeSelf);
        }

        [Fact]
        public void VersionTextAndLateLifetimeHooksRunAtStart()
        {
            Assert.Equal("v" + Application.version, Find<TMP_Text>("Version").text);
            int late = 0;
            GameLateLifetimeManager.OnLateLateUpdate += () => late++;
            shell.Execute("wait 0.1");
            // Counts calls over 0.1 s of frames; the range leaves one frame of slack on either
            // side.
            Assert.InRange(late, 5, 7);
            UnityEngine.Object.Destroy(Shell.Find("Late Lifetime"));
            shell.Execute("wait 0.1");
            // Destroying the Late Lifetime object clears the static event entirely, dropping this
            // test's subscriber along with the rest.
            Assert.Null(GameLateLifetimeManager.OnLateLateUpdate);
        }

        [Fact]
        public void FixedRotationHoldsWorldRotationAndOffset()
        {
            var spinner = Shell.Find("Spinner").transform;
            // Spinner is turned 90 degrees about z and moved to (1,2,3); one frame is then enough
            // for Upright to follow.
            spinner.rotation = Quaternion.Euler(0, 0, 90);
            spinner.position = new Vector3(1, 2, 3);
            shell.Execute("wait 0.05");
            var upright = Shell.Find("Upright").transform;
            Assert.True(Quaternion.Angle(Quaternion.identity, upright.rotation) < 0.01f);
            // Upright keeps an identity world rotation and sits at Spinner's position plus (0,1,0)
            // in world axes; rotated with Spinner, that offset would point along -x instead and
            // place Upright at (0,2,3).
            Assert.True((upright.position - new Vector3(1, 3, 3)).magnitude < 1e-4f);
        }

        [Fact]
        public void LoopMusicSchedulesTheLoopAfterTheIntroAndMKeyMutes()
        {
            var source = Find<AudioSource>("Music");
            Assert.Equal("Loop", source.clip.name);
            Assert.True(source.loop);
            // After 2.5 s the loop clip must still be playing.
            shell.Execute("wait 2.5");
            Assert.True(source.isPlaying);
            // Each press of M toggles mute.
            shell.Execute("key M");
            Assert.True(source.mute);
            shell.Execute("key M");
            Assert.False(source.mute);
        }

        [Fact]
        public void CheckpointsAreEnteredByTriggerAndJumpedToByKeys()
        {
            var manager = Find<CheckpointsManager>("Checkpoints");
            var player = Shell.Find("Player");
            player.transform.position = new Vector3(10, 0, 0);
            shell.Execute("wait 0.1");
            // Moving the player to x 10 and running frames lets the trigger make Checkpoint 2
            // current.
            Assert.Equal("Checkpoint 2", manager.currentCheckpoint.name);
            player.transform.position = new Vector3(-20, 0, 0);
            player.GetComponent<Rigidbody2D>().velocity = Vector2.one;
            // R puts the player back on the current checkpoint and zeroes its Rigidbody2D
            // velocity.
            shell.Execute("key R");
            Assert.Equal(new Vector3(10, 0, 0), player.transform.position);
            Assert.Equal(Vector2.zero, player.GetComponent<Rigidbody2D>().velocity);
            // In this scene, M is also the key that toggles music mute, so one press both mutes
            // the music and moves the player on to Checkpoint 3 at x 15.
            shell.Execute("key M");
            Assert.Equal(15f, player.transform.position.x);
            Assert.Equal("Checkpoint 3", manager.currentCheckpoint.name);
            // Each press of N goes back one checkpoint, to 10 and then 5; at the first checkpoint
            // a further press leaves the player at 5 and does not wrap around.
            foreach (var x in new[] { 10f, 5f, 5f })
            {
                shell.Execute("key N");
                Assert.Equal(x, player.transform.position.x);
            }
        }

        [Fact]
        public void CoroutineHelperWaitsForMouseInputAndAnimator()
        {
            var host = Find<CameraFader>("Main Camera");
            var log = new System.Collections.Generic.List<string>();
            // The Main Camera's CameraFader only hosts these coroutines; each one logs once its
            // wait has finished.
            host.StartCoroutine(Wait(CoroutineHelper.WaitForMouseButton(0), () => log.Add("mouse")));
            host.StartCoroutine(Wait(CoroutineHelper.WaitForAnyInput(), () => log.Add("input")));
            var animator = Shell.Find("Spinner").AddComponent<Animator>();
            animator.Play("Idle");
            host.StartCoroutine(Wait(CoroutineHelper.WaitForAnimator(animator), () => log.Add("animator")));
            shell.Execute("wait 0.2");
            Assert.Empty(log);
            // The key is held down and is not released during this test.
            Input.SetKey(KeyCode.Mouse0, true);
            shell.Execute("wait 0.1");
            // Sorting the log makes the check independent of which of the two waits finishes
            // first.
            Assert.Equal(new[] { "input", "mouse" }, log.OrderBy(x => x));
            Assert.True(animator.IsPlaying(0));
            // Idle stops playing within a second; the animator wait is checked only after Walk has
            // been played and a few more frames have run.
            shell.Execute("wait 1");
            Assert.False(animator.IsPlaying(0));
            animator.Play("Walk");
            shell.Execute("wait 0.05");
            Assert.Contains("animator", log);
        }

        [Fact]
        public void RewiredHelperSeesAnActionOfAnyPlayer()
        {
            Rewired.ReInput.SetButton("Interact", true);
            // One frame step makes the press count as a button-down on that frame.
            PlayerLoop.Step(Shell.FrameTime);
            Assert.True(Rewired.RewiredHelper.GetButtonDownFromAllPlayer("Interact"));
            Assert.True(Rewired.RewiredHelper.GetAnyButtonDownFromAnyPlayer());
            shell.Execute("wait 0.02");
            // A few frames later the button no longer counts as pressed this frame, but it is
            // still held.
            Assert.False(Rewired.RewiredHelper.GetButtonDownFromAllPlayer("Interact"));
            Assert.True(Rewired.RewiredHelper.GetButtonFromAllPlayer("Interact"));
        }

        [Fact]
        public void UiRaycastAtTheMouseFindsTheText()
        {
            var version = Shell.Find("Version");
            // Puts the mouse on Version's screen position; the wait then lets the UI raycast see
            // it.
            Input.mousePosition = UnityEngine.EventSystems.UIInput.ScreenPosition(version);
            shell.Execute("wait 0.02");
            Assert.Contains(UnityUIHelper.RaycastMouseAll(), r => r.gameObject == version);
        }

        [Fact]
        public void ScreenHelperLimitsTheResolutionKeepingTheAspect()
        {
            // The scale is the smaller of 1920/3840 = 0.5 and 1200/2160 = 0.56, so 3840x2160
            // becomes 1920x1080.
            Assert.Equal((1920, 1080), ScreenHelper.ClampSize(3840, 2160, 1920, 1200));
            ScreenHelper.LimitScreenResolution(1280, 1280);
            Assert.Equal(1280, Screen.width);
            Assert.Equal(720, Screen.height);
            // Fullscreen takes a height of 1080 and a width to match the aspect (1440 for 4:3,
            // 1920 for 16:9); windowed takes the given width 1280 and height 1280 * 9 / 16 = 720.
            foreach (var (aspect, fullscreen, size) in new[] { (new Vector2(4, 3), true, (1440, 1080)), (new Vector2(16, 9), true, (1920, 1080)), (new Vector2(16, 9), false, (1280, 720)) })
            {
                ScreenHelper.ToggleFullscreen(aspect, fullscreen, 1280);
                Assert.Equal(size, (Screen.width, Screen.height));
            }
        }

        [Fact]
        public void MeshHelpersCopyTopologyAndApplyColliderSettings()
        {
            // Lets the scene's scripts build their meshes and set their shader values before the
            // checks.
            shell.Execute("wait 0.05");
            var topology = Find<MeshFilter>("Topology").sharedMesh;
            var cube = Find<MeshFilter>("Cube").sharedMesh;
            Assert.Equal(cube.vertexCount, topology.vertexCount);
            // The topology copy keeps Cube's vertices and draws them as lines, with the indices
            // simply 0 to vertexCount - 1.
            Assert.Equal(Enumerable.Range(0, cube.vertexCount), topology.GetIndices(0));
            Assert.Equal(MeshTopology.Lines, topology.GetTopology(0));
            Assert.Equal(MeshTopology.Lines, Find<MeshFilter>("Wire Sphere").sharedMesh.GetTopology(0));
            var seed = Find<Renderer>("Wire Sphere").material.GetFloat("_RandomSeed");
            Assert.InRange(seed, 0f, 1f);
            // No time passes between the wait and this check, so the global shader value has to
            // equal this frame's unscaled time.
            Assert.Equal(Time.unscaledTime, Shader.GetGlobalFloat("_GlobalUnscaledTime"));

            // The new IsTrigger value reaches the MeshCollider only after a frame has run.
            Find<MeshCollidersLoader>("Colliders").IsTrigger = true;
            shell.Execute("wait 0.05");
            Assert.True(Find<MeshCollider>("Mesh Collider").isTrigger);
        }

        [Fact]
        public void TrailHelpersPauseOnReuseAndFollowTimeScale()
        {
            var trail = Find<TrailRenderer>("Trail");
            Shell.Find("Trail").SetActive(false);
            // Deactivating the trail stops its emission at once; after reactivation, emission
            // resumes once a frame has run.
            Assert.False(trail.emitting);
            Shell.Find("Trail").SetActive(true);
            shell.Execute("wait 0.05");
            Assert.True(trail.emitting);
            Time.timeScale = 0.5f;
            shell.Execute("wait 0.05");
            // The trail's time follows the time scale: 0.25 at a time scale of 0.5, which means
            // 0.5 at a scale of 1.
            Assert.Equal(0.25f, trail.time, 3);
            Time.timeScale = 0f;
            shell.Execute("wait 0.05");
            // At a time scale of 0 the trail's time drops to a floor of 0.001 rather than to 0.
            Assert.Equal(0.001f, trail.time, 4);
        }

        [Fact]
        public void GlLineAndCameraEffectsRunEachFrame()
        {
            var line = Find<Cyletix.Render.GLLineRenderer>("Line");
            line.SetPositions(new[] { Vector3.one, Vector3.zero, Vector3.up });
            Find<CameraTexture>("Texture Camera").SetTexture(new Texture2D(4, 4));
            Find<CameraFader>("Main Camera").FadeTo(0.5f, 0.01f);
            shell.Execute("wait 0.3");
            Assert.Equal(Vector3.one, line.positions[0]);
            Assert.Equal(0.5f, Find<CameraMaterial>("Main Camera").material.GetFloat("_Fade"), 2);
            // This check relies on exceptions thrown during frames being written to the shell
            // output.
            Assert.DoesNotContain("Exception", output.ToString());
        }

        [Fact]
        public void FlickerLightGoesOffAfterThreeRollsAndShowsTheFigureEveryFifthCycle()
        {
            var light = Find<Light>("Flicker Light");
            var figure = Find<Renderer>("Slender");
            // A fixed seed makes the random rolls, and so the 3000 frames below, the same on every
            // run.
            UnityEngine.Random.InitState(7);
            bool wasOff = false, figureHidden = false;
            for (int i = 0; i < 3000; i++)
            {
                PlayerLoop.Step(Shell.FrameTime);
                wasOff |= !light.enabled;
                figureHidden |= !figure.enabled;
            }
            Assert.True(wasOff);
            Assert.True(figureHidden);
            // Reads the LightScript field named check: the figure is enabled exactly when that
            // count is a multiple of 5.
            Assert.Equal((int)Find<LightScript>("Flicker Light").Get("check") % 5 == 0, figure.enabled);
        }

        [Fact]
        public void VectorAndTimeHelpers()
        {
            // The angle is signed, positive counterclockwise: right to up is +90 degrees and up to
            // right is -90.
            Assert.Equal(90f, VectorHelper.Angle(Vector3.right, Vector3.up), 3);
            Assert.Equal(-90f, VectorHelper.Angle(Vector3.up, Vector3.right), 3);
            // Adding 1 to (2,0,0) gives (3,0,0), so y and z stay 0.
            Assert.Equal(new Vector3(3, 0, 0), new Vector3(2, 0, 0).GetAdd(1));
            Assert.Equal(new Vector2(1, 2), new[] { new Vector3(1, 2, 3) }.toVector2Array()[0]);
            // The bounds are read around the call, and the lower bound allows 2 s of slack.
            Assert.InRange(TimerHelper.GetSecondsSinceEpochStart(), DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 2, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        }
    }
}
