// The kitchen's phone (hand, apps, chat, camera, photos, pause menu, music), the photo printer, the hover stories,
// Nainai's replies and the serving and eating plates (part of KitchenScene).
using System.Linq;
using Cooking;
using Cooking.BetterOutline;
using Cooking.HoverStories;
using Cooking.MobileSim;
using Cooking.Phone;
using Cooking.Serving;
using Cyletix;
using I2.Loc;
using RedBlueGames.Tools.TextTyper;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Yarn.Unity;
using static Host.SceneBuilder;

namespace Host
{
    public partial class KitchenScene
    {
        /// <summary>
        /// Assigned in BuildPhone, which Build runs after BuildCore, BuildViews and BuildFood, so
        /// phone, phoneOS and servingPlate stay null while those earlier parts run.
        /// </summary>
        public PhoneController phone;
        public PhoneOS phoneOS;
        /// <summary>
        /// Assigned in BuildServing and handed to the serving view as its food placer.
        /// </summary>
        public FoodPlacer servingPlate;

        /// <summary>
        /// RectTransform is prepended to the caller's component list, so the object always carries
        /// one and the cast of its transform holds. The size and anchored position are then set in
        /// parent units; for example, (0, 150, 750, 900) gives a 750 by 900 rect whose centre sits
        /// 150 above the anchor point.
        /// </summary>
        static RectTransform Rect(string name, Transform parent, float x, float y, float w, float h, params System.Type[] components)
        {
            var rt = (RectTransform)Obj(name, parent, components.Prepend(typeof(RectTransform)).ToArray()).transform;
            rt.sizeDelta = new Vector2(w, h);
            rt.anchoredPosition = new Vector2(x, y);
            return rt;
        }

        /// <summary>
        /// Shorthand for a rect holding a single component T, returning that component; the
        /// defaults give a 100 by 100 rect at anchored position (0, 0).
        /// </summary>
        static T UI<T>(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100) where T : Component =>
            Rect(name, parent, x, y, w, h, typeof(T)).GetComponent<T>();

        /// <summary>
        /// Every label is a fixed 600 by 40 box at x 0, so callers can only shift it vertically;
        /// Btn and Bubble both build their text through it.
        /// </summary>
        static TMP_Text Text(string name, Transform parent, string text = "", float y = 0)
        {
            var t = UI<TextMeshProUGUI>(name, parent, 0, y, 600, 40);
            t.text = text;
            return t;
        }

        /// <summary>
        /// A button is an Image plus a Button with a child text named Label that shows the button's
        /// own name. Names such as "Resume" or "Option 1" therefore double as the visible captions.
        /// </summary>
        static Button Btn(string name, Transform parent, float x = 0, float y = 0, float w = 160, float h = 80)
        {
            var b = Rect(name, parent, x, y, w, h, typeof(Image), typeof(Button)).GetComponent<Button>();
            Text("Label", b.transform, name);
            return b;
        }

        /// <summary>A box collider child on the phone body, in front of its screen, that the cursor can hover.</summary>
        static GameObject Part(string name, Transform parent, Vector3 pos, Vector3 size)
        {
            var go = Obj(name, parent, pos, typeof(BoxCollider));
            go.GetComponent<BoxCollider>().size = size;
            // Layers.Phone is one of the bits in the camera scan's target mask, and the same bit
            // is removed from its ray mask below, so phone parts count as photo targets without
            // blocking the photo ray.
            go.layer = Layers.Phone;
            return go;
        }

        /// <summary>
        /// A world-space phone key: a 0.012 by 0.012 by 0.004 collider on the body, a left-button
        /// hint keyed by the localisation term, and an outline on its own object. Set returns the
        /// button, so the chain ends with the value that is returned.
        /// </summary>
        PhoneWorldButton PhoneButton(Transform body, string name, Vector3 pos, string term)
        {
            var b = Part(name, body, pos, new Vector3(0.012f, 0.012f, 0.004f)).AddComponent<PhoneWorldButton>();
            b.interactable = Hint(name, OperationButton.Left, term);
            return b.Set("outline", Outline(b.gameObject));
        }

