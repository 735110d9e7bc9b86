/*
 * Drives the kitchen scene through a Shell that takes typed commands (point, press, click, mouse,
 * axis, wait, key) and then checks scene objects, the phone's state machine and the captured
 * console output. The constructor gives each test a new temporary persistent data path and cleared
 * save data. It also sends console output into a StringWriter, so that FMOD event starts can be
 * searched for, and Dispose puts the console back. Tests set the slot's levelsPlayed before the
 * kitchen loads, which decides the level that runs. Helpers find objects by name, read fields by
 * name through Get, and count chat bubbles by their clone names. Until polls in 0.1 s steps, so
 * tests wait on conditions rather than fixed times.
 */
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
        /// <summary>
        /// Receives both Console writes and the shell's own output; tests search it for lines such
        /// as "FMOD start {...}".
        /// </summary>
        readonly StringWriter output = new StringWriter();
        /// <summary>
        /// Holds the Console.Out that was active before the redirect, so Dispose can restore it and
        /// later tests don't write into this instance's buffer.
        /// </summary>
        readonly TextWriter console = Console.Out;
        readonly Shell shell;

        public PhoneTests()
        {
            // A new temp directory per test instance keeps one test's save.json from being seen by
            // another; ClearData then resets the shared in-memory slot.
            Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
            GameManager.DataManager.ClearData();
            Console.SetOut(output);
            shell = new Shell(output);
        }

        public void Dispose() => Console.SetOut(console);

        /// <summary>
        /// levelsPlayed must be set before the scene starts: with 1, the restarted level later
        /// reports CurrentLevelIndex 1, and after a save reset it reports 0.
        /// </summary>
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
            // 600 steps of 0.1 s give at most 60 s. The final Assert evaluates the condition once
            // more, so a timeout fails the test instead of letting it carry on.
            for (int i = 0; i < 600 && !condition(); i++) Run("wait 0.1");
            Assert.True(condition());
        }

        /// <summary>
        /// The 0.1 s wait between pointing and pressing lets the hover register first; callers pass
        /// Drag or Interact instead of the default Pick.
        /// </summary>
        void Click(string name, string action = "Pick") => Run($"point {name}", "wait 0.1", $"press {action}");

        /// <summary>The pointer on this world point as the camera that draws it shows it.</summary>
        void Mouse(Vector3 world, Camera camera = null)
        {
            // Pieces held up in front of the focus camera must be projected through that camera,
            // so callers pass it; otherwise Camera.main is used. Coordinates are rounded to whole
            // pixels and written with the invariant culture so the command parses whatever the
            // current culture is.
            var screen = (camera ?? Camera.main).WorldToScreenPoint(world);
            Run(FormattableString.Invariant($"mouse {screen.x:0} {screen.y:0}"), "wait 0.1");
        }

        /// <summary>
        /// True while the Yarn DialogueRunner on "Yarn Runner" reports an active dialogue.
        /// </summary>
        static bool Talking => Find("Yarn Runner").GetComponent<Yarn.Unity.DialogueRunner>().Dialogue.IsActive;

        /// <summary>Raises the phone once the level's dialogue has put it down, and points at one of its buttons.</summary>
        void WatchAndPoint(string button, Func<bool> ready = null)
        {
            // By default waits until the phone is folded and no dialogue runs; callers pass
            // another condition when a level keeps its dialogue going, such as options waiting
            // after a save reset.
            Until(ready ?? (() => State == PhoneState.Folding && !Talking));
            // The 1 s waits let the phone finish folding and then rising before a button is
            // pointed at.
            Run("wait 1", "point Phone Body", "press Interact", "wait 1", "point " + button);
        }

        /// <summary>
        /// Reads the controller's phoneState field and casts it to StateMachine&lt;PhoneState&gt;,
        /// so a field of any other type throws InvalidCastException.
        /// </summary>
        static PhoneState State => ((StateMachine<PhoneState>)PhoneController.Instance.Get("phoneState")).CurrentStateID;
        static GameObject Find(string name) => Shell.Find(name);
        static string Text(string name) => Find(name).GetComponent<TMP_Text>().text;
        /// <summary>
        /// Counts only direct children of Messages Container whose name is the prefab name plus
        /// "(Clone)", the name Unity gives instantiated copies.
        /// </summary>
        static int Bubbles(string prefab) => Find("Messages Container").transform.Cast<Transform>().Count(t => t.name == prefab + "(Clone)");
        /// <summary>
        /// Takes the last matching child in sibling order, which is the newest bubble, and reads
        /// its first TMP_Text. Enumerable.Last throws when no such bubble exists yet, so it is only
        /// called once one has appeared.
        /// </summary>
        static string Last(string prefab) => Find("Messages Container").transform.Cast<Transform>().Last(t => t.name == prefab + "(Clone)").GetComponentInChildren<TMP_Text>().text;
        /// <summary>
        /// A local position, so the ranges asserted on it are relative to the hand's parent.
        /// </summary>
        static Vector3 Hand => Find("Phone Hand").transform.localPosition;

        [Fact]
        public void PhoneMovesBetweenHidingFoldedHoverAndWatching()
        {
            Start(1);
            // With levelsPlayed 1 the phone starts out hidden, then folds on its own.
            Assert.Equal(PhoneState.Hiding, State);
            Until(() => State == PhoneState.Folding);
            Run("wait 1");
            // Folded, the hand sits between -0.27 and -0.25 on its local y.
            Assert.InRange(Hand.y, -0.27f, -0.25f);
            Run("point Phone Body");
            // Only hovering the phone body changes Folding to FoldingHover.
            Assert.Equal(PhoneState.FoldingHover, State);
            Run("press Interact", "wait 1");
            Assert.Equal(PhoneState.Watching, State);
            Assert.True(Find("Phone Hand").GetComponent<Animator>().GetBool("IsWatch"));
            Assert.False(Find("Lock Screen").activeSelf);
            // Raised, the hand comes up to between -0.02 and 0.
            Assert.InRange(Hand.y, -0.02f, 0);
            var focusCam = Find("Focus Camera").GetComponent<Camera>();
            Assert.Equal(256, focusCam.cullingMask & 256); // the phone's layer stands out of the blur
            Cameras.EffectController.Instance.SetBlurWithFocus(this, true); // another requester keeps the blur
            // Clicking away from the phone and then moving the pointer to the bottom edge puts it
            // down.
            Run("mouse 100 100", "press Interact", "mouse 960 1000", "wait 1");
            Assert.Equal(PhoneState.Folding, State);
            // The phone's layer leaves the focus camera's mask even though the other requester
            // still holds the blur on.
            Assert.Equal(0, focusCam.cullingMask & 256);
        }

        [Fact]
        public void ChatShowsLinesWithTypingTheDateOptionsEmojiAndFullscreenImages()
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE"); // decimals written with a comma
            Start();
            // The culture is restored right after loading, so only the level's setup ran under the
            // comma culture; the next assert shows the term still became 0.05.
            System.Globalization.CultureInfo.CurrentCulture = culture;
            Assert.Equal(0.05f, (float)Find("Message App").GetComponent<MessageApp>().Get("defaultTypingPerChar")); // the term's "0.05"
            Until(() => Bubbles("Message Left") == 1);
            // The first received line comes after a time label and a sent line.
            Assert.Equal("Jan 22, 7:02 PM", Text("Time(Clone)/Text"));
            Assert.Equal("Not yet, Nainai.", Last("Message Right"));
            // Waits for the typing bubble both to exist and to have its Image shown, so AddTime
            // below runs while typing is actually visible.
            Until(() => Bubbles("Typing") == 1 && Find("Typing(Clone)/Bubble").GetComponent<Image>().enabled);
            Find("Message App").GetComponent<MessagesUI>().AddTime(new DateTime(2024, 1, 22, 19, 5, 0)); // a time label while typing
            Until(() => Bubbles("Message Left") == 2);
            var time = Find("Messages Container").transform.Cast<Transform>().Last(t => t.name == "Time(Clone)").GetComponent<MessageTimeController>();
            var reply = Find("Messages Container").transform.Cast<Transform>().Last(t => t.name == "Message Left(Clone)").GetComponent<RectTransform>();
            Assert.True(reply.anchoredPosition.y <= time.rectTransform.anchoredPosition.y - time.outerHeight); // the reply goes below the label
            Assert.Equal("Are you home for lunch today?", Last("Message Left"));
            // Once the reply lands, the typing bubble is removed.
            Assert.Equal(0, Bubbles("Typing"));
            Run("wait 0.1");
            // The unread counter shows 1 one frame after the reply.
            Assert.Equal("1", Text("Message Count"));
            Until(() => Find("Option 1").activeInHierarchy);
            Assert.Equal("I'm not hungry.", Text("Option 2/Label"));
            Run("click Option 2");
            // Choosing an option hides the Options panel at once, before the chosen line is sent.
            Assert.False(Find("Options").activeSelf);
            Until(() => Last("Message Right") == "I'm not hungry.");
            Until(() => Last("Message Left") == "You must eat! Let me teach you my tomato and egg.");
            Until(() => Find("Chat Image").activeInHierarchy);
            Run("click Chat Image");
            // Clicking an image in the chat opens it fullscreen; clicking the fullscreen image
            // closes it again.
            Assert.True(Find("Fullscreen").activeSelf);
            Run("click Fullscreen Image");
            Assert.False(Find("Fullscreen").activeSelf);
            // The emoji picker's buttons are named by code point, and the one named 1F44D sends
            // the character checked on the next line.
            Run("click Emoji Button", "click 1F44D");
            Until(() => Last("Message Right") == "\U0001F44D");
            // Either reply is accepted, because the response can be one of two lines.
            Until(() => new[] { "Haha, so cute.", "Nainai is proud of you!" }.Contains(Last("Message Left")));
        }

        [Fact]
        public void ExclusiveWatchingCentresThePhoneAndBlocksGoingBack()
        {
            Start();
            Until(() => Find("Option 1").activeInHierarchy);
            // Option 1 leads to exclusive watching, in which the phone is raised without the
            // player.
            Run("click Option 1");
            Until(() => State == PhoneState.Watching);
            // While the phone is watched this way, the back action is blocked.
            Assert.True(ViewsManager.Instance.backBlocker.IsBlocked);
            Run("wait 1");
            // After 1 s the hand is centred within 0.001 on its local x.
            Assert.InRange(Hand.x, -0.001f, 0.001f);
            Until(() => State == PhoneState.Folding);
            // Folding the phone lifts the back block again.
            Assert.False(ViewsManager.Instance.backBlocker.IsBlocked);
        }

        [Fact]
        public void ANewMessageRingsAndVibrates()
        {
            Start(1);
            Until(() => Bubbles("Message Left") == 1);
            Assert.Contains("FMOD start {d801cf9b-8de0-4312-a985-4cdf79364977}", output.ToString()); // Phone/Message/ReceiveMessage
            Assert.Contains("FMOD start {4a49f3c4-9ef5-44cc-8278-2769f0ea979e}", output.ToString()); // Phone/Message/Vibrate
            // When the message arrives, the Camera Rig's transform has a running DOTween tween.
            Assert.True(DG.Tweening.DOTween.IsTweening(Find("Camera Rig").transform));
        }

        [Fact]
        public void OptionsInterruptedByAnExtraDialogueComeBackAfterIt()
        {
            Start();
            Until(() => Find("Option 1").activeInHierarchy);
            // An extra dialogue starts while the options are still waiting for a choice.
            PhoneOS.Instance.messageApp.StartExtraDialogue("HalfServed");
            Until(() => Last("Message Left") == "Press serve and send me a photo before you eat.");
            // Once the extra dialogue ends, the input button becomes interactable again; clicking
            // it brings the options back, and Option 1 continues the first branch.
            Until(() => Find("Input Button").GetComponent<Button>().interactable);
            Run("click Input Button", "click Option 1");
            Until(() => Last("Message Left") == "Good, I will teach you my tomato and egg.");
        }

        [Fact]
        public void HeadBarClockFollowsTheLevelTime()
        {
            Start(1);
            // After 11 s of game time the head bar clock shows the level time to the minute.
            Run("wait 11");
            var start = LevelManager.Instance.GetCurrentTime();
            Assert.Equal(start.ToString("HH:mm"), Text("Clock"));
            Run("wait 60");
            // 60 s of game time later the clock has moved on by exactly one minute of level time.
            Assert.Equal(start.AddSeconds(60).ToString("HH:mm"), Text("Clock"));
        }

        [Fact]
        public void CameraAppZoomsShootsRetakesAndSendsAPhotoScannedForThePlate()
        {
            Start(1);
            Until(() => State == PhoneState.Folding);
            // The pointer at the right edge turns the global view until the camera's x passes
            // 1.45.
            Run("mouse 1919 540");
            Until(() => Camera.main.transform.position.x > 1.45f);
            Run("point Phone Body", "press Interact", "wait 1", "click Photo Button");
            Assert.Equal(PhoneState.Camera, State);
            // Camera mode hides the cursor manager's cursor, and sending brings it back.
            Assert.False(Cyletix.BaseCursorManager.Instance.IsVisible);
            Run("axis 16 1", "wait 0.5", "axis 16 0", "press 17");
            var fov = Find("Phone Camera").GetComponent<Camera>().fieldOfView;
            // Holding axis 16 for 0.5 s leaves the phone camera's field of view between 25 and 35,
            // and press 17 then shows Photo View.
            Assert.InRange(fov, 25, 35);
            Assert.True(Find("Photo View").activeInHierarchy);
            Run("click Retake");
            // Retake closes Photo View so that another shot can be taken.
            Assert.False(Find("Photo View").activeInHierarchy);
            Run("press 17", "click Send");
            Assert.Equal(PhoneState.Watching, State);
            Assert.True(Cyletix.BaseCursorManager.Instance.IsVisible);
            // The photos app keeps exactly one photo after the send, even though two shots were
            // taken.
            var photo = ((System.Collections.Generic.List<PhotoInfo>)PhoneOS.Instance.photosApp.Get("photos")).Single();
            // The scan marks the serve plate as inside the shot, and the photo stores the field of
            // view it was taken with.
            Assert.True(photo.isServePlateInside);
            Assert.Equal(fov, photo.FOV);
            // The newest chat bubble's RawImage holds the same texture object as the stored photo.
            Assert.Same(photo.texture, Find("Messages Container").transform.Cast<Transform>().Last().GetComponentInChildren<RawImage>().texture);
            Until(() => new[] { "Looks tasty!", "You cook better every day." }.Contains(Last("Message Left")));
        }

        [Fact]
        public void GlobalViewPhoneCameraTurnsAfterTheHiddenCursor()
        {
            Start(1);
            WatchAndPoint("Photo Button");
            // In camera mode the pointer stays at the right edge for 2 s before its forward is
            // taken.
            Run("click Photo Button", "mouse 1919 540", "wait 2");
            Assert.Equal(PhoneState.Camera, State);
            var right = Camera.main.transform.forward;
            Run("mouse 0 540", "wait 2");
            // Moving the hidden pointer from the right edge to the left turns the camera by 20
            // degrees, compared after rounding both values to one decimal place.
            Assert.Equal(20, Vector3.Angle(right, Camera.main.transform.forward), 1);
        }

        [Fact]
        public void PauseMenuResumesRestartsResetsTheSaveAndGoesToTheMainMenu()
        {
            Start(1);
            WatchAndPoint("Home Button");
            // Pick on the Home Button opens the pause menu, and Resume closes it.
            Run("press Pick");
            Assert.True(Find("Pause Menu").activeInHierarchy);
            Run("click Resume");
            Assert.False(Find("Pause Menu").activeInHierarchy);
            Run("press Pick");
            var level = LevelManager.Instance;
            Run("click Restart");
            // Restart loads a new LevelManager instance, detected by reference, which runs the
            // same level again because levelsPlayed is still 1.
            Until(() => LevelManager.Instance != level);
            Assert.Equal(1, LevelManager.Instance.CurrentLevelIndex);
            WatchAndPoint("Home Button");
            Run("press Pick");
            Assert.True(Find("Pause Menu").activeInHierarchy);
            level = LevelManager.Instance;
            Run("click Reset Save");
            Until(() => LevelManager.Instance != level && LevelManager.Instance.CurrentLevelIndex == 0);
            // Checked through a new DataManager rather than GameManager.DataManager.
            Assert.Equal(0, new DataManager().GetCurrentSlot().levelsPlayed);
            // After the reset the first level runs, and its dialogue is still going when the
            // options appear, so the wait is for the options instead of the default condition.
            WatchAndPoint("Home Button", () => Find("Option 1").activeInHierarchy);
            Run("press Pick", "click Main Menu");
            // Main Menu ends on the Title scene's build index.
            Until(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == SceneList.Title);
        }

        [Fact]
        public void MusicAppPlaysOnlyWithTheWireInAndSkips()
        {
            Start(1);
            WatchAndPoint("Play Button");
            var music = Cooking.Audio.MusicManager.Instance;
            Run("press Pick", "wait 0.5");
            // Without the wire, Play leaves the music stopped.
            Assert.False(music.IsPlaying);
            Run("point Wire Button", "press Pick");
            // Picking the wire button sets its animator's IsIn flag.
            Assert.True(Find("Wire Button").GetComponent<Animator>().GetBool("IsIn"));
            Run("point Play Button", "press Pick", "wait 0.5");
            Assert.True(music.IsPlaying);
            Assert.True(Find("Music UI").activeSelf);
            Assert.Equal("Playing", Text("Music UI/Status"));
            // Next switches the track; the title is read again right after.
            Run("point Next Button", "press Pick");
            Assert.Equal("Slow Stove", Text("Music UI/Title")); // the track's term
            Run("point Play Button", "press Pick");
            // Play pressed while music plays pauses it and sets the status text to Paused.
            Assert.False(music.IsPlaying);
            Assert.Equal("Paused", Text("Music UI/Status"));
        }

        [Fact]
        public void ServingFillsThePlateToHalfThenTheFinishButtonSendsAPhotoAndMovesThePlateToTheTable()
        {
            Start();
            var plate = Find("Serving Plate").GetComponent<FoodPlacer>();
            // The serving view's state field read by name; it stays Idle until food is placed.
            var state = (StateMachine<Cooking.Serving.ServingState>)Find("Serving View").GetComponent<Cooking.Serving.ServingViewManager>().Get("state");
            Until(() => Find("Option 1").activeInHierarchy);
            Assert.Equal(Cooking.Serving.ServingState.Idle, state.CurrentStateID);
            var tofu = Find("Food Prefabs/Tofu").GetComponent<FoodController>();
            // Eleven pieces on a four-wide grid: x is i % 4 * 0.05 - 0.075 and z is i / 4 * 0.05 -
            // 0.05. For example i = 5 gives x = -0.025 and z = 0, and i = 10 gives x = 0.025 and z
            // = 0.05.
            for (int i = 0; i < 11; i++)
            {
                plate.OnPlaceItem(UnityEngine.Object.Instantiate(tofu, plate.foodContainer.position + new Vector3(i % 4 * 0.05f - 0.075f, 0.02f, i / 4 * 0.05f - 0.05f), Quaternion.identity), null);
                Run("wait 0.1");
                // Each of the first ten pieces leaves the state at Started; the eleventh brings it
                // to Half.
                Assert.Equal(i < 10 ? Cooking.Serving.ServingState.Started : Cooking.Serving.ServingState.Half, state.CurrentStateID);
            }
            Assert.True(Find("Chopsticks").activeSelf);
            // Either of two openings of the reply is accepted.
            Until(() => Last("Message Left").StartsWith("You made") || Last("Message Left").EndsWith("Sounds delicious!"));
            Run("mouse 1919 540");
            Until(() => Camera.main.transform.position.x > 1.45f);
            Run("point Finish Serving", "wait 0.1");
            // Pick on Finish Serving raises the phone straight into camera mode.
            Run("press Pick");
            Assert.Equal(PhoneState.Camera, State);
            Run("press 17", "click Send");
            // Right after the send the serving view is still current; the switch to the eating
            // view comes later.
            Assert.Same(Find("Serving View").GetComponent<BaseView>(), ViewsManager.Instance.CurrentView);
            Until(() => ViewsManager.Instance.CurrentView == ViewsManager.Instance.eatingViewManager);
            Run("wait 0.5");
            Assert.Equal(PhoneState.Watching, State);
            // The eating plate ends within 1 mm of the serving plate's position, and the rice bowl
            // is shown.
            Until(() => Find("Rice Bowl").activeSelf && Vector3.Distance(Find("Eating Plate").transform.position, plate.transform.position) < 0.001f);
            Assert.True(Cooking.InteractionManager.Instance.isInEatingMode);
        }

        [Fact]
        public void PhotosPinnedOnTheFridgeAreRebuiltWhenTheKitchenLoads()
        {
            // A 6 by 8 texture with one green pixel at (2, 3) lets the loaded photo be checked
            // pixel by pixel.
            var image = new Texture2D(6, 8);
            image.SetPixel(2, 3, Color.green);
            // The photo is stored in the slot and saved before the kitchen loads, so the fridge
            // must rebuild it from the save.
            GameManager.DataManager.GetCurrentSlot().AddPhoto(image, new Vector3(0.1f, 0.2f, -0.03f), Quaternion.Euler(0, 0, 15));
            GameManager.DataManager.Save();
            Start();
            var photo = Find("Fridge Photos").transform.GetChild(0);
            Assert.Equal(new Vector3(0.1f, 0.2f, -0.03f), photo.localPosition);
            // The green pixel read back from the rebuilt photo's material shows that the image
            // survived the save and load.
            Assert.Equal(Color.green, ((Texture2D)photo.GetChild(0).GetComponent<Renderer>().material.mainTexture).GetPixel(2, 3));
            Run("wait 0.1");
            // One frame after loading, the pinned photo has no Collider.
            Assert.Null(photo.GetComponent<Collider>());
        }

        [Fact]
        public void PhoneHidesWhileTheKnifeIsTakenUpAndInTheFridgeView()
        {
            Start(1);
            Until(() => State == PhoneState.Folding);
            // Taking the board down and then picking the knife leaves the phone folded.
            Run("mouse 960 540", "point Board Placer", "wait 0.1", "press Pick", "wait 2", "mouse 960 540", "point Knife", "wait 0.1", "press Pick", "wait 1");
            Assert.Equal(PhoneState.Folding, State);
            Run("point Knife", "wait 0.1", "press Interact", "wait 1");
            // Interact on the knife hides the phone, and RedoCurrent brings it back folded.
            Assert.Equal(PhoneState.Hiding, State);
            Run("press RedoCurrent", "wait 1");
            Assert.Equal(PhoneState.Folding, State);
            Run("mouse 0 540", "wait 5", "mouse 960 540", "point Recipe Paper", "wait 0.1", "press Pick", "wait 1");
            // After turning to the left edge and picking the recipe paper, the phone is hidden
            // again.
            Assert.Equal(PhoneState.Hiding, State);
        }

        [Fact]
        public void FirstFoodDragInTheCuttingViewOfLevelTwoShowsTheRotateTip()
        {
            // Clears GameManager's private static thinkingController through reflection before the
            // level starts.
            typeof(GameManager).GetField("thinkingController", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            Start(1);
            ViewsManager.Instance.ChangeView(ViewsManager.Instance.refrigeratorViewManager);
            ViewsManager.Instance.ChangeView(ViewsManager.Instance.globalViewManager);
            Run("mouse 960 540", "point Board Placer", "wait 0.1", "press Pick", "wait 2", "mouse 960 540");
            var board = Find("Board Placer").GetComponent<FoodPlacer>();
            var beef = UnityEngine.Object.Instantiate(Find("Food Prefabs/Beef").GetComponent<FoodController>());
            // The beef is put on the board 3 cm above its food container.
            beef.AddToPlacer(board, board.foodContainer.position + new Vector3(0, 0.03f, 0));
            Run("point Knife", "wait 0.1", "press Pick", "wait 1", "point Beef(Clone)", "wait 0.1", "press Pick");
            // Picking the beef with the knife taken up shows the rotate tip in the hover text.
            Until(() => Text("Hover Text") == "Hold the wheel to turn it around.");
        }

        [Fact]
        public void EatenDishIsFollowedByAPhotoPinnedOnTheFridgeAndTheNextDaysCalendar()
        {
            Start();
            var plate = Find("Serving Plate").GetComponent<FoodPlacer>();
            var tofu = Find("Food Prefabs/Tofu").GetComponent<FoodController>();
            tofu.transform.localScale *= 0.6f; // a piece small enough to be eaten in one bite
            Until(() => Find("Option 1").activeInHierarchy);
            Run("click Option 1");
            Until(() => ViewsManager.Instance.CurrentView == ViewsManager.Instance.refrigeratorViewManager);
            // Same four-wide grid as above with 0.06 spacing: x runs -0.09, -0.03, 0.03, 0.09 and
            // z runs -0.06, 0, 0.06.
            for (int i = 0; i < 11; i++)
                UnityEngine.Object.Instantiate(tofu).AddToPlacer(plate, plate.foodContainer.position + new Vector3(i % 4 * 0.06f - 0.09f, 0.02f, i / 4 * 0.06f - 0.06f));
            Until(() => NainaiAI.Instance.isTalkingFinished);
            // The view is switched to serving directly once the dialogue has finished.
            ViewsManager.Instance.ChangeView(Find("Serving View").GetComponent<BaseView>());
            Until(() => Find("Rice Bowl").activeSelf);
            Run("wait 3"); // the plate and the rice slide in
            int Rice() => Find("Rice Bowl").transform.childCount - 1; // and the steam
            // Held to check the dragging and eating flags while the piece goes back.
            var moving = InteractionManager.Instance.FoodMovingManager;
            var back = (FoodController)plate.CurrentFoodGroups[0];
            Run("point " + back.name, "wait 0.1", "press Pick", "wait 1"); // taken up, then put back with the right button
            // The held piece is drawn by the focus camera, so the pointer is placed through it
            // before Unfocus.
            Mouse(back.col.bounds.center, Cameras.CamerasManager.FocusCamera);
            Run("press Unfocus");
            Until(() => moving.IsDragging && !moving.IsEating);
            Run("press 18", "wait 1"); // examine pressed while it goes back
            Assert.Same(plate, back.currentPlacer);
            Assert.False(moving.IsDragging);
            Assert.NotSame(Find("Focusing Point").transform, Find("DraggingGroup").transform.parent); // not held up again
            // Maps the number of food groups left on the plate to the rice count after that bite;
            // a later bite with the same count overwrites the entry.
            var left = new System.Collections.Generic.Dictionary<int, int>();
            var group = Find("DraggingGroup").transform;
            // Up to 300 rounds, while food is left on the plate or a piece is still held.
            for (int i = 0; i < 300 && (plate.HasFood || group.childCount > 0); i++)
            {
                // A food from the plate is taken up to the mouth, then bitten until none of it is left.
                (group.childCount > 0 ? group.GetChild(0).GetComponent<FoodController>() : (FoodController)plate.CurrentFoodGroups[0]).name = "Bite";
                // Renaming the target to "Bite" lets the same point command reach it each round:
                // the held piece if there is one, otherwise the first group on the plate.
                Run("point Bite", "wait 0.1", "press Pick", "wait 1");
                left[plate.CurrentFoodGroups.Count] = Rice();
            }
            Assert.Equal(4, left[9]); // 4 rice for 11 pieces: floor(eaten * 4 / 11) of them go
            // With 5 groups left, 6 of 11 are eaten: floor(6 * 4 / 11) = 2 rice gone, so 2 remain.
            Assert.Equal(2, left[5]);
            Assert.Equal(0, Rice());
            // Two photos of different sizes, 4 by 4 and 8 by 8, so the pinned one can be told
            // apart by width.
            PhoneOS.Instance.photosApp.SavePhoto(new PhotoInfo { texture = new Texture2D(4, 4) });
            PhoneOS.Instance.photosApp.SavePhoto(new PhotoInfo { texture = new Texture2D(8, 8) });
            Until(() => Find("Photos").transform.childCount > 1 && Find("Photos").activeInHierarchy);
            // Clicking the second photo prints it and, 2.5 s later, the fridge view is current.
            Run("click Photo(Clone)#2", "wait 2.5");
            Assert.Same(ViewsManager.Instance.refrigeratorViewManager, ViewsManager.Instance.CurrentView);
            Run("point Printed Photo(Clone)", "wait 0.1", "press Interact");
            var onDoor = Camera.main.WorldToScreenPoint(Find("Photo Drag Plane").transform.position); // in front of the door's edge
            Run(FormattableString.Invariant($"mouse {onDoor.x} {onDoor.y}"), "wait 0.1", "press Interact", "wait 0.1");
            Assert.Equal(8, GameManager.DataManager.GetCurrentSlot().photos.Single().LoadTexture().width); // the second photo
            PhotoPrinter.Instance.PrintPhoto(new Texture2D(4, 4)); // another print goes into the hand, ready to be dragged
            Assert.Equal(PhotoState.Printed, ((StateMachine<PhotoState>)PhotoPrinter.Instance.Get("state")).CurrentStateID);
            // The day's end writes levelsPlayed 1 into save.json on disk.
            Assert.Contains("\"levelsPlayed\":1", File.ReadAllText(Path.Combine(Application.persistentDataPath, "save.json")));
            Until(() => Find("Transition").activeSelf); // the next day's calendar waits for Interact
        }

        [Fact]
        public void LevelOneIsServedThroughToTheNextDay()
        {
            Start();
            var board = Find("Board Placer").GetComponent<FoodPlacer>();
            var plate = Find("Serving Plate").GetComponent<FoodPlacer>();
            var group = Find("DraggingGroup").transform;
            Until(() => Find("Option 1").activeInHierarchy);
            Run("click Option 1");
            Until(() => ViewsManager.Instance.CurrentView == ViewsManager.Instance.refrigeratorViewManager);
            // Opens the fridge door, drags the tofu out, then closes the door.
            Click("Fridge Door");
            Run("wait 0.5");
            Click("Tofu", "Drag");
            Click("Fridge Door");
            Run("wait 2", "mouse 960 540");
            Click("Board Placer"); // the dialogue waits for the board to be taken down
            Until(() => Find("Messages Container").GetComponentsInChildren<TMPro.TMP_Text>().Any(t => t.text == "Cut them on the board, then fry them in the pan."));
            Click("Tofu(Clone)");
            Mouse(board.transform.position + new Vector3(0, 0.13f, 0)); // on the drag plane
            Run("press Pick", "axis 13 1", "wait 1", "axis 13 0", "mouse 960 540"); // the view scrolled to the board
            Click("Knife", "Interact");
            // Moves the knife left by 40 on MoveX before the slicing loop starts.
            Run("wait 1", "axis MoveX -40", "wait 0.05", "axis MoveX 0");
            for (int i = 0; i < 20 && board.CurrentFoodGroups.Count <= 10; i++) // a slice, then the knife a little to the right
                Run("axis Down 0.3", "axis Down 0.6", "axis Down 1", "wait 0.1", "axis Down 0", "wait 0.2", "axis MoveX 5", "wait 0.05", "axis MoveX 0");
            Run("press RedoCurrent", "wait 1");
            Click(((FoodController)board.CurrentFoodGroups[5]).name); // the touching slices are taken up together
            // Turns to the right edge and waits 6 s so that the plate is in view.
            Run("mouse 1919 540", "wait 6");
            Mouse(plate.transform.position + new Vector3(0, 0.13f, 0));
            Run("press Pick");
            // More than ten groups on the plate means the slices were placed, not just one piece.
            Assert.True(plate.CurrentFoodGroups.Count > 10);
            Until(() => NainaiAI.Instance.isTalkingFinished); // the HalfServed dialogue
            Run("point Finish Serving", "wait 0.1", "press Pick", "press 17", "click Send");
            Until(() => InteractionManager.Instance.isInEatingMode);
            Run("wait 3", "mouse 100 100", "press Interact", "wait 1"); // the phone, raised for the photo, put down
            for (int i = 0; i < 50 && (plate.HasFood || group.childCount > 0); i++)
            {
                // A food taken up is drawn, and clicked, through the focus camera.
                var focused = group.childCount > 0;
                // A held piece is clicked through the focus camera at its collider's centre;
                // otherwise the first group on the plate is clicked through Camera.main.
                Mouse((focused ? group.GetChild(0).GetComponent<Collider>() : ((FoodController)plate.CurrentFoodGroups[0]).col).bounds.center,
                    focused ? Cameras.CamerasManager.FocusCamera : null);
                Run("press Pick", "wait 1");
            }
            Until(() => Find("Photos").activeInHierarchy);
            Run("click Photo(Clone)", "wait 2.5");
            Click("Printed Photo(Clone)", "Interact");
            Mouse(Find("Photo Drag Plane").transform.position);
            Run("press Interact");
            // The finished level is stored as levelsPlayed 1, checked through a new DataManager.
            Assert.Equal(1, new DataManager().GetCurrentSlot().levelsPlayed);
            Until(() => Find("Transition").activeSelf);
        }
    }
}
