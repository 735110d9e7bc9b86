// The kitchen's food part: the level foods, the placers, the cutting board and knife, the stove, the frying pan with its
// liquid, the seasoning bottles, the taste effect and the smell particles.
using Cooking;
using FMODUnity;
using I2.Loc;
using UnityEngine;
using static Host.SceneBuilder;

namespace Host
{
    public partial class KitchenScene
    {
        /// <summary>A FoodConfig asset named after the food (its sounds under event:/Foods/name/), with plain values.</summary>
        public static FoodConfig Config(string name, Color raw, Color ripe, float spicyPerSize = 0)
        {
            EventReference Sfx(string e) => new EventReference { Path = $"event:/Foods/{name}/{e}" };
            var gradient = new Gradient();
            gradient.SetKeys(new[] { new GradientColorKey(raw, 0), new GradientColorKey(ripe, 1) }, new[] { new GradientAlphaKey(1, 0) });
            StateConfig State(float friction) => new StateConfig { physicMaterial = new PhysicMaterial(name) { dynamicFriction = friction }, mass = 1, drag = 1, angularDrag = 1 };
            return Asset<FoodConfig>(name, ("sizeFactor", 100f), ("foodColor", raw), ("originColor", (Color32)raw), ("fullRipeColor", (Color32)ripe),
                ("ripeLineGradient", gradient), ("spicyPerSize", spicyPerSize), ("displayName", name), ("localizedName", new LocalizedString { mTerm = "Food/" + name }),
                ("inBowlStateConfig", State(0.6f)), ("cuttingStateConfig", State(0.9f)), ("fryingStateConfig", State(0.2f)),
                ("_cutSfx", Sfx("Cut")), ("_plateSfx", Sfx("Plate")), ("_boardSfx", Sfx("Board")), ("_wokSfx", Sfx("Wok")), ("_pickSfx", Sfx("PickUp")));
        }

        /// <summary>A food as its prefab holds it: a placeholder cube of this size on the Food layer, with its collider, body,
        /// outline, cutting and burning.</summary>
        public static FoodController Food(string name, Transform parent, Vector3 position, Vector3 size, FoodConfig config, string tag)
        {
            var go = GameObject.CreatePrimitive(PrimitiveType.Cube);
            go.name = name;
            go.layer = Layers.Food;
            go.tag = tag;
            go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            go.transform.localScale = size;
            var renderer = go.GetComponent<MeshRenderer>();
            renderer.sharedMaterial = new Material(Shader.Find("Standard"));
            var col = go.GetComponent<BoxCollider>();
            var food = go.AddComponent<FoodController>();
            var outline = go.AddComponent<FoodOutline>();
            outline.linkedFood = food;
            outline.enabled = false;
            food.foodConfig = config;
            food.renderers = new Renderer[] { renderer };
            food.rig = go.AddComponent<Rigidbody>();
            food.col = col;
            food.Set("outline", outline);
            go.AddComponent<Cuttable>().foodController = food;
            var burnable = go.AddComponent<Burnable>();
            burnable.collider = col;
            burnable.model = go.transform;
            burnable.renderers = food.renderers;
            return food;
        }
    }
}
