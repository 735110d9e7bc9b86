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
        readonly StringWriter output = new StringWriter();
        readonly TextWriter console = Console.Out;
        readonly Shell shell;

        public FoodTests()
        {
            Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
            GameManager.DataManager.ClearData();
            Console.SetOut(output);
            shell = new Shell(output);
        }

        public void Dispose() => Console.SetOut(console);

        void Run(params string[] lines) { foreach (var l in lines) shell.Execute(l); }
        static T Find<T>(string name) => Shell.Find(name).GetComponent<T>();
        static FoodController[] Foods() => Object.FindObjectsOfType<FoodController>();

        /// <summary>The second level's kitchen (the cutting board hangs on the wall), the fridge already visited.</summary>
        void Kitchen()
        {
            GameManager.DataManager.GetCurrentSlot().levelsPlayed = 1;
            shell.Start(SceneList.Kitchen);
            var views = ViewsManager.Instance;
            views.ChangeView(views.refrigeratorViewManager);
            views.ChangeView(views.globalViewManager);
            Run("mouse 960 540");
        }

        /// <summary>A food from the fridge on a placer, as the fridge puts it on its plate.</summary>
        static FoodController Put(string food, string placer, float x = 0)
        {
            var p = Find<FoodPlacer>(placer);
            var f = Object.Instantiate(Find<FoodController>("Food Prefabs/" + food));
            f.AddToPlacer(p, p.foodContainer.position + new Vector3(x, f.transform.localScale.y / 2, 0));
            return f;
        }

        /// <summary>The pointer where the cursor ray meets the drag plane above this point.</summary>
        void Above(Vector3 world)
        {
            world.y = Shell.Find("Drag Plane").transform.position.y;
            var screen = Camera.main.WorldToScreenPoint(world);
            Run($"mouse {screen.x} {screen.y}", "wait 0.2");
        }

        /// <summary>The knife lowered over a few frames to the board and lifted again.</summary>
        void Chop() => Run("axis Down 0.3", "axis Down 0.6", "axis Down 1", "wait 0.1", "axis Down 0", "wait 0.2");

        void ToStove() => Run("axis 13 1", "wait 1.5", "axis 13 0", "mouse 960 540");
        void Click(string name, string action = "Pick") => Run($"point {name}", "wait 0.1", $"press {action}");

        [Fact]
        public void PlaneCutterCutsTheFoodsItTouchesIntoPiecesWithTheirOwnMeshes()
        {
            shell.Start(SceneList.FoodLab);
            var whole = Foods().ToDictionary(f => f.name, f => f.foodState.noRipeSize);
            Run("wait 0.1");
            var pieces = Foods();
            Assert.Equal(new[] { "Beef-L", "Beef-U", "Red Pepper-L", "Red Pepper-U" }, pieces.Select(f => f.name).OrderBy(n => n));
            Assert.Equal(4, pieces.Select(f => f.GetComponent<MeshFilter>().sharedMesh).Distinct().Count());
            Assert.Equal(whole["Beef"], pieces.Where(f => f.name.StartsWith("Beef")).Sum(f => f.foodState.noRipeSize), 4);
            Assert.All(pieces, f => Assert.True(f.foodState.hasCut && !f.rig.useGravity));
            Assert.Equal(0.08f, Shell.Find("Beef-U").transform.position.x - Shell.Find("Beef-L").transform.position.x, 2);
        }

        [Fact]
        public void CuttingBoardIsTakenDownAndTheKnifeTakesTheFakeOnesPlace()
        {
            Kitchen();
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
            Run("wait 0.5");
            Assert.Same(ViewsManager.Instance.cuttingViewManager, ViewsManager.Instance.CurrentView);
            Click("Knife", "Interact");
            Run("wait 1");
            Chop();
            var pieces = Foods();
            Assert.Equal(new[] { "Beef(Clone)-L", "Beef(Clone)-U" }, pieces.Select(f => f.name).OrderBy(n => n));
            Assert.NotSame(pieces[0].GetComponent<MeshFilter>().sharedMesh, pieces[1].GetComponent<MeshFilter>().sharedMesh);
            Assert.All(pieces, f => Assert.Same(Find<FoodPlacer>("Board Placer"), f.currentPlacer));
            Assert.All(pieces, f => Assert.True(f.foodState.blood < 1));
            Assert.True(Find<ParticleSystem>("Cut Particles").particleCount > 0);
            Assert.Contains("FMOD start event:/Foods/Beef/Cut", output.ToString());

            Run("axis MoveX 40", "axis MoveX 0");
            Chop();
            Assert.Equal(3, Foods().Length);
            Assert.DoesNotContain("Repeat cutting", output.ToString());
        }

        [Fact]
        public void KnobTurnsTheFireOnAndOffAndThePanTakesItsTemperature()
        {
            Kitchen();
            ToStove();
            Click("Stove Knob", "Drag");
            Run("wait 6");
            var fire = Find<FireController>("Fire");
            Assert.Equal(200, fire.temperature);
            Assert.True(fire.fire.activeSelf);
            Assert.InRange(Find<FryPanController>("Fry Pan").temperature, 150, 200);
            Assert.Contains("FMOD start {b743f600-5259-4198-9851-a2860ed24c38}", output.ToString());
            Click("Stove Knob", "Drag");
            Run("wait 0.2");
            Assert.Equal(0, fire.temperature);
            Assert.False(fire.fire.activeSelf);
            Assert.Contains("FMOD start {7b6ee0a4-7997-4393-ab48-fb06547aa3af}", output.ToString());
        }
    }
}
