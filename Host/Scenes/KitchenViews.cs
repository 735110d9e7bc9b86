// The kitchen's views, cameras, cursor, HUD, interaction managers and the fridge (part of KitchenScene).
using System.Collections.Generic;
using System.Linq;
using Cameras;
using Cinemachine;
using Cooking;
using Cooking.BetterOutline;
using Cooking.Classes;
using Cooking.Recipe;
using Cooking.Refrigerator;
using Cooking.Serving;
using Cooking.Tutorial;
using Cyletix;
using Cyletix.CyletixVisual;
using Cyletix.Prototype;
using I2.Loc;
using RedBlueGames.Tools.TextTyper;
using Shapes;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using static Host.SceneBuilder;

namespace Host
{
    public partial class KitchenScene
    {
        /// <summary>
        /// Given the global, cutting, refrigerator and eating views as named references in
        /// BuildViews, and set to start on the global view.
        /// </summary>
        public ViewsManager viewsManager;
        /// <summary>
        /// Also receives the three interaction managers in BuildManagers, after they exist.
        /// </summary>
        public GlobalViewManager globalView;
        public BaseView eatingView;
        public CuttingViewManager cuttingView;
        public FryPanViewManager fryPanView;
        public RefrigeratorView refrigeratorView;
        public ServingViewManager servingView;
        /// <summary>
        /// Built in BuildManagers and shared: InteractionManager and globalView hold these same
        /// three manager instances, so reassigning a field here later leaves them holding the old
        /// ones.
        /// </summary>
        public FoodMovingManager foodMovingManager;
        public FoodPlacerMovingManager foodPlacerMovingManager;
        public WorldClickManager worldClickManager;
        public InteractionManager interactionManager;
        /// <summary>
        /// Its own interactable is reused as doorClosedInteractable, and it sits in
        /// worldClickManager's world buttons beside the stove and the recipe paper.
        /// </summary>
        public RefrigeratorController refrigerator;
        /// <summary>
        /// The only placer the fridge hand slots fill: every slot targets it, and it is put on the
        /// Plate layer that foodPlacerMovingManager ray-tests.
        /// </summary>
        public FoodPlacer fridgePlate;
        /// <summary>
        /// Parent of the dolly track, the cart and most views, and handed to CamerasManager as
        /// shakeRoot, so moving it carries the whole set of views.
        /// </summary>
        Transform rig;

