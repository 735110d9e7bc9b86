using System.IO;
using System.Linq;
using Cooking;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The food jobs: the FoodLab cutter and, in the kitchen, moving, cutting, frying, seasoning and tasting.</summary>
    public class FoodTests
    {
        readonly StringWriter output = new StringWriter();
        readonly Shell shell;

        public FoodTests()
        {
            Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
            GameManager.DataManager.ClearData();
            shell = new Shell(output);
        }

        static FoodController[] Foods() => Object.FindObjectsOfType<FoodController>();

        [Fact]
        public void PlaneCutterCutsTheFoodsItTouchesIntoPiecesWithTheirOwnMeshes()
        {
            shell.Start(SceneList.FoodLab);
            var whole = Foods().ToDictionary(f => f.name, f => f.foodState.noRipeSize);
            shell.Execute("wait 0.1");
            var pieces = Foods();
            Assert.Equal(new[] { "Beef-L", "Beef-U", "Red Pepper-L", "Red Pepper-U" }, pieces.Select(f => f.name).OrderBy(n => n));
            Assert.Equal(4, pieces.Select(f => f.GetComponent<MeshFilter>().sharedMesh).Distinct().Count());
            Assert.Equal(whole["Beef"], pieces.Where(f => f.name.StartsWith("Beef")).Sum(f => f.foodState.noRipeSize), 4);
            Assert.All(pieces, f => Assert.True(f.foodState.hasCut && !f.rig.useGravity));
            Assert.Equal(0.08f, Shell.Find("Beef-U").transform.position.x - Shell.Find("Beef-L").transform.position.x, 2);
        }
    }
}
