// The kitchen's food part: the level foods, the placers, the cutting board and knife, the stove, the frying pan with its
// liquid, the seasoning bottles, the taste effect and the smell particles.
using System.Linq;
using Cinemachine;
using Cooking;
using Cooking.BetterOutline;
using Cooking.Classes;
using Cooking.Particles;
using Cooking.Seasoning;
using Cyletix;
using Cyletix.Cameras;
using Cyletix.Prototype;
using FMODUnity;
using I2.Loc;
using Shapes;
using Swarm;
using TMPro;
using UnityEngine;
using static Host.SceneBuilder;

namespace Host
{
    public partial class KitchenScene
    {
        /// <summary>
        /// One Standard material shared by every fridge item model and by the liquid surface.
        /// </summary>
        static Material material;

        partial void BuildFood()
        {
            // This must run before BuildLevelFoods and BuildStove, which assign this material as
            // sharedMaterial.
            material = new Material(Shader.Find("Standard"));
            Obj("Game Late Lifetime", null, typeof(GameLateLifetimeManager));
            Obj("Bowers Manager", null, typeof(BowersManager));
            // The counter is the cutting container's parent; the bowls, stove, pan and seasoning
            // places are built under it.
            var counter = levelObjects.cuttingContainer.transform.parent;
            BuildLevelFoods();
            // The placer picker's ray stops at a food lying on a placer: pointing at that food picks the food, not its bowl.
            foodPlacerMovingManager.Set("placerRayMask", (LayerMask)(1 << Layers.Plate | 1 << Layers.Food));
            // Two bowls at x = -0.65 and -0.45 (a step of 0.2), on the Plate layer, which the
            // picker mask above includes.
            for (int i = 0; i < 2; i++)
                Placer("Bowl " + (i + 1), counter, new Vector3(-0.65f + 0.2f * i, 0.92f, 0.2f), new Vector3(0.16f, 0.05f, 0.16f), FoodViewState.InBowl, Layers.Plate);
            BuildCutting();
            BuildStove(counter);
            BuildSeasoning(counter);
            BuildTaste();
        }

        /// <summary>A placer: its collider (linked back by PlacerOutline) with the foods' container on top, and its outline.</summary>
        static FoodPlacer Placer(string name, Transform parent, Vector3 position, Vector3 size, FoodViewState state, int layer)
        {
            // The collider sits on the placer object itself, so the layer set next decides which
            // rays hit it.
            var placer = Obj(name, parent, position, typeof(BoxCollider), typeof(FoodPlacer), typeof(PlacerOutline)).GetComponent<FoodPlacer>();
            placer.gameObject.layer = layer;
            placer.GetComponent<BoxCollider>().size = size;
            // The foods' container sits at half the box height, the top face of a collider centred
            // on the placer: 0.025 up for a bowl 0.05 high.
            placer.foodContainer = Obj(name + " Foods", placer.transform, new Vector3(0, size.y / 2, 0)).transform;
            // The placer object carries no renderer of its own among the components added here, so
            // Outline gives it a blank MeshRenderer before adding the outline.
            placer.Set("viewState", state).Set("outline", Outline(placer.gameObject));
            // The outline links back to its placer.
            placer.GetComponent<PlacerOutline>().linkedPlacer = placer;
            return placer;
        }

        /// <summary>An outline, off, around the object's renderers (a blank placeholder one where its art is missing).</summary>
        static OutlineComponent Outline(GameObject go)
        {
            // Passing true to GetComponentInChildren also finds renderers on the object itself and
            // on inactive children, so any renderer there prevents the blank one.
            if (!go.GetComponentInChildren<Renderer>(true)) go.AddComponent<MeshRenderer>();
            var outline = go.AddComponent<OutlineComponent>();
            outline.enabled = false;
            return outline;
        }

        static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size, int layer, params System.Type[] components)
        {
            // BoxCollider is put first in the component list, so every Box has a collider for the
            // size set below, whatever other components the caller asks for.
            var go = Obj(name, parent, position, components.Prepend(typeof(BoxCollider)).ToArray());
            go.layer = layer;
            go.GetComponent<BoxCollider>().size = size;
            return go;
        }