        /// <summary>
        /// Needs mainCamera, focusCamera, brain, root and levelObjects already set; the cursor,
        /// managers and fridge come last because BuildManagers writes into globalView and
        /// BuildFridge wires refrigeratorView, fryPanView and worldClickManager.
        /// </summary>
        partial void BuildViews()
        {
            rig = Obj("Camera Rig", root).transform;
            Obj("Cameras Manager", null, typeof(CamerasManager)).GetComponent<CamerasManager>()
                .Set("mainCam", mainCamera).Set("focusCamera", focusCamera).Set("brain", brain).Set("shakeRoot", rig);
            // A child of the main camera, so the outline camera always shares its pose.
            Obj("Outline Camera", mainCamera.transform, typeof(OutlineCamera));

            // Views: each view object holds its virtual camera as a child at its own pose.
            var track = Obj("Global Dolly Track", rig, new Vector3(0, 1.6f, -1.2f), typeof(CinemachineSmoothPath)).GetComponent<CinemachineSmoothPath>();
            // Two waypoints 3 apart in the track's local space, centred on its origin, so the cart
            // can slide 1.5 either way along local x.
            track.m_Waypoints = new[] { new CinemachineSmoothPath.Waypoint { position = new Vector3(-1.5f, 0, 0) }, new CinemachineSmoothPath.Waypoint { position = new Vector3(1.5f, 0, 0) } };
            var cart = Obj("Global Dolly Cart", rig, typeof(CMDollyCart)).GetComponent<CMDollyCart>();
            cart.m_Path = track;
            // When positions are measured as distance from the first waypoint, 1.5 is the track's
            // centre, the same measure nearestGlobalCamTrackPos uses below.
            cart.m_Position = 1.5f;
            // A zero offset keeps the global view exactly on the cart, so its camera follows the
            // dolly.
            globalView = View<GlobalViewManager>("Global View", cart.transform, Vector3.zero, new Vector3(20, -90, 0)); // the cart faces along the track
            globalView.Set("cmDollyCart", cart).Set("enableMouseScroll", true);
            cuttingView = View<CuttingViewManager>("Cutting View", rig, new Vector3(0, 1.35f, 0.1f), new Vector3(60, 0, 0));
            // Passing true keeps the world pose the view was given under the rig, while its
            // lifetime and activity now follow the cutting container.
            cuttingView.transform.SetParent(levelObjects.cuttingContainer.transform, true); // no board, no cutting view
            fryPanView = View<FryPanViewManager>("Fry Pan View", rig, new Vector3(1.2f, 1.35f, 0.1f), new Vector3(60, 0, 0));
            // The pose is local to the rig like the others; a 10-degree pitch is nearly level,
            // where the bench views tilt 45 to 60 degrees down.
            refrigeratorView = View<RefrigeratorView>("Refrigerator View", rig, new Vector3(-2f, 1.5f, -0.6f), new Vector3(10, 0, 0));
            servingView = View<ServingViewManager>("Serving View", rig, new Vector3(2.6f, 1.4f, -0.3f), new Vector3(45, 0, 0));
            // Shares the serving view's x of 2.6, only lower and flatter, and is left out of the
            // track mapping below.
            eatingView = View<BaseView>("Eating View", rig, new Vector3(2.6f, 1.2f, 0f), new Vector3(30, 0, 0));
            // Each bench view records its nearest track position: x plus 1.5 measures from the
            // first waypoint at local x -1.5, so the cutting view at x 0 gives 1.5 (the cart's
            // start) and the fry pan view at 1.2 gives 2.7.
            foreach (var v in new BaseView[] { cuttingView, fryPanView, refrigeratorView, servingView })
                v.nearestGlobalCamTrackPos = v.transform.position.x + 1.5f;
            viewsManager = Obj("Views Manager", null, typeof(ViewsManager)).GetComponent<ViewsManager>().Set("startView", globalView);
            viewsManager.globalViewManager = globalView;
            viewsManager.cuttingViewManager = cuttingView;
            viewsManager.refrigeratorViewManager = refrigeratorView;
            viewsManager.eatingViewManager = eatingView;

            // Order matters: BuildManagers assigns into globalView and creates worldClickManager,
            // which BuildFridge then fills with world buttons.
            BuildCursor();
            BuildManagers();
            BuildFridge();
        }

        /// <summary>An annotation as its prefab holds it: its text (with the background sized to it) under the mask parent that
        /// reveals it.</summary>
        static T Label<T>(string name, Transform parent, Vector3 position, string label = "") where T : Annotation
        {
            // Only the annotation object takes the given position; everything else is built under
            // it, so the 0.05 scale set below shrinks the whole subtree.
            var annotation = Obj(name, parent, position, typeof(T)).GetComponent<T>();
            // The mask parent groups the background, the text and the mask object as siblings
            // under one transform.
            var maskParent = Obj("Mask Parent", annotation.transform);
            var background = Obj("Background", maskParent.transform, typeof(MeshRenderer));
            annotation.transform.localScale = Vector3.one * 0.05f;
            // Font size 1 under the 0.05 scale keeps the glyphs small in world units; the
            // TextTyper rides on the same object as the text.
            var text = Obj("Text", maskParent.transform, typeof(TextMeshPro), typeof(TextMeshProBackground), typeof(TextTyper)).GetComponent<TMP_Text>();
            text.fontSize = 1;
            text.text = label;
            // The background is wired to the text component here and again to the annotation
            // below, so both hold the same renderer object.
            text.GetComponent<TextMeshProBackground>().Set("background", background.transform).Set("textComp", text);
            // The mask is an empty object created inline as the last child of the mask parent; the
            // annotation is returned only after all four references are set.
            return annotation.Set("textComp", text).Set("background", background.GetComponent<Renderer>())
                .Set("maskParent", maskParent.transform).Set("mask", Obj("Mask", maskParent.transform).transform);
        }

        /// <summary>
        /// The view is created at a local pose under the parent; only its rotation is set
        /// afterwards, as local Euler angles.
        /// </summary>
        T View<T>(string name, Transform parent, Vector3 position, Vector3 euler) where T : BaseView
        {
            var view = Obj(name, parent, position, typeof(T)).GetComponent<T>();
            view.transform.localEulerAngles = euler;
            // The camera's name drops " View", so "Cutting View" gets "Cutting VCam"; it sits at
            // the view's origin, so it looks where the view's rotation points.
            var vcam = Obj(name.Replace(" View", "") + " VCam", view.transform, typeof(CinemachineVirtualCamera));
            // Inactive from the start, so no view camera competes in the Cinemachine brain until
            // something enables it.
            vcam.SetActive(false);
            view.vCam = vcam.GetComponent<CinemachineVirtualCamera>();
            return view;
        }