        /// <summary>
        /// Builds a chat bubble template under the inactive Prefabs object. The outer 700 by 80
        /// rect holds the MessageController, and inside it sit a 500 by 80 background Image, a
        /// hidden RawImage for pictures and the text. named adds a name label 50 above the centre
        /// (used by the left bubble). fixedSize, used by the typing bubble, starts the text as
        /// "..." and sets willChangeContent to false.
        /// </summary>
        MessageController Bubble(string name, bool named, bool fixedSize = false)
        {
            var msg = Rect(name, prefabs, 0, 0, 700, 80, typeof(MessageController));
            var bg = UI<Image>("Bubble", msg, 0, 0, 500, 80);
            var image = UI<RawImage>("Chat Image", bg.transform);
            image.gameObject.AddComponent<MessageImageController>().Set("image", image);
            // The picture child starts inactive, so a fresh bubble shows only text.
            image.gameObject.SetActive(false);
            // Padding of 16 by 10 is stored on the controller. The right and typing bubbles get a
            // null nameTextComp because named is false for them.
            return msg.GetComponent<MessageController>().Set("contentTextComp", Text("Text", bg.transform, fixedSize ? "..." : ""))
                .Set("nameTextComp", named ? Text("Name", msg, "", 50) : null).Set("background", bg).Set("image", image)
                .Set("padding", new Vector2(16, 10)).Set("willChangeContent", !fixedSize);
        }