        static ParticleSystem Particles(string name, Transform parent, Vector3 position)
        {
            var ps = Obj(name, parent, position, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            // main is a module struct whose setters act on the particle system itself, so changing
            // this copy takes effect without assigning it back.
            var main = ps.main;
            // With playOnAwake off, every system made here stays idle until code plays it.
            main.playOnAwake = false;
            return ps;
        }

        /// <summary>
        /// FMOD event paths take the event:/ prefix, so Sound("Knife/Deactive") gives
        /// event:/Knife/Deactive.
        /// </summary>
        static EventReference Sound(string path) => new EventReference { Path = "event:/" + path };

        /// <summary>Each level's fridge foods (children of its levelFoods prefab): the fridge item, whose targetFood is the food
        /// prefab that lands on the plate.</summary>
        void BuildLevelFoods()
        {
            // Food prefabs go under one container, which Item searches by name before building a
            // new prefab.
            var foodPrefabs = Obj("Food Prefabs", prefabs).transform;
            var beef = Config("Beef", new Color(0.7f, 0.15f, 0.15f), new Color(0.45f, 0.3f, 0.2f));
            var garlic = Config("Garlic", new Color(0.95f, 0.95f, 0.85f), new Color(0.85f, 0.7f, 0.4f));
            var scallion = Config("Scallion", new Color(0.4f, 0.8f, 0.3f), new Color(0.3f, 0.5f, 0.2f));
            // Only the pepper gets a spicyPerSize of 20; the other foods keep the default 0.
            var pepper = Config("Pepper", new Color(0.85f, 0.1f, 0.05f), new Color(0.55f, 0.15f, 0.05f), 20);
            var tofu = Config("Tofu", new Color(0.95f, 0.95f, 0.9f), new Color(0.85f, 0.7f, 0.45f));
            var shiitake = Config("Shiitake", new Color(0.55f, 0.4f, 0.3f), new Color(0.35f, 0.25f, 0.15f));
            var choy = Config("ChoyBok", new Color(0.5f, 0.85f, 0.4f), new Color(0.3f, 0.55f, 0.2f));
            // Row l lists level l's fridge items as (item name, config, size, slot, tag). The item
            // name keys the prefab lookup while the config name keys the asset, sounds and
            // localization term, so the two can differ, as Choy Bok and ChoyBok do.
            var levels = new[]
            {
                new[] { ("Tofu", tofu, new Vector3(0.08f, 0.04f, 0.08f), SlotType.LargeSquare, Tags.Food), ("Shiitake", shiitake, new Vector3(0.04f, 0.02f, 0.04f), SlotType.Small, Tags.Food),
                    ("Choy Bok", choy, new Vector3(0.12f, 0.02f, 0.04f), SlotType.LongFat, Tags.Food), ("Garlic", garlic, new Vector3(0.02f, 0.02f, 0.02f), SlotType.Small, Tags.Garlic) },
                new[] { ("Beef", beef, new Vector3(0.1f, 0.05f, 0.05f), SlotType.LargeSquare, Tags.Beef), ("Garlic", garlic, new Vector3(0.02f, 0.02f, 0.02f), SlotType.Small, Tags.Garlic),
                    ("Scallion", scallion, new Vector3(0.15f, 0.015f, 0.015f), SlotType.LongThin, Tags.LargeScallion), ("Red Pepper", pepper, new Vector3(0.08f, 0.03f, 0.03f), SlotType.LongFat, Tags.RedPepper) },
            };
            for (int l = 0; l < levels.Length; l++)
                for (int i = 0; i < levels[l].Length; i++)
                {
                    var (name, config, size, slot, tag) = levels[l][i];
                    // Items line up along x at -0.25 + 0.16 * i: -0.25, -0.09, 0.07 and 0.23 for a
                    // row of four.
                    Item(name, levelFoods[l], new Vector3(-0.25f + 0.16f * i, 0, 0), size, config, slot, tag);
                }
            // Two garlic cloves picked together: the group holds the collider and moves its items' models as one.
            var group = Box("Garlic Cloves", levelFoods[0], new Vector3(0.39f, 0, 0), new Vector3(0.07f, 0.02f, 0.03f), Layers.FridgeFood, typeof(RefrigeratorFoodGroup));
            var groupModel = Obj("Model", group.transform);
            // Both cloves share one Garlic Clove prefab: the first Item call builds it and the
            // second finds it by name.
            var cloves = new[] { -0.02f, 0.02f }.Select(x => Item("Garlic Clove", groupModel.transform, new Vector3(x, 0, 0), Vector3.one * 0.02f, garlic, SlotType.Small, Tags.Garlic)).ToArray();
            // DestroyImmediate removes the cloves' own colliders now rather than at the end of the
            // frame, so only the group's 0.07-wide box is left to catch picks.
            foreach (var clove in cloves) Object.DestroyImmediate(clove.GetComponent<Collider>());
            group.GetComponent<RefrigeratorFoodGroup>().Set("foods", cloves).Set("model", groupModel.transform).Set("slotType", SlotType.Small).Set("annotationOffset", new Vector3(0, 0.08f, 0));

            // Builds one fridge item. It reuses any existing food prefab of the same name, so the
            // Garlic on level 1 points at the prefab made for level 0 and keeps that first size.
            RefrigeratorFood Item(string name, Transform parent, Vector3 position, Vector3 size, FoodConfig config, SlotType slot, string tag)
            {
                // Transform.Find searches direct children by name, and Food creates each prefab
                // there under exactly that name.
                var prefab = foodPrefabs.Find(name)?.GetComponent<FoodController>() ?? Food(name, foodPrefabs, Vector3.zero, size, config, tag);
                var item = Box(name, parent, position, size, Layers.FridgeFood, typeof(RefrigeratorFood));
                var model = Obj("Model", item.transform, typeof(MeshFilter), typeof(MeshRenderer));
                // The model, not the item, is scaled to the size, which gives the prefab's mesh
                // the food's dimensions; the collider gets the same size separately through Box.
                model.transform.localScale = size;
                model.GetComponent<MeshFilter>().sharedMesh = prefab.GetComponent<MeshFilter>().sharedMesh;
                model.GetComponent<MeshRenderer>().sharedMaterial = material;
                return item.GetComponent<RefrigeratorFood>().Set("targetFood", prefab).Set("model", model.transform).Set("outline", Outline(model))
                    .Set("slotType", slot).Set("rotationRange", new Vector3(10, 0, 10)).Set("annotationOffset", new Vector3(0, 0.08f, 0));
            }
        }

        /// <summary>The cutting board hanging on the wall (its Ready place is its parent's origin) with the fake knife beside it,
        /// and the real knife with its waiting and ready points, vcam and blood particles.</summary>
        void BuildCutting()
        {
            // The board, its placer, the fake knife, the knife and both knife points all hang from
            // this one spot.
            var spot = Obj("Board Spot", levelObjects.cuttingContainer.transform, new Vector3(0, 0.92f, 0.2f)).transform;
            var board = Obj("Cutting Board", spot, new Vector3(0, 0.45f, 0.35f), typeof(CuttingBoardController));
            // A rotation of -90 degrees about x turns the board's up axis toward -z, standing it
            // upright.
            board.transform.localEulerAngles = new Vector3(-90, 0, 0);
            // The board's placer sits at the board's origin, so it tilts with the board and uses
            // the Cutting view state.
            var boardPlacer = Placer("Board Placer", board.transform, Vector3.zero, new Vector3(0.36f, 0.02f, 0.2f), FoodViewState.Cutting, Layers.CuttingBoard);
            var pickUpButton = boardPlacer.gameObject.AddComponent<WorldViewButton>();
            var fakeKnife = Box("Fake Knife", spot, new Vector3(0.28f, 0.45f, 0.34f), new Vector3(0.02f, 0.25f, 0.04f), Layers.Knife);
            var fakeKnifeOutline = Outline(fakeKnife);

            var waiting = Obj("Knife Waiting Point", spot, new Vector3(0.25f, 0.01f, 0));
            var ready = Obj("Knife Ready Point", spot, new Vector3(0, 0.18f, 0));
            // The knife vcam is placed 0.25 above and 0.2 behind the ready point's world position,
            // and pitched 50 degrees down.
            var vcam = Obj("Knife VCam", root, ready.transform.position + new Vector3(0, 0.25f, -0.2f), typeof(CinemachineVirtualCamera));
            vcam.transform.localEulerAngles = new Vector3(50, 0, 0);
            // The vcam starts inactive, so its priority of 15 only matters once something
            // activates it.
            vcam.GetComponent<CinemachineVirtualCamera>().Priority = 15;
            vcam.SetActive(false);
            // The knife shares the spot parent and copies the waiting point's local position, so
            // it starts at that point.
            var knifeObj = Box("Knife", spot, waiting.transform.localPosition, new Vector3(0.004f, 0.05f, 0.24f), Layers.Knife, typeof(Rigidbody), typeof(KnifeController), typeof(WorldViewButton));
            var model = Obj("Knife Model", knifeObj.transform);
            var knife = knifeObj.GetComponent<KnifeController>();
            var cutParticles = Particles("Cut Particles", spot, Vector3.zero);
            // modelRotationCurve rises linearly from 0 to 20 and modelYCurve from 0 to 0.02 as the
            // input goes from 0 to 1; the cutting board collider passed in is the board placer's
            // own collider.
            knife.Set("col", knifeObj.GetComponent<BoxCollider>()).Set("model", model.transform).Set("knifeOutline", Outline(model))
                .Set("knifeWaitingPoint", waiting.transform).Set("knifeReadyPoint", ready.transform).Set("cutParticles", cutParticles)
                .Set("knifeVCam", new VirtualCameraHelper().Set("virtualCamera", vcam.GetComponent<CinemachineVirtualCamera>()))
                .Set("modelRotationCurve", AnimationCurve.Linear(0, 0, 1, 20)).Set("modelYCurve", AnimationCurve.Linear(0, 0, 1, 0.02f))
                .Set("cuttingBoardCollider", boardPlacer.GetComponent<Collider>());

            var knifeViewButton = knifeObj.GetComponent<WorldViewButton>();
            // Both world buttons get the same setup: the cutting view as their target, inactive at
            // the start, and a left-button hint named after the button.
            foreach (var (button, name) in new[] { (knifeViewButton, "Knife View"), (pickUpButton, "Cutting Board View") })
            {
                button.targetView = cuttingView;
                button.isActivated = false;
                button.interactable = Hint(name, OperationButton.Left, "Interact/Cut");
                // Get reads back outlines already set, so this loop must come after the Placer
                // call and the knife's Set chain: the pick-up button reuses the board placer's
                // outline and the knife button the knife model's.
                button.Set("outline", button == pickUpButton ? boardPlacer.Get("outline") : knife.Get("knifeOutline"));
            }
            // Concat appends the two buttons to those already registered rather than replacing the
            // array.
            worldClickManager.worldButtons = worldClickManager.worldButtons.Concat(new[] { knifeViewButton, pickUpButton }).ToArray();

            var takeDown = Hint("Cutting Board Take Down", OperationButton.Left, "Interact/Take down");
            takeDown._interactSound = Sound("Knife/Deactive");
            // The board controller is handed the same placer collider as the knife, together with
            // the fake knife, its collider and outline, and a LiftShakingHelper of its own.
            board.GetComponent<CuttingBoardController>().Set("foodPlacer", boardPlacer).Set("knifeController", knife).Set("knifeViewButton", knifeViewButton)
                .Set("cuttingBoardCollider", boardPlacer.GetComponent<Collider>()).Set("fakeKnife", fakeKnife).Set("fakeKnifeCollider", fakeKnife.GetComponent<Collider>())
                .Set("fakeKnifeOutline", fakeKnifeOutline).Set("takeDownInteractable", takeDown).Set("pickUpButton", pickUpButton).Set("shakingHelper", new LiftShakingHelper());
            cuttingView.Set("knifeController", knife).Set("cuttingBoardController", board.GetComponent<CuttingBoardController>())
                .Set("cuttingBoardRotateInteractable", Hint("Cutting Board Rotate", OperationButton.Middle, "Interact/Rotate board"));
        }

        /// <summary>The stove knob and its fire, and the frying pan hanging from its rotate center, with its food placer, liquid,
        /// oil bubbles, food collector and smell particles.</summary>
        void BuildStove(Transform counter)
        {
            // The knob sits on the Default layer; its outline goes on its model child, which
            // Outline gives a blank renderer.
            var knob = Box("Stove Knob", counter, new Vector3(1.2f, 0.86f, -0.05f), new Vector3(0.05f, 0.05f, 0.03f), Layers.Default, typeof(BoltController)).GetComponent<BoltController>();
            knob.model = Obj("Knob Model", knob.transform).transform;
            knob.isOn = new CachedValue<bool>();
            knob.Set("outline", Outline(knob.model.gameObject));
            var fire = Obj("Fire", counter, new Vector3(1.2f, 0.9f, 0.15f), typeof(FireController)).GetComponent<FireController>();
            fire.fire = Obj("Flame", fire.transform);
            // The flame starts inactive; the fire is linked to the knob as its bolt and gets an
            // onTemperature of 240.
            fire.fire.SetActive(false);
            fire.bolt = knob;
            fire.onTemperature = 240;

            // The pan spot shares the knob's and fire's x of 1.2 and sits 0.05 above the fire's
            // 0.9, so the pan rests over the flame.
            var spot = Obj("Pan Spot", counter, new Vector3(1.2f, 0.95f, 0.15f)).transform;
            // The rotate center is parented to the counter rather than the pan, so moving the pan
            // does not carry it along.
            var rotateCenter = Obj("Pan Rotate Center", counter, spot.position + new Vector3(0, 0.3f, 0));
            var panObj = Box("Fry Pan", spot, Vector3.zero, new Vector3(0.3f, 0.02f, 0.3f), Layers.FryPan, typeof(Rigidbody), typeof(FryPanController));
            // Being kinematic, the pan is not moved by gravity or collisions, only through its
            // transform.
            panObj.GetComponent<Rigidbody>().isKinematic = true;
            var pan = panObj.GetComponent<FryPanController>();
            Box("Pan Handle", pan.transform, new Vector3(0, 0.02f, -0.22f), new Vector3(0.03f, 0.02f, 0.15f), Layers.FryPan);
            // The pan placer is on the PanColliderForFood layer with the Cooking view state, and
            // its tag marks it as the fry pan.
            var panPlacer = Placer("Pan Placer", pan.transform, new Vector3(0, 0.01f, 0), new Vector3(0.26f, 0.01f, 0.26f), FoodViewState.Cooking, Layers.PanColliderForFood);
            panPlacer.tag = Tags.FryPan;
            // With worldPositionStays true, the container keeps its world placement but becomes a
            // child of the pan instead of the placer; it is then handed to the pan as foodGroup.
            panPlacer.foodContainer.SetParent(pan.transform, true);
            // The virtual lid is a thin box 0.12 above the pan on Ignore Raycast, and it starts
            // inactive.
            var lid = Box("Virtual Lid", pan.transform, new Vector3(0, 0.12f, 0), new Vector3(0.3f, 0.01f, 0.3f), Layers.IgnoreRaycast);
            lid.SetActive(false);

            var liquidObj = Obj("Liquid", pan.transform, new Vector3(0, 0.01f, 0), typeof(SphereCollider), typeof(Rigidbody), typeof(ConfigurableJoint), typeof(Liquid), typeof(LiquidParticleCollider));
            liquidObj.layer = Layers.Water;
            liquidObj.GetComponent<SphereCollider>().radius = 0.1f;
            var liquid = liquidObj.GetComponent<Liquid>();
            var surface = Obj("Liquid Surface", liquidObj.transform, typeof(MeshFilter), typeof(MeshRenderer));
            surface.GetComponent<MeshRenderer>().sharedMaterial = material;
            var psContainer = Obj("Liquid Particles", liquidObj.transform);
            var bubbles = Obj("Oil Bubbles", psContainer.transform, typeof(OilBubbles)).GetComponent<OilBubbles>();
            bubbles.Set("ps", Particles("Oil Bubble Particles", bubbles.transform, Vector3.zero));
            // radiusByY grows linearly from 0.5 at y 0 to 1 at y 0.06, giving 0.75 at 0.03. Boil
            // bubbles run from a size of 0.005 with 5 emitted at 80 up to 0.02 and 40 at 230. The
            // oil bubble count climbs from 0 at 90 to 30 at 220, giving 15 at 155. tempToFoam
            // falls from 1 at 20 to 0.3 at 200, and yToFoamIntensity rises from 0 to 1 over y 0 to
            // 0.06.
            liquid.Set("renderer", surface.GetComponent<Renderer>()).Set("col", liquidObj.GetComponent<SphereCollider>()).Set("fryPanController", pan)
                .Set("radiusByY", AnimationCurve.Linear(0, 0.5f, 0.06f, 1)).Set("collectorCheckInterval", new IntervalChecker(0.2f)).Set("particlesContainer", psContainer)
                .Set("boilBubblePS", Particles("Boil Bubbles", psContainer.transform, Vector3.zero)).Set("boilDropPS", Particles("Boil Drops", psContainer.transform, Vector3.zero))
                .Set("steamPS", Particles("Steam", psContainer.transform, new Vector3(0, 0.05f, 0)))
                .Set("boilBubbleSizeByTemperature", new Curve { start = new Vector2(80, 0.005f), end = new Vector2(230, 0.02f) })
                .Set("boilBubbleEmitByTemperature", new Curve { start = new Vector2(80, 5), end = new Vector2(230, 40) })
                .Set("oilBubbles", bubbles).Set("oilBubblesCountByTemperature", AnimationCurve.Linear(90, 0, 220, 30))
                .Set("tempToFoam", AnimationCurve.Linear(20, 1, 200, 0.3f)).Set("yToFoamIntensity", AnimationCurve.Linear(0, 0, 0.06f, 1));
            // The liquid gets a heatTime of 5, while the pan below gets 3.
            liquid.heatTime = 5;

            // A trigger box 0.08 high above the pan floor: it reports overlaps without blocking,
            // and being on Ignore Raycast keeps it out of default raycasts.
            Box("Food Collector", pan.transform, new Vector3(0, 0.05f, 0), new Vector3(0.26f, 0.08f, 0.26f), Layers.IgnoreRaycast, typeof(FoodCollector))
                .GetComponent<Collider>().isTrigger = true;

            var smell = Obj("Smell Particles", pan.transform, new Vector3(0, 0.15f, 0), typeof(SmellParticles)).GetComponent<SmellParticles>();
            // The smell text prefab lives under prefabs and is handed over as TMP_Text.
            var smellText = Obj("Smell Text", prefabs, typeof(TextMeshPro)).GetComponent<TMP_Text>();
            // Each smell is a TextParticlesConfig asset named after the food plus " Smell", with
            // the localization term Smell/name (Smell/Garlic, for example), a font size of 0.3 and
            // a radius of 0.1.
            TextParticlesConfig Smell(string name, Color color) => Asset<TextParticlesConfig>(name + " Smell", ("text", new LocalizedString { mTerm = "Smell/" + name }), ("color", color), ("fontSize", 0.3f), ("radius", 0.1f));
            smell.Set("textPrefab", smellText).Set("foodPlacer", panPlacer).Set("smellCheckInterval", new IntervalChecker(1)).Set("oil", liquid)
                .Set("garlicSmell", Smell("Garlic", Color.white)).Set("scallionSmell", Smell("Scallion", Color.green)).Set("spicySmell", Smell("Spicy", Color.red)).Set("oilSmell", Smell("Oil", Color.yellow));

            // The pan is wired to the fire and liquid built above, so this has to come after them.
            pan.heatTime = 3;
            pan.fire = fire;
            pan.liquid = liquid;
            // The pan moves along z within -0.05 to 0.05; it gets the fry pan view's vcam
            // transform and an aim point 0.1 above its own origin.
            pan.Set("foodGroup", panPlacer.foodContainer).Set("virtualLid", lid).Set("rotateCenter", rotateCenter.transform).Set("zMovingCurve", AnimationCurve.Linear(0, 0, 1, 1)).Set("zMovingRange", new Range(-0.05f, 0.05f))
                .Set("vCamTrans", fryPanView.vCam.transform).Set("vCamAim", Obj("VCam Aim", pan.transform, new Vector3(0, 0.1f, 0)).transform).Set("smellParticles", smell);
            fryPanView.fryPanController = pan;
            // The firing view is created here at (1.2, 1.2, -0.1), pitched 45 degrees, and gets
            // the same pan.
            View<FiringViewManager>("Firing View", rig, new Vector3(1.2f, 1.2f, -0.1f), new Vector3(45, 0, 0)).fryPanController = pan;
        }

        /// <summary>The seasoning bottles on their shelf places (the starch bottle is the level's "Starch" object) and the
        /// manager that drags and tilts them.</summary>
        void BuildSeasoning(Transform counter)
        {
            var dragPlane = Named<Collider>("Drag Plane");
            // Dragging casts at the plane's own collider; on Ignore Raycast it does not cover the counter from the cursor's
            // hover checks (the knife, the pan's smell), which look through every layer but that one.
            dragPlane.gameObject.layer = Layers.IgnoreRaycast;
            // The place hinter starts inactive under root.
            var hinter = Obj("Seasoning Place Hinter", root);
            hinter.SetActive(false);
            // Dragging casts only at the drag plane's collider; picking uses the left button and
            // pouring the right.
            var seasoning = Obj("Seasoning Box Manager", null, typeof(SeasoningBoxManager)).GetComponent<SeasoningBoxManager>()
                .Set("draggingHelper", new DraggingHelper { colliders = new[] { dragPlane } }).Set("placeHinter", hinter.transform)
                .Set("seasoningPickInteractable", Hint("Seasoning Pick", OperationButton.Left, "Interact/Pick"))
                .Set("seasoningPourInteractable", Hint("Seasoning Pour", OperationButton.Right, "Interact/Pour"));
            // The interaction manager and the global view are both given this one manager
            // instance.
            interactionManager.Set("seasoningBoxManager", seasoning);
            globalView.Set("seasoningBoxManager", seasoning);

            // Each entry is (name, seasoning type, sound folder); soy sauce, water and starch all
            // use the Sauce sounds.
            var bottles = new[] { ("Oil", SeasoningType.Oil, "Oil"), ("Soy Sauce", SeasoningType.SoySauce, "Sauce"), ("Water", SeasoningType.Water, "Sauce"), ("Salt", SeasoningType.Salt, "Salt"), ("Starch", SeasoningType.Starch, "Sauce") };
            for (int i = 0; i < bottles.Length; i++)
            {
                var (name, type, sound) = bottles[i];
                var starch = type == SeasoningType.Starch;
                // The other places step along x: 0.75, 0.83, 0.91 and 0.99; starch uses the level
                // object's world position instead.
                var place = starch ? levelObjects.starch.transform.position : new Vector3(0.75f + 0.08f * i, 0.92f, 0.15f);
                var placer = Obj(name + " Place", counter, place, typeof(SeasoningBoxPlacer));
                var ring = Obj("Outline", placer.transform, typeof(Disc));
                // The disc outline starts disabled.
                ring.GetComponent<Disc>().enabled = false;
                placer.GetComponent<SeasoningBoxPlacer>().Set("outline", ring.GetComponent<ShapeRenderer>());
                Box("Place Collider", placer.transform, Vector3.zero, new Vector3(0.07f, 0.01f, 0.07f), Layers.SeasoningBoxPlacer);

                // For starch, the level object itself becomes the bottle, so the components are
                // added to that existing object rather than to a new one.
                var bottle = starch ? levelObjects.starch : Obj(name + " Bottle", counter, place);
                var box = bottle.AddComponent<SeasoningBox>();
                box.seasoningType = type;
                // The bottle collider is centred 0.1 up and is 0.2 high, so it covers 0 to 0.2
                // above the bottle's origin.
                Box("Bottle Collider", bottle.transform, new Vector3(0, 0.1f, 0), new Vector3(0.06f, 0.2f, 0.06f), Layers.SeasoningBox);
                var model = Obj("Bottle Model", bottle.transform);
                box.rotateCenter = Obj("Bottle Rotate Center", bottle.transform, new Vector3(0, 0.15f, 0)).transform;
                // The output point is a child of the model at 0.21, just above the collider's top,
                // so it follows the model as the bottle tilts about its rotate center at 0.15.
                box.outputPoint = Obj("Output Point", model.transform, new Vector3(0, 0.21f, 0)).transform;
                var pour = Particles("Pour", box.outputPoint, Vector3.zero);
                // A rotation of -90 degrees about x turns the system's forward axis to point up
                // the bottle.
                pour.transform.localEulerAngles = new Vector3(-90, 0, 0);
                // Particles leave at speed 0.2, fall with full gravity and live for 1 second; at
                // 300 per second that keeps about 300 of them alive in a steady pour.
                var main = pour.main;
                main.startSpeed = 0.2f;
                main.startLifetime = 1;
                main.gravityModifier = 1;
                var emission = pour.emission;
                emission.rateOverTime = 300;
                var collision = pour.collision;
                // sendCollisionMessages makes hits call OnParticleCollision, and the mask limits
                // those hits to the six listed layers.
                collision.enabled = collision.sendCollisionMessages = true;
                collision.collidesWith = Layers.Masks.Default | Layers.Masks.FryPan | Layers.Masks.PanColliderForFood | Layers.Masks.Table | Layers.Masks.CuttingBoard | Layers.Masks.Plate;
                box.Set("annotation", Label<AnnotationVertical>(name + " Label", bottle.transform, new Vector3(0, 0.3f, 0), name));
                // leanSpeedByAngle is 60 at every angle from 0 to 180; leanAngleByAxis maps an
                // axis value from 0..1 to 0..100, giving 50 at 0.5.
                box.Set("model", model.transform).Set("outline", Outline(model)).Set("liftShakingHelper", new LiftShakingHelper()).Set("ps", pour)
                    .Set("leanSpeedByAngle", AnimationCurve.Constant(0, 180, 60)).Set("leanAngleByAxis", AnimationCurve.Linear(0, 0, 1, 100));
                // The paths come from the sound folder, so water gets
                // event:/Seasoning/Sauce/PickUp.
                box._pickUpSound = Sound($"Seasoning/{sound}/PickUp");
                box._putBackSound = Sound($"Seasoning/{sound}/PutBack");
                box._pourStartSound = Sound($"Seasoning/{sound}/PourStart");
                box._pourEndSound = Sound($"Seasoning/{sound}/PourEnd");
            }
        }

        /// <summary>The taste effect part of the Effect Controller: the floating swarm of taste lines, the eat particles and the
        /// fade curves; and the taste particle object.</summary>
        void BuildTaste()
        {
            var effects = Named<Cameras.EffectController>("Effect Controller");
            // The swarm sits 0.3 in front of the main camera and starts disabled.
            var swarm = Obj("Taste Swarm", mainCamera.transform, new Vector3(0, 0, 0.3f), typeof(FloatingSwarm)).GetComponent<FloatingSwarm>();
            swarm.enabled = false;
            var eat = Particles("Eat Particle", prefabs, Vector3.zero);
            // One bell curve, 0 at both ends and 1 at 0.5, is shared as both the alpha curve and
            // the camera fade curve.
            var bell = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
            // Every taste line has a radius of 0.003 and a speed of 1.5; debug holds its name.
            TasteLineConfig Line(string name, Color color) => new TasteLineConfig { debug = name, color = color, radius = 0.003f, speed = 1.5f };
            ((TasteEffectController)effects.Get("tasteEffectController")).Set("swarm", swarm).Set("saltLineConfig", Line("Salt", Color.white))
                .Set("oilLineConfig", Line("Oil", Color.yellow)).Set("sauceLineConfig", Line("Soy Sauce", new Color(0.4f, 0.2f, 0.1f)))
                .Set("trimCurve", AnimationCurve.Linear(0, 0, 1, 1)).Set("alphaCurve", bell).Set("cameraFader", fader).Set("cameraFadeCurve", bell)
                .Set("eatParticle", eat).Set("eatParticleContainer", Obj("Eat Particles", mainCamera.transform, new Vector3(0, -0.05f, 0.25f)).transform);
            // The taste particle is set on the Effect Controller itself, not on its taste effect
            // controller.
            effects.Set("tasteParticle", Obj("Taste Particle", mainCamera.transform, typeof(TasteParticle)).GetComponent<TasteParticle>());
        }

        /// <summary>A FoodConfig asset named after the food (its sounds under event:/Foods/name/), with plain values.</summary>
        public static FoodConfig Config(string name, Color raw, Color ripe, float spicyPerSize = 0)
        {
            // Sfx builds event:/Foods/{name}/{e}, so beef's cut sound is event:/Foods/Beef/Cut.
            EventReference Sfx(string e) => new EventReference { Path = $"event:/Foods/{name}/{e}" };
            var gradient = new Gradient();
            // The gradient runs from raw at 0 to ripe at 1, with a single alpha key at full
            // opacity.
            gradient.SetKeys(new[] { new GradientColorKey(raw, 0), new GradientColorKey(ripe, 1) }, new[] { new GradientAlphaKey(1, 0) });
            // Each call makes a new PhysicMaterial named after the food; only the friction differs
            // between states.
            StateConfig State(float friction) => new StateConfig { physicMaterial = new PhysicMaterial(name) { dynamicFriction = friction }, mass = 1, drag = 1, angularDrag = 1 };
            // ripeSpeedAtTemp rises from 0 at 20 to 1 at 200, giving 0.5 at 110. Friction is 0.6
            // in the bowl, 0.9 when cutting and 0.2 when frying, and the raw color is stored both
            // as a Color and as a Color32.
            return Asset<FoodConfig>(name, ("sizeFactor", 100f), ("ripeSpeedAtTemp", AnimationCurve.Linear(20, 0, 200, 1)), ("foodColor", raw), ("originColor", (Color32)raw), ("fullRipeColor", (Color32)ripe),
                ("ripeLineGradient", gradient), ("spicyPerSize", spicyPerSize), ("displayName", name), ("localizedName", new LocalizedString { mTerm = "Food/" + name }),
                ("inBowlStateConfig", State(0.6f)), ("cuttingStateConfig", State(0.9f)), ("fryingStateConfig", State(0.2f)),
                ("_cutSfx", Sfx("Cut")), ("_plateSfx", Sfx("Plate")), ("_boardSfx", Sfx("Board")), ("_wokSfx", Sfx("Wok")), ("_pickSfx", Sfx("PickUp")));
        }

        /// <summary>A food as its prefab holds it: a placeholder cube of this size on the Food layer, with its collider, body,
        /// outline, cutting and burning.</summary>
        public static FoodController Food(string name, Transform parent, Vector3 position, Vector3 size, FoodConfig config, string tag)
        {
            // CreatePrimitive supplies the MeshRenderer and BoxCollider used below.
            var go = GameObject.CreatePrimitive(PrimitiveType.Cube);
            go.name = name;
            go.layer = Layers.Food;
            go.tag = tag;
            // Passing false to SetParent keeps local values, and the local position and scale are
            // then set explicitly.
            go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            go.transform.localScale = size;
            var renderer = go.GetComponent<MeshRenderer>();
            // Unlike the fridge item models, each food gets its own Standard material instance.
            renderer.sharedMaterial = new Material(Shader.Find("Standard"));
            var col = go.GetComponent<BoxCollider>();
            var food = go.AddComponent<FoodController>();
            var outline = go.AddComponent<FoodOutline>();
            outline.linkedFood = food;
            outline.enabled = false;
            food.foodConfig = config;
            // The same renderers array is handed to Burnable below, so both components hold one
            // array instance.
            food.renderers = new Renderer[] { renderer };
            food.rig = go.AddComponent<Rigidbody>();
            food.col = col;
            food.Set("outline", outline);
            // Cuttable is linked back to the food controller.
            go.AddComponent<Cuttable>().foodController = food;
            var burnable = go.AddComponent<Burnable>();
            burnable.collider = col;
            burnable.model = go.transform;
            burnable.renderers = food.renderers;
            return food;
        }
    }
}