        /// <summary>An interaction asset: its button and the term of its hint.</summary>
        static InteractableData Hint(string name, OperationButton button, string term, bool needTutor = false) =>
            Asset<InteractableData>(name, ("buttonType", button), ("interactGuide", new LocalizedString { mTerm = term }), ("needTutor", needTutor),
                ("defaultCursor", Resources.Load<Sprite>("Cursor/" + name)), ("activeCursor", Resources.Load<Sprite>("Cursor/" + name + " Active")));

        /// <summary>
        /// The cursor gets its own camera; its sprites and rings sit 1 unit ahead of that camera so
        /// they render in front of it.
        /// </summary>
        void BuildCursor()
        {
            var cursorCamera = Obj("Cursor Camera", null, typeof(Camera)).GetComponent<Camera>();
            var visual = Obj("Cursor Visual", cursorCamera.transform, new Vector3(0, 0, 1));
            // Every sprite and ring these helpers create is a child of the cursor visual, so all
            // of them move with it.
            SpriteRenderer Sprite(string n) => Obj(n, visual.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            Disc Ring(string n) => Obj(n, visual.transform, typeof(Disc)).GetComponent<Disc>();
            // The controller is a plain object built with new and handed to the cursor manager,
            // not a component; its alpha curve maps a normalised temperature of 0 to 0.3, 0.5 to
            // 0.65 and 1 to full opacity, and its gradient stays at the default.
            var ui = new CursorUIController()
                .Set("handRenderer", Sprite("Hand")).Set("chopsticksRenderer", Sprite("Chopsticks"))
                .Set("normalCursor", Resources.Load<Sprite>("Cursor/Hand")).Set("chopsticksHoverCursor", Resources.Load<Sprite>("Cursor/Chopsticks"))
                .Set("chopsticksActiveCursor", Resources.Load<Sprite>("Cursor/Chopsticks Active"))
                .Set("holdingRing", Ring("Holding Ring")).Set("clickRing", Ring("Click Ring")).Set("tempSensorInterval", new IntervalChecker(0.2f))
                .Set("tempLines", new[] { Obj("Temp Line L", visual.transform, typeof(Line)).GetComponent<Line>(), Obj("Temp Line R", visual.transform, typeof(Line)).GetComponent<Line>() })
                .Set("tempToColorGradient", new Gradient()).Set("tempToAlphaCurve", AnimationCurve.Linear(0, 0.3f, 1, 1));
            // Unlike the title scene, focus and cursor go through different cameras here, and the
            // transform given is the visual, not the cursor camera.
            Obj("Cursor", null, typeof(NainaiCursorManager)).GetComponent<NainaiCursorManager>()
                .Set("focusCamera", focusCamera).Set("cursorCamera", cursorCamera).Set("cursorTrans", visual.transform).Set("cursorUI", ui);

            var hud = Obj("HUD", canvas.transform, typeof(HudController)).GetComponent<HudController>();
            // One row per OperationButton name, in the order Enum.GetNames returns (by underlying
            // value); each row is named "Row " plus the button, starts inactive, and holds its
            // text and a tutor mark image.
            hud.Set("rows", System.Enum.GetNames(typeof(OperationButton)).Select(b =>
            {
                var row = Obj("Row " + b, hud.transform);
                var mark = Obj("Tutor Mark", row.transform, typeof(UnityEngine.UI.Image));
                row.SetActive(false);
                return new HudController.OperationRow { root = row, text = Obj("Text", row.transform, typeof(TextMeshProUGUI)).GetComponent<TMP_Text>(), tutorMark = mark };
            }).ToArray());
        }

        /// <summary>
        /// globalView must already exist, because the three managers are written into it at the
        /// end.
        /// </summary>
        void BuildManagers()
        {
            // One thin collider, 6 by 1.2 at height 1.05, serves both food dragging and placer
            // dragging; its DragPlane layer is also in worldClickManager's ignore mask, so
            // highlight rays skip it.
            var dragPlane = Obj("Drag Plane", root, new Vector3(0, 1.05f, 0.4f), typeof(BoxCollider));
            dragPlane.layer = Layers.DragPlane;
            dragPlane.GetComponent<BoxCollider>().size = new Vector3(6, 0.01f, 1.2f);
            // The hinter and the focus overlay both start inactive.
            var hinter = Obj("Place Hinter", root);
            hinter.SetActive(false);
            var overlay = Obj("Focus Overlay", canvas.transform, typeof(UnityEngine.UI.Image));
            overlay.SetActive(false);
            // The focus helper moves its point between zero and a right offset (phone up), so it sits under a holder 0.3 ahead.
            var focusPoint = Obj("Focusing Point", Obj("Focus Holder", mainCamera.transform, new Vector3(0, 0, 0.3f)).transform);
            // The focus helper is a plain object owned by the food moving manager; of its four
            // hints only tasting carries the tutorial flag, and both put-back hints use the right
            // button.
            var focus = new FocusHelper().Set("focusingPointTrans", focusPoint.transform).Set("backgroundOverlay", overlay)
                .Set("focusHudHelper", new FocusHUDHelper().Set("descriptionTyper", Obj("Taste Text", canvas.transform, typeof(TextMeshProUGUI), typeof(TextTyper)).GetComponent<TextTyper>()))
                .Set("eatPlaceHint", Obj("Eat Place Hint", focusPoint.transform).transform)
                .Set("foodTasteInteractable", Hint("Food Taste", OperationButton.Left, "Interact/Taste", true))
                .Set("foodPutBackInteractable", Hint("Food Put Back", OperationButton.Right, "Interact/Put back"))
                .Set("foodRotateInteractable", Hint("Food Focus Rotate", OperationButton.LeftDrag, "Interact/Rotate"))
                .Set("foodPutBackRightInteractable", Hint("Food Put Back Right", OperationButton.Right, "Interact/Put back"));
            // Collections start empty, not null: a fresh list for highlights and a zero-length
            // array for dragged foods. Only the pick and put-down hints allow chopsticks; pick and
            // examine carry the tutorial flag.
            foodMovingManager = Obj("Food Moving Manager", null, typeof(FoodMovingManager)).GetComponent<FoodMovingManager>()
                .Set("currHighlightingFoods", new List<FoodController>()).Set("currDraggingFoods", new FoodController[0])
                .Set("dragPlaneColliders", new Collider[] { dragPlane.GetComponent<Collider>() })
                .Set("currentHighlightingPlacer", new CachedValue<IFoodPlacer>()).Set("placeHinter", hinter.transform).Set("focusHelper", focus)
                .Set("foodInteractable", Hint("Food Pick", OperationButton.Left, "Interact/Pick", true).Set("canUseChopsticks", true))
                .Set("foodDragInteractable", Hint("Food Drag", OperationButton.Left, "Interact/Drag"))
                .Set("foodRotateInteractable", Hint("Food Rotate", OperationButton.Middle, "Interact/Rotate"))
                .Set("foodPutDownInteractable", Hint("Food Put Down", OperationButton.Left, "Interact/Put down").Set("canUseChopsticks", true))
                .Set("foodExamineInteractable", Hint("Food Examine", OperationButton.LeftHold, "Interact/Examine", true));
            // placerRayMask holds only the Plate layer bit, which the fridge plate gets later; the
            // dragging helper reuses the same drag plane collider.
            foodPlacerMovingManager = Obj("Food Placer Moving Manager", null, typeof(FoodPlacerMovingManager)).GetComponent<FoodPlacerMovingManager>()
                .Set("placerRayMask", (LayerMask)(1 << Layers.Plate)).Set("draggingHelper", new DraggingHelper { colliders = new[] { dragPlane.GetComponent<Collider>() } })
                .Set("placerInteractable", Hint("Placer Pick", OperationButton.Left, "Interact/Pick"))
                .Set("placerPutDownInteractable", Hint("Placer Put Down", OperationButton.Left, "Interact/Put down"));
            // << binds tighter than |, so the mask is three single-layer bits ORed together.
            worldClickManager = Obj("World Click Manager", null, typeof(WorldClickManager)).GetComponent<WorldClickManager>()
                .Set("highlightRayIgnoreLayers", (LayerMask)(1 << Layers.DragPlane | 1 << Layers.Water | 1 << Layers.IgnoreRaycast));
            // InteractionManager and globalView receive the same three instances.
            interactionManager = Obj("Interaction Manager", null, typeof(InteractionManager)).GetComponent<InteractionManager>()
                .Set("foodMovingManager", foodMovingManager).Set("worldClickManager", worldClickManager).Set("foodPlacerMovingManager", foodPlacerMovingManager);
            globalView.Set("foodMovingManager", foodMovingManager).Set("worldClickManager", worldClickManager).Set("foodPlacerMovingManager", foodPlacerMovingManager);

            // A profile made at runtime that holds only a vignette setting.
            var profile = ScriptableObject.CreateInstance<PostProcessProfile>();
            profile.AddSettings<Vignette>();
            // focusDefaultMask copies the focus camera's culling mask as it stands now; the blur
            // is added as a new component on the main camera's object each time this runs.
            Obj("Effect Controller", null, typeof(EffectController)).GetComponent<EffectController>()
                .Set("focusCam", focusCamera).Set("postProfile", profile).Set("cameraFader", fader).Set("focusDefaultMask", (LayerMask)focusCamera.cullingMask)
                .Set("blur", mainCamera.gameObject.AddComponent<Cameras.MobileBlur>()).Set("tasteEffectController", new Swarm.TasteEffectController());
        }

        /// <summary>
        /// Needs globalView, refrigeratorView, fryPanView and worldClickManager from the earlier
        /// steps, plus fridgeFoodContainer.
        /// </summary>
        void BuildFridge()
        {
            var fridge = Obj("Refrigerator", root, new Vector3(-2f, 0, 0.5f), typeof(Animator), typeof(RefrigeratorController), typeof(RefrigeratorAnimationEventReceiver));
            // The inside point is 1.2 up in the fridge's space; fridgeFoodContainer is moved to
            // its world position below but is not reparented.
            var inside = Obj("Fridge Inside", fridge.transform, new Vector3(0, 1.2f, 0));
            // The door's handle edge: the door does not swing aside here, so it leaves the inside open to rays.
            var door = Obj("Fridge Door", fridge.transform, new Vector3(0.38f, 1.2f, -0.4f), typeof(BoxCollider));
            // A thin collider, 1.6 tall, on the Fridge layer; its outline is handed to the
            // controller.
            door.layer = Layers.Fridge;
            door.GetComponent<BoxCollider>().size = new Vector3(0.06f, 1.6f, 0.05f);
            var doorOutline = Outline(door);
            // Priority 20 only counts once the camera is enabled, and it starts inactive.
            var openVCam = Obj("Fridge Open VCam", fridge.transform, new Vector3(0, 1.3f, -1.1f), typeof(CinemachineVirtualCamera)).GetComponent<CinemachineVirtualCamera>();
            openVCam.Priority = 20;
            openVCam.gameObject.SetActive(false);
            fridgeFoodContainer.position = inside.transform.position;

            // The food selection sits under the open camera, 0.45 ahead and slightly below, so it
            // stays in that camera's frame; it starts hidden.
            var selection = Obj("Food Selection", openVCam.transform, new Vector3(0, -0.12f, 0.45f));
            selection.SetActive(false);
            var hand = Obj("Hand Slots", selection.transform);
            var stomach = Obj("Stomach", selection.transform, new Vector3(0, -0.2f, 0), typeof(SpriteRenderer));
            // A zero x scale makes the stomach sprite start with no width.
            stomach.transform.localScale = new Vector3(0, 1, 1);
            var closeHint = Obj("Close Door Hint", selection.transform);
            // Starts off and is handed to the controller as activeObjectsWhenReady.
            closeHint.SetActive(false);

            // The plate gets the Plate layer that foodPlacerMovingManager's ray mask selects, and
            // its outline, RefrigeratorPlate and PlacerOutline all point back at this same
            // FoodPlacer.
            fridgePlate = Obj("Plate", root, new Vector3(-1.2f, 0.92f, 0.4f), typeof(BoxCollider), typeof(FoodPlacer), typeof(RefrigeratorPlate), typeof(PlacerOutline)).GetComponent<FoodPlacer>();
            fridgePlate.gameObject.layer = Layers.Plate;
            fridgePlate.GetComponent<BoxCollider>().size = new Vector3(0.3f, 0.02f, 0.3f);
            fridgePlate.foodContainer = Obj("Plate Foods", fridgePlate.transform).transform;
            fridgePlate.Set("viewState", FoodViewState.InBowl).Set("outline", Outline(fridgePlate.gameObject));
            fridgePlate.GetComponent<RefrigeratorPlate>().targetPlacer = fridgePlate;
            fridgePlate.GetComponent<PlacerOutline>().linkedPlacer = fridgePlate;

            // Five slot types in a row: marks at x -0.2, -0.1, 0, 0.1 and 0.2 under the hand, each
            // targeting the plate at half that spacing, -0.1 to 0.1; each HandSlot copies its
            // mark's local position and type.
            var slots = new[] { SlotType.LargeSquare, SlotType.GroundPork, SlotType.LongFat, SlotType.LongThin, SlotType.Small }.Select((type, i) =>
            {
                var mark = Obj("Slot " + type, hand.transform, new Vector3(-0.2f + 0.1f * i, 0, 0), typeof(HandSlotComponent));
                mark.GetComponent<HandSlotComponent>().slotType = type;
                return new HandSlot
                {
                    localPosition = mark.transform.localPosition, localRotation = Quaternion.identity, type = type, parent = hand.transform,
                    targetFoodPlacer = fridgePlate, targetLocalPosition = new Vector3(-0.1f + 0.05f * i, 0, 0), targetLocalRotation = Quaternion.identity,
                };
            }).ToArray();

            // Placed at root's origin with no text; the AnnotationHelper below holds it.
            var annotation = Label<AnnotationHorizontal>("Annotation Helper", root, Vector3.zero);

            refrigerator = fridge.GetComponent<RefrigeratorController>();
            // The same asset object is passed as doorClosedInteractable below.
            refrigerator.interactable = Hint("Fridge Door Closed", OperationButton.Left, "Interact/Open", true);
            refrigerator.targetView = globalView; // the door is not offered from the global view: the recipe paper leads to the fridge's
            // openedCullingMask ~0 has every layer bit set; food selection tests the FridgeFood
            // layer; the hand helper gets one template holding the five slots.
            refrigerator.Set("animator", fridge.GetComponent<Animator>()).Set("door", door).Set("outline", doorOutline).Set("openVCam", openVCam)
                .Set("fridgeContainer", inside.transform).Set("foodContainer", fridgeFoodContainer).Set("openedCullingMask", (LayerMask)~0)
                .Set("activeObjectsWhenReady", new[] { closeHint }).Set("foodSelectionRoot", selection)
                .Set("foodSelectHelper", new FoodSelectHelper<IRefrigeratorFood> { targetColliderLayer = new Layer { Value = Layers.FridgeFood } })
                .Set("refrigeratorHandHelper", new RefrigeratorHandHelper { handSlotsTemplates = new List<HandSlotTemplate> { new HandSlotTemplate { slots = slots } }, handTrans = hand.transform })
                .Set("stomachSpriteTrans", stomach.transform).Set("annotationHelper", new AnnotationHelper().Set("annotation", annotation))
                .Set("plates", new[] { fridgePlate })
                .Set("doorClosedInteractable", refrigerator.interactable)
                .Set("doorOpenedInteractable", Hint("Fridge Door Opened", OperationButton.Left, "Interact/Close"))
                .Set("foodChooseInteractable", Hint("Fridge Food Choose", OperationButton.Left, "Choose"));
            // The view reads the hand helper back through Get, so the view and the controller
            // share one RefrigeratorHandHelper instance.
            refrigeratorView.Set("refrigeratorController", refrigerator).Set("foodPlacers", new[] { fridgePlate.transform })
                .Set("hands", new[] { (RefrigeratorHandHelper)refrigerator.Get("refrigeratorHandHelper") });

            // World buttons: the stove (its front below the knob) leads to the pan's view, the recipe pinned on the fridge to the fridge's.
            WorldViewButton Button<T>(string name, Vector3 pos, Vector3 size, BaseView view, string term) where T : WorldViewButton
            {
                // Each button's hint is named after it, so its cursor sprites load from Cursor/
                // plus that name.
                var b = Obj(name, root, pos, typeof(BoxCollider), typeof(T)).GetComponent<T>();
                b.GetComponent<BoxCollider>().size = size;
                b.targetView = view;
                b.interactable = Hint(name, OperationButton.Left, term);
                b.Set("outline", Outline(b.gameObject));
                return b;
            }
            // The refrigerator goes in the same array as the stove and the recipe paper, so
            // worldClickManager handles it alongside them.
            worldClickManager.worldButtons = new[]
            {
                Button<WorldViewButton>("Stove", new Vector3(1.2f, 0.7f, 0), new Vector3(0.5f, 0.25f, 0.05f), fryPanView, "Interact/Cook"),
                Button<RecipePaper>("Recipe Paper", new Vector3(-2.1f, 1.5f, 0.08f), new Vector3(0.2f, 0.28f, 0.01f), refrigeratorView, "Interact/Read"),
                refrigerator,
            };
        }
    }
}