        /// <summary>
        /// Relies on the earlier parts: the views, worldClickManager and the "Fridge Door" and
        /// "Annotation Helper" objects they create, and on yarnRunner, variables, nainai and canvas
        /// from BuildCore.
        /// </summary>
        partial void BuildPhone()
        {
            // The same PhoneAPI asset is handed to the controller, the OS, the chat, camera and
            // photos apps and Nainai, so they all share one instance.
            var api = Asset<PhoneAPI>("PhoneAPI");
            // The phone shows in every view but the fridge's (its hand slots take the bottom of the screen) and the recipe's.
            foreach (var v in new[] { globalView, cuttingView, fryPanView, refrigeratorView, servingView, eatingView })
            {
                // Only the fridge view in this list gets false.
                v.shouldShowPhone = v != refrigeratorView;
                // Each view's phone camera defaults to its own vCam; the global view's is replaced
                // just below.
                v.vCamForPhoneCam = v.vCam;
            }
            // The global view's phone camera turns after the hidden cursor (the spans are what OnValidate stores from the limits).
            var phoneVCam = Obj("Global Phone VCam", globalView.transform, typeof(Cinemachine.CinemachineVirtualCamera), typeof(CMScreenBasedRotation));
            // Both spans are set to 20. The object starts inactive, and only vCamForPhoneCam links
            // it to the global view.
            phoneVCam.GetComponent<CMScreenBasedRotation>().Set("horizontalDistance", 20f).Set("verticalDistance", 20f);
            phoneVCam.SetActive(false);
            globalView.vCamForPhoneCam = phoneVCam.GetComponent<Cinemachine.CinemachineVirtualCamera>();

            // The hand holds the phone 0.6 in front of the main camera; the body and its buttons are on the Phone layer.
            var holder = Obj("Phone Holder", mainCamera.transform, new Vector3(0, 0, 0.6f)).transform;
            // The phone object sits under the kitchen root, not under the holder; the holder is
            // only handed to PhoneController as holdingContainer.
            var phoneObj = Obj("Phone", root, typeof(PhoneController), typeof(PhoneMusicController));
            var hand = Obj("Phone Hand", phoneObj.transform, typeof(Animator));
            // The body is 0.075 by 0.15 by 0.008, so its front face is at z -0.004. Its box
            // collider becomes PhoneController's phoneCollider.
            var body = Part("Phone Body", hand.transform, Vector3.zero, new Vector3(0.075f, 0.15f, 0.008f)).transform;
            var display = GameObject.CreatePrimitive(PrimitiveType.Cube);
            display.name = "Display";
            // The cube's own collider is removed so that rays hit the body's box instead of the
            // screen.
            Object.DestroyImmediate(display.GetComponent<Collider>());
            display.transform.SetParent(body, false);
            display.transform.localScale = new Vector3(0.07f, 0.12f, 0.001f);
            // At z -0.0045 the 0.001-thick display sits just outside the body's front face at
            // -0.004, and it is raised by 0.005.
            display.transform.localPosition = new Vector3(0, 0.005f, -0.0045f);
            // The three lower keys sit at y -0.062, inside the body's half-height of 0.075, spaced
            // 0.025 apart in x. Their z of -0.005 puts them in front of the display. The wire key
            // is at the top edge, at 0.066.
            var home = PhoneButton(body, "Home Button", new Vector3(0, -0.062f, -0.005f), "Interact/Menu");
            var play = PhoneButton(body, "Play Button", new Vector3(-0.025f, -0.062f, -0.005f), "Interact/Play");
            var next = PhoneButton(body, "Next Button", new Vector3(0.025f, -0.062f, -0.005f), "Interact/Next");
            var wire = PhoneButton(body, "Wire Button", new Vector3(0, 0.066f, -0.005f), "Interact/Wire");
            // This Animator is handed to the music controller as wireAnimator.
            wire.gameObject.AddComponent<Animator>();
            // Placed 0.09 above the hand origin, beyond the body's top edge at 0.075; it becomes
            // PhoneController's wireEndTarget.
            var wireEnd = Obj("Wire End", hand.transform, new Vector3(0, 0.09f, 0));
            // A 3 by 2 collider 0.3 behind the holder, so 0.9 in front of the camera. Part puts it
            // on the Phone layer and the next line moves it back to Default. It starts inactive
            // and becomes watchingBackgroundRayBlocker, with the "Interact/Fold" hint.
            var background = Part("Watching Background", holder, new Vector3(0, 0, 0.3f), new Vector3(3, 2, 0.01f));
            background.layer = Layers.Default;
            background.SetActive(false);
            // Mounted near the top of the body at z +0.005, just behind the back face at +0.004.
            // It renders into a portrait 270 by 480 texture with a 24-bit depth buffer, which the
            // camera app's viewfinder displays.
            var phoneCam = Obj("Phone Camera", body, new Vector3(0, 0.06f, 0.005f), typeof(Camera)).GetComponent<Camera>();
            phoneCam.targetTexture = new RenderTexture(270, 480, 24);
            phoneCam.enabled = false;
            // Starts deactivated and knows only the four phone keys. The highlight ray ignores the
            // single IgnoreRaycast bit, which is also the layer of the photo drag plane.
            Obj("Phone World Click Manager", null, typeof(PhoneWorldClickManager)).GetComponent<PhoneWorldClickManager>()
                .Set("isActivated", false).Set("highlightRayIgnoreLayers", (LayerMask)(1 << Layers.IgnoreRaycast)).worldButtons = new[] { home, play, next, wire };

            // The phone's UI is drawn by its own camera into the display; it stays active while the display is off.
            var uiCamera = Obj("Phone UI Camera", null, new Vector3(0, -20, -10), typeof(Camera)).GetComponent<Camera>();
            uiCamera.enabled = false;
            var ui = Obj("Phone UI", null, new Vector3(0, -20, 0), typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster)).GetComponent<Canvas>();
            // In ScreenSpaceCamera mode the canvas is drawn by uiCamera, on a 750 by 1334 portrait
            // layout.
            ui.renderMode = RenderMode.ScreenSpaceCamera;
            ui.worldCamera = uiCamera;
            ((RectTransform)ui.transform).sizeDelta = new Vector2(750, 1334);
            // This raycaster is handed to PhoneController as graphicRaycaster.
            var raycaster = ui.GetComponent<GraphicRaycaster>();

            // The canvas top is at 667, so a 54-tall bar centred at 640 spans 613 to 667.
            var bar = UI<Image>("Head Bar", ui.transform, 0, 640, 750, 54);
            var clock = Text("Clock", bar.transform);
            // The message icon sits at x 300 and the signal icon mirrors it at -300.
            var messageIcon = UI<Image>("Message Icon", bar.transform, 300, 0, 40, 40);
            var messageCount = Text("Message Count", bar.transform);
            // HeadBarHelper is a plain object rather than a component. The clock label appears
            // both in texts and as timeTextComp.
            var headBar = new HeadBarHelper().Set("background", bar).Set("icons", new[] { messageIcon, UI<Image>("Signal", bar.transform, -300, 0, 40, 40) })
                .Set("texts", new[] { clock, messageCount }).Set("timeTextComp", clock).Set("messageIcon", messageIcon).Set("messageCountTextComp", messageCount);

