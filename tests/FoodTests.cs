/*
 * Exercises the cooking interactions end to end through a Shell that runs text commands against a
 * started scene. The tests then check component state and the text written by the shell and the
 * game. Each test gets a fresh temporary persistent data folder and cleared save data. Console
 * output is redirected into the same StringWriter the shell writes to, so FMOD event starts and
 * exception names can be found with Contains. The helpers build on each other: Kitchen starts the
 * scene in a known state, Put spawns fridge foods on placers, Above and Click steer the pointer,
 * and Chop, ToStove and Pour replay input sequences.
 */
using System;
using System.IO;
using System.Linq;
using Cooking;
using Cooking.Seasoning;
using Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>The food jobs: the FoodLab cutter and, in the kitchen, moving, cutting, frying, seasoning and tasting.</summary>
    public class FoodTests : IDisposable
    {
        /// <summary>
        /// Gathers both the shell's text and everything written to Console, since the constructor
        /// redirects Console here; the assertions search this text.
        /// </summary>
        readonly StringWriter output = new StringWriter();
        /// <summary>
        /// The Console writer in place before the test, kept so Dispose can put it back; otherwise
        /// later writes would go on landing in this test's buffer.
        /// </summary>
        readonly TextWriter console = Console.Out;
        readonly Shell shell;

        public FoodTests()
        {
            // A new temporary directory for each test instance keeps one test's save files away
            // from another's, and ClearData then starts from an empty slot.
            Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
            GameManager.DataManager.ClearData();
            // After this, anything the game writes to Console during the test ends up in output
            // next to the shell's own text.
            Console.SetOut(output);
            shell = new Shell(output);
        }

        public void Dispose() => Console.SetOut(console);

        /// <summary>
        /// Executes the commands one after another in the given order, so a test's input sequence
        /// is just a list of command lines.
        /// </summary>
        void Run(params string[] lines) { foreach (var l in lines) shell.Execute(l); }
        static T Find<T>(string name) => Shell.Find(name).GetComponent<T>();
        /// <summary>
        /// Every FoodController in the scene, with no fixed order, which is why the tests sort
        /// names before comparing them.
        /// </summary>
        static FoodController[] Foods() => Object.FindObjectsOfType<FoodController>();

        /// <summary>The second level's kitchen (the cutting board hangs on the wall), the fridge already visited, the phone kept
        /// down out of the pointer's way.</summary>
        void Kitchen()
        {
            // Must be set before shell.Start, because the level comes from the save slot when the
            // scene boots (LevelTests checks the same bootstrap).
            GameManager.DataManager.GetCurrentSlot().levelsPlayed = 1;
            shell.Start(SceneList.Kitchen);
            Cooking.Phone.PhoneController.Instance.HidePhone(this);
            var views = ViewsManager.Instance;
            // The detour through the fridge view comes before the return to the global view, so
            // the helper ends in the global view with the fridge visited.
            views.ChangeView(views.refrigeratorViewManager);
            views.ChangeView(views.globalViewManager);
            // Puts the pointer at 960 540, the spot that ToStove, Pour and the collector test also
            // return it to.
            Run("mouse 960 540");
        }

        /// <summary>A food from the fridge on a placer, as the fridge puts it on its plate.</summary>
        static FoodController Put(string food, string placer, float x = 0)
        {
            var p = Find<FoodPlacer>(placer);
            // Instantiates a copy of the prefab under Food Prefabs, so the copy gets Unity's
            // "(Clone)" suffix, which Click targets and the piece-name assertions expect.
            var f = Object.Instantiate(Find<FoodController>("Food Prefabs/" + food));
            // The food goes at the placer's container position, raised by half its local y scale;
            // x shifts it sideways, and the smell test uses 0.08.
            f.AddToPlacer(p, p.foodContainer.position + new Vector3(x, f.transform.localScale.y / 2, 0));
            return f;
        }

        /// <summary>The pointer where the cursor ray meets the drag plane above this point.</summary>
        void Above(Vector3 world)
        {
            // Only the height is replaced, so the target keeps its x and z but is projected from
            // the drag plane's height rather than from the object's own.
            world.y = Shell.Find("Drag Plane").transform.position.y;
            var screen = Camera.main.WorldToScreenPoint(world);
            // After the mouse moves to the projected screen point, the 0.2 wait comes before
            // whatever command follows.
            Run($"mouse {screen.x} {screen.y}", "wait 0.2");
        }

        /// <summary>The knife lowered over a few frames to the board and lifted again.</summary>
        void Chop() => Run("axis Down 0.3", "axis Down 0.6", "axis Down 1", "wait 0.1", "axis Down 0", "wait 0.2");

        /// <summary>
        /// Holds input axis 13 at 1 for a 2.4 wait, then releases it and recentres the pointer; the
        /// stove tests call this before touching the knob or the bottles.
        /// </summary>
        void ToStove() => Run("axis 13 1", "wait 2.4", "axis 13 0", "mouse 960 540");
        /// <summary>
        /// Points at the named object and waits 0.1 before pressing. Pick is the default action;
        /// the knob, knife and bottles use Drag, Interact or Press.
        /// </summary>
        void Click(string name, string action = "Pick") => Run($"point {name}", "wait 0.1", $"press {action}");

        [Fact]
        public void PlaneCutterCutsTheFoodsItTouchesIntoPiecesWithTheirOwnMeshes()
        {
            shell.Start(SceneList.FoodLab);
            // The sizes are recorded straight after start, before the 0.1 wait in which the whole
            // Beef and Red Pepper become L and U halves.
            var whole = Foods().ToDictionary(f => f.name, f => f.foodState.noRipeSize);
            Run("wait 0.1");
            var pieces = Foods();
            Assert.Equal(new[] { "Beef-L", "Beef-U", "Red Pepper-L", "Red Pepper-U" }, pieces.Select(f => f.name).OrderBy(n => n));
            // Four distinct shared meshes means each of the four pieces got a mesh of its own.
            Assert.Equal(4, pieces.Select(f => f.GetComponent<MeshFilter>().sharedMesh).Distinct().Count());
            // The two beef halves' noRipeSize must add up to the whole beef's value, to 4
            // decimals, so the cut divides size without losing or adding any.
            Assert.Equal(whole["Beef"], pieces.Where(f => f.name.StartsWith("Beef")).Sum(f => f.foodState.noRipeSize), 4);
            Assert.All(pieces, f => Assert.True(f.foodState.hasCut && !f.rig.useGravity));
            // The upper beef half ends 0.08 to the right of the lower one in x, checked to 2
            // decimals.
            Assert.Equal(0.08f, Shell.Find("Beef-U").transform.position.x - Shell.Find("Beef-L").transform.position.x, 2);
        }

        [Fact]
        public void FoodIsDraggedFromABowlAndDroppedOnAnother()
        {
            Kitchen();
            var beef = Put("Beef", "Bowl 1");
            // The click picks the beef up from Bowl 1; moving above Bowl 2 and pressing Pick again
            // drops it there.
            Click("Beef(Clone)");
            var bowl = Find<FoodPlacer>("Bowl 2");
            Above(bowl.transform.position);
            Run("press Pick");
            Assert.Same(bowl, beef.currentPlacer);
            Assert.Equal(new IDraggable[] { beef }, bowl.CurrentFoodGroups);
            Assert.Empty(Find<FoodPlacer>("Bowl 1").CurrentFoodGroups);
            Assert.Same(bowl.foodContainer, beef.transform.parent);
            // The dropped beef rests on the bowl: its collider's bottom equals the bowl collider's
            // top, to 3 decimals.
            Assert.Equal(bowl.GetComponent<Collider>().bounds.max.y, beef.col.bounds.min.y, 3);
            Assert.Contains("FMOD start event:/Foods/Beef/PickUp", output.ToString());
            Assert.Contains("FMOD start event:/Foods/Beef/Plate", output.ToString());
        }

        [Fact]
        public void CuttingBoardIsTakenDownAndTheKnifeTakesTheFakeOnesPlace()
        {
            Kitchen();
            // Before the board is taken down its placer refuses food. One click lowers the board
            // to its local origin and swaps the fake knife for the real one.
            Assert.False(Find<FoodPlacer>("Board Placer").CanPlaceFood());
            Click("Board Placer");
            Run("wait 0.1");
            Assert.Equal(Vector3.zero, Shell.Find("Cutting Board").transform.localPosition);
            Assert.True(Find<FoodPlacer>("Board Placer").CanPlaceFood());
            Assert.False(Shell.Find("Fake Knife").activeSelf);
            Assert.True(Shell.Find("Knife").activeSelf);
            Assert.True(NainaiAI.Instance.hasTakenDownCuttingBoard);
            Assert.Contains("FMOD start event:/Knife/Deactive", output.ToString());
        }

        [Fact]
        public void KnifeLoweredThroughAFoodCutsItIntoPiecesWithTheirOwnMeshes()
        {
            Kitchen();
            Click("Board Placer");
            Put("Beef", "Board Placer");
            Run("wait 0.1");
            Click("Knife");
            // The 0.5 wait comes between clicking the knife and checking that the cutting view is
            // current.
            Run("wait 0.5");
            Assert.Same(ViewsManager.Instance.cuttingViewManager, ViewsManager.Instance.CurrentView);
            // Interact on the knife comes before the 1 wait and Chop, which lowers the knife
            // through the beef and yields one L and one U piece on the board placer.
            Click("Knife", "Interact");
            Run("wait 1");
            Chop();
            var pieces = Foods();
            Assert.Equal(new[] { "Beef(Clone)-L", "Beef(Clone)-U" }, pieces.Select(f => f.name).OrderBy(n => n));
            Assert.NotSame(pieces[0].GetComponent<MeshFilter>().sharedMesh, pieces[1].GetComponent<MeshFilter>().sharedMesh);
            Assert.All(pieces, f => Assert.Same(Find<FoodPlacer>("Board Placer"), f.currentPlacer));
            // Both pieces must have blood below 1 after the cut.
            Assert.All(pieces, f => Assert.True(f.foodState.blood < 1));
            Assert.True(Find<ParticleSystem>("Cut Particles").particleCount > 0);
            Assert.Contains("FMOD start event:/Foods/Beef/Cut", output.ToString());
            Run("wait 1");
            Assert.All(pieces, f => Assert.Equal(10, f.rig.maxDepenetrationVelocity)); // eased apart for a second, then restored

            // Moving the knife 40 along MoveX and chopping again cuts one of the halves, giving
            // three foods, and output must not contain "Repeat cutting".
            Run("axis MoveX 40", "axis MoveX 0");
            Chop();
            Assert.Equal(3, Foods().Length);
            Assert.DoesNotContain("Repeat cutting", output.ToString());
            ViewsManager.Instance.ChangeView(ViewsManager.Instance.globalViewManager); // left with the knife still up
            Run("wait 0.1");
            // Leaving the view while the knife is still up still brings the cutting view manager
            // back to Inactive.
            Assert.Equal(CuttingViewState.Inactive, ViewsManager.Instance.cuttingViewManager.CurrentState);
        }

        [Fact]
        public void ExamineHoldThatLeavesWhileTheButtonIsDownFiresNothing()
        {
            Kitchen();
            Put("Beef", "Bowl 1");
            Click("Beef(Clone)"); // dragging offers the examine hold
            // Get fetches the manager's foodExamineInteractable member by name so the test can
            // force the cursor off it.
            var examine = (InteractableData)Find<FoodMovingManager>("Food Moving Manager").Get("foodExamineInteractable");
            Run("hold Pick", "wait 0.1");
            // The cursor leaves the interactable while Pick is still held. After a further 2 wait
            // and the release, output must not contain KeyNotFoundException.
            CursorUIController.Instance.ExitInteractable(examine);
            Run("wait 2", "release Pick");
            Assert.DoesNotContain("KeyNotFoundException", output.ToString());
        }

        [Fact]
        public void KnobTurnsTheFireOnAndOffAndThePanTakesItsTemperature()
        {
            FMODUnity.RuntimeManager.SetEventLength("{b743f600-5259-4198-9851-a2860ed24c38}", 100); // the fire sound lasts while it burns
            Kitchen();
            ToStove();
            Click("Stove Knob", "Drag");
            Run("wait 6");
            var fire = Find<FireController>("Fire");
            // After the 6 wait the fire is at 240 and the pan's temperature lies between 200 and
            // 240.
            Assert.Equal(240, fire.temperature);
            Assert.True(fire.fire.activeSelf);
            Assert.InRange(Find<FryPanController>("Fry Pan").temperature, 200, 240);
            Assert.Contains("FMOD start {b743f600-5259-4198-9851-a2860ed24c38}", output.ToString());
            var sound = (FMOD.Studio.EventInstance)fire.Get("fireAudio");
            fire.SetFire(true); // turned on again while on
            // The instance fetched before the second SetFire(true) is stopped afterwards, so
            // turning the fire on twice leaves no earlier fire sound playing.
            sound.getPlaybackState(out var state);
            Assert.Equal(FMOD.Studio.PLAYBACK_STATE.STOPPED, state);
            fire.ToggleFire(); fire.ToggleFire(); // off and on again at once
            Run("wait 0.2");
            Assert.True(fire.fire.activeSelf);
            var liquid = Find<Liquid>("Liquid"); // its foam follows the heat though nothing is poured
            var block = new MaterialPropertyBlock();
            ((Renderer)liquid.Get("renderer")).GetPropertyBlock(block);
            // The renderer's block must carry the same foam speed as the Liquid's own
            // propertyBlock, which shows the block was applied, and that speed must be non-zero.
            Assert.Equal(((MaterialPropertyBlock)liquid.Get("propertyBlock")).GetFloat("_FoamTextureSpeedX"), block.GetFloat("_FoamTextureSpeedX"));
            Assert.NotEqual(0, block.GetFloat("_FoamTextureSpeedX"));
            Click("Stove Knob", "Drag");
            Run("wait 0.2");
            // A second drag on the knob turns the fire off: temperature 0, flames hidden, and a
            // different FMOD event started.
            Assert.Equal(0, fire.temperature);
            Assert.False(fire.fire.activeSelf);
            Assert.Contains("FMOD start {7b6ee0a4-7997-4393-ab48-fb06547aa3af}", output.ToString());
        }

        [Fact]
        public void PanTiltsInItsViewAndSettlesWhenLeft()
        {
            Kitchen();
            var pan = Shell.Find("Fry Pan").transform;
            var rest = pan.position;
            ViewsManager.Instance.ChangeView(Find<BaseView>("Fry Pan View"));
            // A MoveX of 2 held through a 0.3 wait tilts the pan by about 10 degrees, within 1,
            // and moves it off its rest position.
            Run("axis MoveX 2", "wait 0.3", "axis MoveX 0", "wait 0.1");
            Assert.Equal(10, Quaternion.Angle(Quaternion.identity, pan.rotation), 1);
            Assert.NotEqual(rest, pan.position);
            ViewsManager.Instance.ChangeView(ViewsManager.Instance.globalViewManager);
            // After the view is left, a 0.6 wait is enough for the pan to settle back to no
            // rotation and exactly its rest position.
            Run("wait 0.6");
            Assert.Equal(0, Quaternion.Angle(Quaternion.identity, pan.rotation), 1);
            Assert.Equal(rest, pan.position);
        }

        /// <summary>A bottle picked from its place, held tilted over the pan for a while and put back.</summary>
        void Pour(string bottle)
        {
            // Press picks the bottle up. Holding Lean for a 2 wait tilts it over the pan, and a
            // further 1.5 wait passes before the bottle is taken back to its place.
            Click(bottle + " Bottle", "Press");
            Above(Shell.Find("Fry Pan").transform.position);
            Run("hold Lean", "wait 2", "release Lean", "wait 1.5");
            Above(Shell.Find(bottle + " Place").transform.position);
            // The second Press puts the bottle down, and the pointer returns to centre for the
            // next step.
            Run("press Press", "mouse 960 540", "wait 0.1");
        }

        [Fact]
        public void HoveredBottleRevealsItsVerticalLabel()
        {
            Kitchen();
            ToStove();
            var mask = Shell.Find("Oil Label/Mask Parent").transform;
            Run("point Oil Bottle", "wait 0.5");
            Assert.Equal("Oil", Shell.Find("Oil Label/Mask Parent/Text").GetComponent<TMPro.TMP_Text>().text);
            // Hovering for 0.5 opens the label mask past 0.2 in y scale; moving the pointer to 960
            // 1000, off the bottle, closes it to exactly 0.
            Assert.True(mask.localScale.y > 0.2f);
            Run("mouse 960 1000", "wait 0.5");
            Assert.Equal(0, mask.localScale.y);
        }

        [Fact]
        public void BottlesPourIntoThePanAndTheLiquidMixes()
        {
            Kitchen();
            ToStove();
            var liquid = Find<Liquid>("Liquid");
            Pour("Oil");
            // Oil is the only thing poured so far, so oilPercent is exactly 1.
            Assert.Equal(1, liquid.oilPercent);
            Assert.Contains("FMOD start event:/Seasoning/Oil/PourStart", output.ToString());
            var oilPlace = Find<SeasoningBoxPlacer>("Oil Place");
            Assert.Equal(new IDraggable[] { Find<SeasoningBox>("Oil Bottle") }, oilPlace.CurrentFoodGroups);
            // Picking the bottle empties its place, and putting it back refills the place with
            // exactly one item, so the placer tracks the bottle in both directions.
            Click("Oil Bottle", "Press");
            Assert.Empty(oilPlace.CurrentFoodGroups);
            Above(oilPlace.transform.position);
            Run("press Press", "mouse 960 540", "wait 0.1");
            Assert.Single(oilPlace.CurrentFoodGroups);
            Pour("Water");
            Pour("Soy Sauce");
            Pour("Salt");
            // After water, soy sauce and salt are poured too, oil, soy sauce and salt each make up
            // between 0.2 and 0.5 of the mix.
            Assert.InRange(liquid.oilPercent, 0.2f, 0.5f);
            Assert.InRange(liquid.soySaucePercent, 0.2f, 0.5f);
            Assert.InRange(liquid.saltPercent, 0.2f, 0.5f);
        }

        /// <summary>
        /// Reads the private content dictionary by name and returns one seasoning's amount; the
        /// Dictionary indexer throws if that type was never added.
        /// </summary>
        static float Content(Liquid liquid, SeasoningType type) => ((System.Collections.Generic.Dictionary<SeasoningType, float>)liquid.Get("content"))[type];

        [Fact]
        public void HeatedLiquidBoilsAtTheBoilingPointOfItsMixAndLosesWater()
        {
            Kitchen();
            var liquid = Find<Liquid>("Liquid");
            // 300 water and 100 oil start the liquid at 25 percent oil.
            liquid.AddContent(SeasoningType.Water, 300);
            liquid.AddContent(SeasoningType.Oil, 100);
            ToStove();
            Click("Stove Knob", "Drag");
            Run("wait 12");
            // After 12 of heat, water has boiled down to between 100 and 299, so oil's share rises
            // above 0.25.
            Assert.InRange(Content(liquid, SeasoningType.Water), 100, 299);
            Assert.True(liquid.oilPercent > 0.25f);
            // The liquid sits at its mix's boiling point plus 1, weighting 230 by oil and 80 by
            // the rest. For example, oilPercent 0.4 gives 0.4·230 + 0.6·80 + 1 = 141, checked to
            // whole degrees.
            Assert.Equal(liquid.oilPercent * 230 + (1 - liquid.oilPercent) * 80 + 1, liquid.temperature, 0);
            Assert.True(((ParticleSystem)liquid.Get("boilBubblePS")).isPlaying);
        }

        [Fact]
        public void FoodInTheHotPanRipensLosesBloodShrinksTakesSaltAndOilAndBurns()
        {
            Kitchen();
            var liquid = Find<Liquid>("Liquid");
            liquid.AddContent(SeasoningType.Oil, 200);
            liquid.AddContent(SeasoningType.Salt, 20);
            var beef = Put("Beef", "Pan Placer");
            ToStove();
            Click("Stove Knob", "Drag");
            // After 20 of heat with oil and salt, the beef must be nearly ripe, less bloody,
            // shrunk, salted, oiled and burnt, with burn points recorded on its Burnable.
            Run("wait 20");
            var state = beef.foodState;
            Assert.True(state.ripe > 0.9f && state.blood < 0.9f && state.shrink < 1);
            Assert.True(state.salt > 0 && state.oil > 0 && state.burn > 0);
            Assert.NotEmpty((System.Collections.IList)beef.GetComponent<Burnable>().Get("burnPoints"));
            // Water is read even though the test never added any, and it must be above 0.
            Assert.True(Content(liquid, SeasoningType.Water) > 0);
        }

        [Fact]
        public void FoodCollectorTracksTheFoodsThatGoInAndOutOfThePan()
        {
            Kitchen();
            var collector = Find<FoodCollector>("Food Collector");
            var removed = 0;
            // Counts onRemoveFood events so the test can check that removal fired exactly once.
            collector.onRemoveFood += f => removed++;
            var beef = Put("Beef", "Pan Placer");
            ToStove();
            Assert.Equal(new[] { beef }, collector.foods);
            Click("Beef(Clone)");
            var pan = Shell.Find("Fry Pan").transform.position;
            // Dragging the beef to 0.4 beside the pan takes it out of the collector and fires
            // onRemoveFood once. Dropping it back over the pan returns it to the collector and to
            // Pan Placer.
            Above(pan + new Vector3(0.4f, 0, 0));
            Assert.Empty(collector.foods);
            Assert.Equal(1, removed);
            Above(pan);
            Run("press Pick", "wait 0.1");
            Assert.Equal(new[] { beef }, collector.foods);
            Assert.Same(Find<FoodPlacer>("Pan Placer"), beef.currentPlacer);
        }

        [Fact]
        public void FoodIsExaminedRotatedAndTastedABiteAtATime()
        {
            Kitchen();
            Put("Beef", "Bowl 1");
            Click("Beef(Clone)");
            // Key 18 is pressed while the beef is dragged; after the 0.5 wait the DraggingGroup is
            // parented to the Focusing Point.
            Run("press 18", "wait 0.5", "point Beef(Clone)", "wait 0.1");
            var group = Shell.Find("DraggingGroup").transform;
            Assert.Equal(Shell.Find("Focusing Point").transform, group.parent);
            // Holding Pick while moving the mouse and setting axis 5 to 3 turns the group away
            // from identity.
            Run("hold Pick", "mouse 1000 560", "mouse 1020 580", "axis 5 3", "wait 0.3", "axis 5 0", "release Pick");
            Assert.NotEqual(Quaternion.identity, group.rotation);
            // A Pick press on the examined beef takes a bite: only the L piece remains, and the
            // taste swarm is running.
            Run("point Beef(Clone)", "wait 0.1", "press Pick", "wait 1");
            Assert.Equal(new[] { "Beef(Clone)-L" }, Foods().Select(f => f.name));
            Assert.True(Find<Swarm.FloatingSwarm>("Taste Swarm").enabled);
            Assert.Contains("FMOD start {75d6815f-e60d-441a-a2b6-2c054e1ea214}", output.ToString());
            Run("wait 3");
            // After a further 3 wait the taste text reads the beef's description and the swarm is
            // disabled again.
            Assert.Equal("Warm, Not Spicy, Bland, Raw, Beef", Find<TMPro.TMP_Text>("Taste Text").text);
            Assert.False(Find<Swarm.FloatingSwarm>("Taste Swarm").enabled);
        }

        [Fact]
        public void SmellParticlesFollowThePansEvaluationWhileItIsHovered()
        {
            Kitchen();
            Find<Liquid>("Liquid").AddContent(SeasoningType.Oil, 200);
            // The garlic sits 0.08 off the placer's centre.
            Put("Garlic", "Pan Placer", 0.08f);
            ToStove();
            Click("Stove Knob", "Drag");
            // The pointer stays on the pan handle for the 30 wait while the garlic fries.
            Run("point Pan Handle", "wait 30");
            var smell = Find<Cooking.Particles.SmellParticles>("Smell Particles");
            Assert.True(smell.enabled);
            var garlic = (Cooking.Particles.TextParticlesConfig)smell.Get("garlicSmell");
            // Garlic emission equals the placer's evaluated garlicSmell divided by 40, to 5
            // decimals; for example, an evaluation of 20 gives 0.5 per second.
            Assert.Equal(Find<FoodPlacer>("Pan Placer").Evaluate().garlicSmell / 40, garlic.emitPerSec, 5);
            Assert.True(garlic.emitPerSec > 0);
            Assert.True(((Cooking.Particles.TextParticlesConfig)smell.Get("oilSmell")).emitPerSec > 0);
            Assert.Contains(smell.GetComponentsInChildren<TMPro.TMP_Text>(true), t => t.text == "Oil");
            // Moving the pointer off the pan disables the smell particles.
            Run("mouse 960 100", "wait 0.1");
            Assert.False(smell.enabled);
        }
    }
}
