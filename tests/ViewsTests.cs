/*
 * Drives the kitchen scene through a typed command shell and checks views, cursor hints, outlines,
 * interaction blockers and the fridge. Each test starts the scene and feeds it pointer, axis,
 * press and wait commands. It then reads scene objects by name through Shell.Find, and reads
 * private fields through Get. The constructor gives every test its own temporary data directory
 * and cleared save data, so saved tutorial steps and slots never carry over between tests. Start,
 * Click and OpenFridge chain commands in the order the scene needs: start, centre the pointer,
 * scroll to the fridge, read the recipe, then open the door.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cooking;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The kitchen's views, cursor hints, interaction arbitration and the fridge, driven by typed commands.</summary>
    public class ViewsTests
    {
        /// <summary>
        /// Passed to the shell as the writer for its output; the tests never read it back.
        /// </summary>
        readonly StringWriter output = new StringWriter();
        readonly Shell shell;

        public ViewsTests()
        {
            // xUnit builds a new instance for each test, so each test gets a fresh directory. It
            // is set before ClearData so that clearing, and any later save, lands in that
            // directory.
            Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
            GameManager.DataManager.ClearData();
            // The shell is created only after the data is cleared, so it starts from an empty
            // save.
            shell = new Shell(output);
        }

        /// <summary>The kitchen at this level, the pointer in the middle; toFridge scrolls the global view to the fridge.</summary>
        void Start(int levelsPlayed = 0, bool toFridge = false)
        {
            // Written to the current slot before the scene starts. Level 1 is used further down to
            // reach the cutting board.
            GameManager.DataManager.GetCurrentSlot().levelsPlayed = levelsPlayed;
            shell.Start(SceneList.Kitchen);
            Run("mouse 960 540");
            // Holding the pointer at the left edge for 4 seconds scrolls the global view to the
            // fridge. Recentring it stops the scroll so later steps don't drift.
            if (toFridge) Run("mouse 0 540", "wait 4", "mouse 960 540");
        }

        void Run(params string[] lines) { foreach (var l in lines) shell.Execute(l); }
        static GameObject Find(string name) => Shell.Find(name);
        static float CartPosition => Find("Global Dolly Cart").GetComponent<CMDollyCart>().m_Position;
        /// <summary>
        /// Null whenever the left row is hidden, so tests can assert that no hint shows with
        /// Assert.Null.
        /// </summary>
        static string LeftHint => Find("Row Left").activeSelf ? Find("Row Left/Text").GetComponent<TMPro.TMP_Text>().text : null;

        [Fact]
        public void WorldButtonChangesTheViewAndTheCuttingViewGoesBackAtTheScreenEdge()
        {
            Start(toFridge: true);
            Run("point Recipe Paper", "wait 0.1", "press Pick");
            Assert.Same(ViewsManager.Instance.refrigeratorViewManager, ViewsManager.Instance.CurrentView);
            Assert.Equal(Find("Refrigerator VCam").transform.position, Camera.main.transform.position);

            // Restarts the scene within the same test, this time at level 1.
            Start(1);
            Run("point Board Placer", "wait 0.1", "press Pick", "wait 2", "mouse 960 540", "point Knife", "wait 0.1", "press Pick");
            Assert.Same(ViewsManager.Instance.cuttingViewManager, ViewsManager.Instance.CurrentView);
            Assert.True(Find("Row Middle").activeSelf);
            // Half a second at the screen edge is enough to leave the cutting view.
            Run("mouse 0 540", "wait 0.5");
            Assert.Same(ViewsManager.Instance.globalViewManager, ViewsManager.Instance.CurrentView);
            Assert.False(Find("Row Middle").activeSelf); // the board rotate hint goes with the cutting view
        }

        [Fact]
        public void GlobalViewScrollsByTheAxisAndByThePointerAtAScreenSide()
        {
            Start();
            var start = CartPosition;
            // Axis 13 held at 1 for one second moves the cart about 0.5. The range leaves room for
            // frame timing.
            Run("axis 13 1", "wait 1", "axis 13 0");
            Assert.InRange(CartPosition - start, 0.45f, 0.55f);
            // At x 1900 the pointer is on the right side, so another second adds about 0.5, for a
            // total near 1.
            Run("mouse 1900 540", "wait 1");
            Assert.InRange(CartPosition - start, 0.95f, 1.05f);
            // x 700 is not at a side, so the cart holds its position.
            Run("mouse 700 540", "wait 1");
            Assert.InRange(CartPosition - start, 0.95f, 1.05f);
            // Nine seconds at the left edge brings the cart back to exactly 0, which means it
            // stops at the start of the track.
            Run("mouse 0 540", "wait 9");
            Assert.Equal(0, CartPosition);
        }

        [Fact]
        public void CursorHintShowsWhileThePointerIsOnAButton()
        {
            Start(toFridge: true);
            // The outline camera's private set of currently outlined objects; it is read live, so
            // later asserts see its changes.
            var outlined = (HashSet<GameObject>)Cooking.BetterOutline.OutlineCamera.Instance.Get("outlined");
            Assert.Empty(outlined); // the fridge foods' outlines are off until hovered, as in their prefab
            Run("point Recipe Paper");
            Assert.Equal("Read", LeftHint);
            Assert.Equal(new[] { Find("Recipe Paper") }, outlined);
            // Moves the pointer up, off every button.
            Run("mouse 960 100");
            Assert.Null(LeftHint);
            Assert.Empty(outlined);
        }

        [Fact]
        public void TutorialStepIsLearnedOnFirstUseAndSaved()
        {
            Start(toFridge: true);
            Click("Recipe Paper", "Pick");
            Run("point Fridge Door", "wait 0.1");
            Assert.Equal("Open", LeftHint);
            Assert.True(Find("Row Left/Tutor Mark").activeSelf);
            Run("press Pick");
            Assert.False(Find("Row Left/Tutor Mark").activeSelf);
            // A new DataManager checks that the learned step reached the saved slot and was not
            // only held by the running manager.
            Assert.True(new DataManager().GetCurrentSlot().tutorData.Has("Fridge Door Closed"));
        }

        [Fact]
        public void InteractionManagerTurnsTheManagersOnAndOffFromItsBlockers()
        {
            Start(toFridge: true);
            var im = InteractionManager.Instance;
            // Reads the isActivated field of the manager object's first MonoBehaviour.
            bool On(string manager) => (bool)Find(manager).GetComponents<MonoBehaviour>()[0].Get("isActivated");
            Click("Recipe Paper", "Pick");
            Assert.True(im.foodMovingBlocker.IsBlocked);
            // In the fridge view, food moving is blocked but world clicks still work, so the door
            // can be pressed.
            Assert.False(On("Food Moving Manager") || On("Food Placer Moving Manager") || On("Seasoning Box Manager"));
            Assert.True(On("World Click Manager"));
            Click("Fridge Door", "Pick");
            Run("wait 0.5");
            // Taking the tofu and closing the door returns to the global view with every manager
            // back on.
            Click("Tofu", "Drag");
            Click("Fridge Door", "Pick");
            Assert.True(On("Food Moving Manager") && On("Food Placer Moving Manager") && On("Seasoning Box Manager") && On("World Click Manager"));
            Assert.True(im.IsPlayerIdling);

            // Six seconds at the right edge scrolls to the stove; recentring stops the scroll.
            Run("mouse 1919 540", "wait 6", "mouse 960 540");
            Click("Stove", "Pick");
            Assert.True(im.allBlocker.IsBlocked);
            Assert.False(On("Food Moving Manager") || On("World Click Manager") || im.isKnifeClickEnabled || im.IsPlayerIdling);
            // Leaving the pan's view lifts the all-blocker again.
            Run("press Unfocus"); // the right button leaves the pan's view
            Assert.Same(ViewsManager.Instance.globalViewManager, ViewsManager.Instance.CurrentView);
            Assert.False(im.allBlocker.IsBlocked);
        }

        [Fact]
        public void DroppedFoodLeavesNoHintBehind()
        {
            OpenFridge();
            Click("Tofu", "Drag");
            Click("Fridge Door", "Pick");
            Run("wait 1.5", "point Tofu(Clone)", "wait 0.1");
            Assert.Equal("Pick up", LeftHint);
            Run("press Pick", "mouse 800 500", "wait 0.1");
            Assert.Equal("Drag", LeftHint);
            // The point 0.13 above the plate lies on the drag plane, where the dragged food moves.
            var abovePlate = Camera.main.WorldToScreenPoint(Find("Plate").transform.position + new Vector3(0, 0.13f, 0)); // on the drag plane
            // Invariant formatting keeps a decimal point in the coordinates whatever the culture.
            Run(System.FormattableString.Invariant($"mouse {abovePlate.x} {abovePlate.y}"), "wait 0.1");
            Assert.Equal("Put down", LeftHint);
            // Dropping on the plate and then moving the pointer away must clear the hint.
            Run("press Pick", "mouse 960 1000", "wait 0.1");
            Assert.Equal("Plate Foods", Find("Tofu(Clone)").transform.parent.name);
            Assert.Null(LeftHint);
        }

        void OpenFridge()
        {
            Start(toFridge: true);
            Click("Recipe Paper", "Pick");
            Run("point Fridge Door", "wait 0.1", "press Pick", "wait 0.5");
        }

        /// <summary>
        /// The short wait lets hover register before the press. Recentring afterwards makes each
        /// click start away from its target.
        /// </summary>
        void Click(string name, string action) => Run($"point {name}", "wait 0.1", $"press {action}", "mouse 960 540", "wait 0.1");

        [Fact]
        public void FridgeFoodGroupIsPickedAsOneAndPlatesEachOfItsFoods()
        {
            OpenFridge();
            Click("Garlic Cloves", "Drag");
            // The clove group takes a single Small slot as one object.
            Assert.Equal(Find("Slot Small").transform.localPosition, Find("Garlic Cloves").transform.localPosition);
            Click("Fridge Door", "Pick");
            Run("wait 1.5");
            var cloves = Find("Plate Foods").transform.Cast<Transform>().ToArray();
            Assert.Equal(new[] { "Garlic Clove(Clone)", "Garlic Clove(Clone)" }, cloves.Select(t => t.name));
            // On the plate, the group yields two clones spaced 0.04 apart in x, checked to 3
            // decimal places.
            Assert.Equal(0.04f, cloves[1].localPosition.x - cloves[0].localPosition.x, 3);
        }

        [Fact]
        public void FridgeFoodsGoToTheirHandSlotsBackAndToThePlateOnClose()
        {
            OpenFridge();
            var door = Find("Refrigerator").GetComponent<Animator>();
            Assert.True(door.GetBool("DoorOpen"));
            Click("Tofu", "Drag");
            Click("Shiitake", "Drag");
            Click("Garlic", "Drag");
            var tofu = Find("Tofu").transform;
            Assert.Equal(Find("Slot LargeSquare").transform.localPosition, tofu.localPosition);
            Assert.Equal(Find("Slot Small").transform.localPosition, Find("Shiitake").transform.localPosition);
            Assert.Equal(Find("Slot LongThin").transform.localPosition, Find("Garlic").transform.localPosition); // Small taken: its fallback
            Run("point Garlic", "wait 0.1");
            Assert.Equal("Put back", LeftHint);
            Click("Garlic", "Drag");
            // Putting food back reparents it under Fridge Foods, so it is not plated.
            Assert.Equal("Fridge Foods", Find("Garlic").transform.parent.name);

            Click("Fridge Door", "Pick");
            Run("wait 1.5");
            Assert.False(door.GetBool("DoorOpen"));
            var plate = Find("Plate Foods").transform;
            // Only the foods still in hand slots are cloned onto the plate, in hand order.
            Assert.Equal(new[] { "Tofu(Clone)", "Shiitake(Clone)" }, plate.Cast<Transform>().Select(t => t.name));
            // The original is hidden while its clone sits on the plate.
            Assert.False(tofu.gameObject.activeSelf);
            Assert.Same(ViewsManager.Instance.globalViewManager, ViewsManager.Instance.CurrentView);
            Assert.Null(LeftHint);

            Click("Fridge Door", "Pick"); // not offered from the global view
            Assert.False(door.GetBool("DoorOpen"));
            Click("Recipe Paper", "Pick");
            Click("Fridge Door", "Pick");
            Run("wait 0.5");
            // Reopening the fridge empties the plate and puts the originals back in their hand
            // slots.
            Assert.Empty(plate);
            Assert.True(tofu.gameObject.activeInHierarchy);
            Assert.Equal("Hand Slots", tofu.parent.name);

            Click("Fridge Door", "Pick"); // closed and opened again within a second
            Click("Recipe Paper", "Pick");
            Click("Fridge Door", "Pick");
            Run("wait 1.5");
            Assert.True(door.GetBool("DoorOpen"));
            // After a quick close and reopen, both the animator flag and the controller's state
            // machine must end in Open.
            Assert.Equal(RefrigeratorState.Open, ((RedBlueGames.LiteFSM.StateMachine<RefrigeratorState>)Find("Refrigerator").GetComponent<RefrigeratorController>().Get("state")).CurrentStateID);
        }

        [Fact]
        public void AnnotationShowsTheFoodNameAboveItAndHides()
        {
            OpenFridge();
            // The object is named Choy Bok, while the annotation text reads Bok Choy.
            Run("point Choy Bok", "wait 0.5");
            var mask = Find("Annotation Helper/Mask Parent").transform;
            Assert.Equal("Bok Choy", Find("Annotation Helper/Mask Parent/Text").GetComponent<TMPro.TMP_Text>().text);
            Assert.True(mask.localScale.y > 0);
            // The annotation sits above the top of the food's collider bounds.
            Assert.True(mask.parent.position.y > Find("Choy Bok").GetComponent<Collider>().bounds.max.y);
            Run("mouse 960 1000", "wait 0.5");
            // Once the pointer leaves the food, the mask collapses to zero height.
            Assert.Equal(0, mask.localScale.y);
        }
    }
}