            // Chat: bubbles, the date separator, options and emoji.
            var messageApp = Obj("Message App", ui.transform, typeof(RectTransform), typeof(MessageApp), typeof(MessagesUI));
            // The scroll view, 900 tall at y 150, spans -300 to 600 inside the chat, and the
            // actions area, 400 tall at -460, spans -660 to -260.
            var chat = Rect("Chat", messageApp.transform, 0, 0, 750, 1230);
            var scroll = UI<ScrollRect>("Messages View", chat, 0, 150, 750, 900);
            // The container starts 10 tall. The same rect becomes the ScrollRect content and
            // MessagesUI's scrollContent and messagesContainer.
            var container = Rect("Messages Container", scroll.transform, 0, 0, 750, 10);
            scroll.content = container;
            var actions = Rect("Message Actions", chat, 0, -460, 750, 400);
            var options = Obj("Options", actions, typeof(RectTransform));
            options.SetActive(false);
            // Four 700 by 80 buttons are stacked 90 apart from -10 down, at y -10, -100, -190 and
            // -280, with captions "Option 1" to "Option 4".
            var optionButtons = Enumerable.Range(0, 4).Select(i => Btn("Option " + (i + 1), options.transform, 0, -10 - 90 * i, 700, 80)).ToList();
            var emojis = Obj("Emoji Options", actions, typeof(RectTransform));
            emojis.SetActive(false);
            var messagesUI = messageApp.GetComponent<MessagesUI>();
            // Each code becomes both the button's name and its caption. Since C# 5 a foreach
            // variable is fresh on each pass, so each listener passes its own button's object to
            // OnClickEmojiOption.
            foreach (var code in new[] { "1F44D", "2764", "1F60A" })
            {
                var emoji = Btn(code, emojis.transform);
                emoji.onClick.AddListener(() => messagesUI.OnClickEmojiOption(emoji.gameObject));
            }
            var input = Btn("Input Button", chat, 0, -230, 500, 60);
            var newMessage = Btn("New Message Button", chat, 0, -180);
            // The new-message button starts hidden and reaches MessagesUI only through
            // NewMessageButtonHelper.
            newMessage.gameObject.SetActive(false);
            // The time separator template lives under Prefabs beside the bubble templates.
            var time = Rect("Time", prefabs, 0, 0, 700, 30, typeof(MessageTimeController));
            time.GetComponent<MessageTimeController>().Set("timeTextComp", Text("Text", time));
            // Left bubbles carry a name label and right ones do not. The typing bubble is the
            // fixed-size variant. The message list starts empty, and the status text reads
            // "Nainai" at y 580.
            messagesUI.Set("messageLeftPrefab", Bubble("Message Left", true)).Set("messageRightPrefab", Bubble("Message Right", false))
                .Set("typingPrefab", Bubble("Typing", false, true)).Set("timePrefab", time.GetComponent<MessageTimeController>())
                .Set("newMessageButtonHelper", new NewMessageButtonHelper().Set("button", newMessage)).Set("messageActions", actions)
                .Set("inputButton", input).Set("inputIcon", Obj("Input Icon", input.transform, typeof(RectTransform))).Set("optionsContainer", options)
                .Set("emojiInputButton", Btn("Emoji Button", chat, 300, -230, 80, 60)).Set("emojiOptionsContainer", emojis)
                .Set("scrollRect", scroll).Set("scrollContent", container).Set("messages", new System.Collections.Generic.List<Message>())
                .Set("statusTextComp", Text("Status", chat, "Nainai", 580));
            // These two are public fields, set directly instead of through Set.
            messagesUI.messagesContainer = container;
            messagesUI.optionButtons = optionButtons;
            // A full-canvas overlay holding a 750 by 1000 image view; it starts inactive.
            var fullscreen = UI<Image>("Fullscreen", ui.transform, 0, 0, 750, 1334);
            var fullscreenView = UI<Image>("Fullscreen Image", fullscreen.transform, 0, 0, 750, 1000).gameObject.AddComponent<FullScreenImageView>();
            fullscreen.gameObject.SetActive(false);

            // There are two emitters because there are two runners. The main runner from BuildCore
            // sends its lines only to emitter.
            var emitter = Obj("Messages Emitter", null, typeof(MessagesEmitter)).GetComponent<MessagesEmitter>();
            var extraEmitter = Obj("Extra Messages Emitter", null, typeof(MessagesEmitter)).GetComponent<MessagesEmitter>();
            yarnRunner.dialogueViews = new DialogueViewBase[] { emitter };
            // The extra runner shares the main runner's project and variable storage, so both read
            // and write the same Yarn variables. With startAutomatically false, nothing runs until
            // a node is started on it.
            var extraRunner = Obj("Extra Yarn Runner", null, typeof(DialogueRunner)).GetComponent<DialogueRunner>();
            extraRunner.startAutomatically = false;
            extraRunner.yarnProject = yarnRunner.yarnProject;
            extraRunner.variableStorage = variables;
            // As on the main runner, a chosen option is run as a line, so it reaches the emitter
            // like any other line.
            extraRunner.runSelectedOptionAsLine = true;
            extraRunner.dialogueViews = new DialogueViewBase[] { extraEmitter };
            // The chat app gets both runner and emitter pairs, the shared variables and the photo
            // button at x -300. The typing speed comes from a localised string instead of a
            // number.
            var chatApp = messageApp.GetComponent<MessageApp>().Set("root", chat.gameObject).Set("messagesEmitter", emitter).Set("messagesUI", messagesUI)
                .Set("yarnMemoryVariableStore", variables).Set("fullScreenImageView", fullscreenView).Set("dialogueRunner", yarnRunner)
                .Set("photoButton", Btn("Photo Button", chat, -300, -230, 80, 60)).Set("phoneAPI", api)
                .Set("typingDurationPerCharStr", new LocalizedString { mTerm = "PhoneUI/typingDurationPerChar" })
                .Set("extraDialogueRunner", extraRunner).Set("extraMessagesEmitter", extraEmitter);

            // Camera: the phone camera on the back of the body renders into its texture; the scan looks for the kitchen's things.
            var cameraApp = Obj("Camera App", ui.transform, typeof(RectTransform), typeof(CameraApp)).GetComponent<CameraApp>();
            var cameraRoot = Rect("Camera Screen", cameraApp.transform, 0, 0, 750, 1334);
            var viewfinder = UI<RawImage>("Viewfinder", cameraRoot, 0, 0, 750, 1334);
            viewfinder.texture = phoneCam.targetTexture;
            // The zoom slider runs from 10 to 70 and starts at 60.
            var zoom = UI<Slider>("Zoom Slider", viewfinder.transform, 330, 0, 30, 600);
            zoom.maxValue = 70;
            zoom.minValue = 10;
            zoom.value = 60;
            // The photo view covers the same 750 by 1334 area as the viewfinder.
            var photoView = Rect("Photo View", cameraRoot, 0, 0, 750, 1334);
            // The scan sees the kitchen's solid things (not the phone, nor helper colliders such as the drag plane).
            var targets = new[] { Layers.FryPan, Layers.CuttingBoard, Layers.Food, Layers.Plate, Layers.Phone, Layers.Poster }.Aggregate(0, (m, l) => m | 1 << l);
            // Because & binds tighter than |, the ray mask is (targets without Phone) plus
            // Default, Table and Fridge. The photo ray can therefore stop on walls, the table or
            // the fridge but passes through the phone, while the target mask keeps the Phone bit.
            cameraApp.Set("phoneAPI", api).Set("cameraViewRoot", viewfinder.gameObject).Set("phoneCam", phoneCam).Set("phoneZoomSlider", zoom)
                .Set("homeButtonPoint", home.transform).Set("photoViewRoot", photoView.gameObject).Set("photoImage", UI<RawImage>("Photo", photoView, 0, 0, 750, 1334))
                .Set("sendButton", Btn("Send", photoView, 200, -560)).Set("retakeButton", Btn("Retake", photoView, -200, -560))
                .Set("closeButton", Btn("Close", cameraRoot, 300, 600, 80, 80)).Set("root", cameraRoot.gameObject)
                .Set("photoXRay", new PhotoXRay().Set("photoRayLayerMask", (LayerMask)(targets & ~(1 << Layers.Phone) | 1 << Layers.Default | 1 << Layers.Table | 1 << Layers.Fridge))
                    .Set("photoTargetLayerMask", (LayerMask)targets));
            // The camera app starts disabled; PhoneOS holds it as cameraApp.
            cameraApp.enabled = false;

            var photosApp = Obj("Photos App", ui.transform, typeof(RectTransform), typeof(PhotosApp)).GetComponent<PhotosApp>();
            var photosRoot = Rect("Photos Screen", photosApp.transform, 0, 0, 750, 1334);
            // The thumbnail template is a 240 by 320 RawImage with a Button, kept under Prefabs.
            var photo = UI<RawImage>("Photo", prefabs, 0, 0, 240, 320).gameObject.AddComponent<Button>();
            photosApp.Set("root", photosRoot.gameObject).Set("photosContainer", Rect("Photos", photosRoot, 0, 0, 750, 1200)).Set("photoPrefab", photo);
            photosApp.background = Color.white;
            photosApp.foreground = Color.black;

            var pause = Obj("Pause Menu App", ui.transform, typeof(RectTransform), typeof(PauseMenuApp)).GetComponent<PauseMenuApp>();
            var pauseRoot = Rect("Pause Menu", pause.transform, 0, 0, 750, 1334);
            // The four buttons are stacked 100 apart, from y 200 down to -100.
            pause.Set("root", pauseRoot.gameObject).Set("resumeButton", Btn("Resume", pauseRoot, 0, 200)).Set("restartButton", Btn("Restart", pauseRoot, 0, 100))
                .Set("mainMenuButton", Btn("Main Menu", pauseRoot, 0, 0)).Set("resetSave", Btn("Reset Save", pauseRoot, 0, -100));
            pause.enabled = false;

            // Centred at -27 and 1280 tall, the lock screen spans -667 to 613, which is everything
            // below the head bar.
            var lockScreen = UI<Image>("Lock Screen", ui.transform, 0, -27, 750, 1280);
            // PhoneOS uses the 3D display cube as its screen. Its head bar, chat and photos apps
            // are public fields and are set directly after the Set chain.
            phoneOS = Obj("Phone OS", null, typeof(PhoneOS)).GetComponent<PhoneOS>().Set("phoneAPI", api).Set("screen", display).Set("lockScreen", lockScreen.gameObject)
                .Set("cameraApp", cameraApp).Set("pauseMenuApp", pause).Set("homeButton", home);
            phoneOS.headBarHelper = headBar;
            phoneOS.messageApp = chatApp;
            phoneOS.photosApp = photosApp;

            // The music strip spans 510 to 610, just under the head bar. Status sits at 0, with
            // the title 30 above and the author 30 below.
            var musicUI = Rect("Music UI", ui.transform, 0, 560, 750, 100);
            phoneObj.GetComponent<PhoneMusicController>().Set("wireButton", wire).Set("playButton", play).Set("nextButton", next)
                .Set("wireAnimator", wire.GetComponent<Animator>()).Set("uiContainer", musicUI.gameObject).Set("musicStatusTPText", Text("Status", musicUI))
                .Set("musicTitleTPText", Text("Title", musicUI, "", 30)).Set("musicAuthorTPText", Text("Author", musicUI, "", -30))
                .Set("pausedText", new LocalizedString { mTerm = "Phone/Paused" }).Set("playingText", new LocalizedString { mTerm = "Phone/Playing" });
            // PhoneController ties together the holder, the body collider, the UI raycaster, the
            // OS, the hand Animator and Transform, the music controller, the wire end and the
            // background blocker. It also gets two hints, "Interact/Phone" and "Interact/Fold".
            phone = phoneObj.GetComponent<PhoneController>().Set("holdingContainer", holder).Set("phoneCollider", body.GetComponent<Collider>())
                .Set("graphicRaycaster", raycaster).Set("phoneOS", phoneOS).Set("phoneAPI", api).Set("animator", hand.GetComponent<Animator>())
                .Set("phoneInteractable", Hint("Phone", OperationButton.Left, "Interact/Phone")).Set("backgroundInteractable", Hint("Phone Background", OperationButton.Left, "Interact/Fold"))
                .Set("handTrans", hand.transform).Set("phoneMusicController", phoneObj.GetComponent<PhoneMusicController>())
                .Set("wireEndTarget", wireEnd.transform).Set("watchingBackgroundRayBlocker", background);

            // These run last because BuildServing needs the api and chatApp built above.
            BuildPrinter();
            BuildServing(api, chatApp);
        }

        /// <summary>
        /// Needs the "Fridge Door" object from an earlier part.
        /// </summary>
        void BuildPrinter()
        {
            // Photos print into the hand in front of the fridge view and are pinned to the fridge door (layer Fridge).
            var door = Named<Transform>("Fridge Door");
            // The printed photo template has a 0.09 by 0.12 by 0.002 collider around a 0.001-thick
            // picture cube whose own collider is removed.
            var printed = Obj("Printed Photo", prefabs, typeof(BoxCollider));
            printed.GetComponent<BoxCollider>().size = new Vector3(0.09f, 0.12f, 0.002f);
            var picture = GameObject.CreatePrimitive(PrimitiveType.Cube);
            Object.DestroyImmediate(picture.GetComponent<Collider>());
            picture.transform.SetParent(printed.transform, false);
            picture.transform.localScale = new Vector3(0.09f, 0.12f, 0.001f);
            // The drag plane is 0.8 by 2, placed 0.1 in front of the door on the IgnoreRaycast
            // layer, and it is the only collider of the dragging helper.
            var plane = Obj("Photo Drag Plane", root, new Vector3(door.position.x, door.position.y, door.position.z - 0.1f), typeof(BoxCollider));
            plane.GetComponent<BoxCollider>().size = new Vector3(0.8f, 2, 0.001f);
            plane.layer = Layers.IgnoreRaycast;
            // C# evaluates the receiver before the arguments, so the Photo Printer object already
            // exists when Named is asked for it to parent the Photo Slot.
            Obj("Photo Printer", root, new Vector3(-2f, 1.3f, -0.25f), typeof(PhotoPrinter)).GetComponent<PhotoPrinter>()
                .Set("photoHandTrans", Obj("Photo Slot", Named<Transform>("Photo Printer")).transform)
                .Set("photoFridgeTrans", Obj("Fridge Photos", door, new Vector3(0, 0, -0.03f)).transform)
                .Set("draggingHelper", new Cooking.Classes.DraggingHelper { colliders = new[] { plane.GetComponent<Collider>() } }).Set("photoPrefab", printed);

            // The hover story strip sits on the main canvas at y -400 and is 1200 by 120. Its 1100
            // by 100 text is typed out by TextTyper over a RawImage background.
            var hover = Rect("Hover Stories", canvas.transform, 0, -400, 1200, 120, typeof(HoverStoriesTyper));
            var text = Rect("Hover Text", hover, 0, 0, 1100, 100, typeof(TextMeshProUGUI), typeof(TextTyper));
            hover.GetComponent<HoverStoriesTyper>().Set("textTyper", text.GetComponent<TextTyper>()).Set("background", UI<RawImage>("Hover Background", hover, 0, 0, 1200, 120));
            // Registers a Thoughts asset under "Thoughts" that carries the rotate-guide
            // localisation term.
            Resources.Register("Thoughts", Asset<Thoughts>("Thoughts", ("foodDraggingRotateGuide", new LocalizedString { mTerm = "Thoughts/RotateGuide" })));
        }

        /// <summary>
        /// Uses servingView, worldClickManager and the Annotation Helper from the earlier parts,
        /// plus the api and chat app from BuildPhone.
        /// </summary>
        void BuildServing(PhoneAPI api, MessageApp chatApp)
        {
            // The serving plate beside the stove; the finish button sends a photo and goes to the serving (eating) view.
            servingPlate = Obj("Serving Plate", root, new Vector3(1.6f, 0.92f, 0.3f), typeof(BoxCollider), typeof(FoodPlacer), typeof(PlacerOutline)).GetComponent<FoodPlacer>();
            servingPlate.tag = "ServePlate";
            servingPlate.gameObject.layer = Layers.Plate;
            servingPlate.GetComponent<BoxCollider>().size = new Vector3(0.25f, 0.02f, 0.25f);
            // The plate collider is 0.02 thick, so the food container 0.01 up sits on its top
            // face.
            servingPlate.foodContainer = Obj("Serving Foods", servingPlate.transform, new Vector3(0, 0.01f, 0)).transform;
            // The plate shows food in the InBowl state, and its PlacerOutline links back to this
            // same placer.
            servingPlate.Set("viewState", FoodViewState.InBowl).Set("outline", Outline(servingPlate.gameObject));
            servingPlate.GetComponent<PlacerOutline>().linkedPlacer = servingPlate;

            // The finish button sits 0.3 further along z than the plate, at height 0.95, and opens
            // servingView.
            var finish = Obj("Finish Serving", root, new Vector3(1.6f, 0.95f, 0.6f), typeof(BoxCollider), typeof(ServingViewButton)).GetComponent<ServingViewButton>();
            finish.GetComponent<BoxCollider>().size = new Vector3(0.12f, 0.05f, 0.06f);
            finish.targetView = servingView;
            finish.interactable = Hint("Finish Serving", OperationButton.Left, "Interact/Serve");
            finish.annotationHelper = new AnnotationHelper().Set("annotation", Named<AnnotationHorizontal>("Annotation Helper"));
            finish.finishText = new LocalizedString { mTerm = "Serving/Finish" };
            finish.Set("outline", Outline(finish.gameObject));
            // Append builds a new sequence and ToArray replaces the array, keeping the buttons
            // already registered. worldButtons must already be non-null here.
            worldClickManager.worldButtons = worldClickManager.worldButtons.Append(finish).ToArray();

            // Each steam emitter is placed 0.1 above its parent and starts inactive.
            GameObject Steam(string name, Transform parent)
            {
                var go = Obj(name, parent, new Vector3(0, 0.1f, 0), typeof(ParticleSystem));
                go.SetActive(false);
                return go;
            }
            // The eating plate, rice bowl and chopsticks hang off the table; the bowl sits 0.25 to
            // one side and the chopsticks 0.2 back along z, and both start hidden.
            var table = Obj("Dining Table", root, new Vector3(2.6f, 0.78f, 1.05f)).transform;
            var eatingPlate = Obj("Eating Plate", table, typeof(BoxCollider));
            eatingPlate.layer = Layers.Plate;
            var rice = Obj("Rice Bowl", table, new Vector3(0.25f, 0, 0));
            rice.SetActive(false);
            var chopsticks = Obj("Chopsticks", table, new Vector3(0, 0, -0.2f));
            chopsticks.SetActive(false);
            // The serving view gets the plate, three steam emitters (the rice pot steam at the
            // kitchen root's origin), the eating props, four rice pieces named "Rice 1" to "Rice
            // 4", Nainai, and the ranges 4 to 6 for eat times and 0.5 to 1 for eat duration.
            servingView.Set("foodPlacer", servingPlate).Set("ricePotSteam", Steam("Rice Pot Steam", root)).Set("riceBowlSteam", Steam("Rice Steam", rice.transform))
                .Set("foodPlateSteam", Steam("Food Steam", servingPlate.transform)).Set("chopsticks", chopsticks).Set("eatingPlate", eatingPlate.transform)
                .Set("ricePlate", rice.transform).Set("rices", Enumerable.Range(0, 4).Select(i => Obj("Rice " + (i + 1), rice.transform)).ToArray())
                .Set("nainaiAI", nainai).Set("foodEatTimesRange", new Range(4, 6)).Set("eatDurationRange", new Range(0.5f, 1));

            // Each reply table is the TextAsset at "Replies/" plus its name, with loop set.
            CSVFile Replies(string name) => new CSVFile { file = Resources.Load<TextAsset>("Replies/" + name), loop = true };
            // Nainai shares the same chat app, api, serving view and variable storage as the
            // phone.
            nainai.Set("messageApp", chatApp).Set("phoneAPI", api).Set("servingViewManager", servingView).Set("variableStorage", variables)
                .Set("photoReplies", Replies("Photo")).Set("emojiReplies", Replies("Emoji")).Set("dishReplies", Replies("Dish"));
        }
    }
}
