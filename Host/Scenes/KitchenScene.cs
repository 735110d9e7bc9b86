// The kitchen (build index 1), built as its Unity scene would hold it. This file holds the scene's core (cameras, level,
// save-driven setup, audio, music, calendar, dialogue runner); KitchenViews, KitchenFood and KitchenPhone add their parts.
using Cinemachine;
using Cooking;
using Cooking.Audio;
using Cyletix.Runtime.Render;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Yarn.Unity;
using static Host.SceneBuilder;

namespace Host
{
    public partial class KitchenScene
    {
        // Shared with the other parts of the kitchen.
        public Transform root, prefabs;
        /// <summary>
        /// The focus camera is a child of the main camera.
        /// </summary>
        public Camera mainCamera, focusCamera;
        public CinemachineBrain brain;
        public CameraFader fader;
        public Canvas canvas;
        /// <summary>
        /// Holds two level configs, built in BuildLevel.
        /// </summary>
        public LevelConfig[] levels;
        /// <summary>The prefab whose children are each level's fridge foods (filled by the food part).</summary>
        public Transform[] levelFoods;
        /// <summary>
        /// Gathers the counter objects and runner that the level manager switches per level.
        /// </summary>
        public LevelConfigObjects levelObjects;
        public Transform fridgeFoodContainer;
        /// <summary>
        /// The main dialogue runner; BuildPhone gives it its only dialogue view, the messages
        /// emitter.
        /// </summary>
        public DialogueRunner yarnRunner;
        /// <summary>
        /// Shared by both dialogue runners and by Nainai.
        /// </summary>
        public InMemoryVariableStorage variables;
        public NainaiAI nainai;
        public CalendarController calendar;

        /// <summary>
        /// These are partial methods with no return value, so if a part has no body, C# drops its
        /// call from Build.
        /// </summary>
        partial void BuildViews();
        partial void BuildFood();
        partial void BuildPhone();

        /// <summary>
        /// Builds a fresh kitchen in a fixed order. The core comes first because every part uses
        /// its root, Prefabs, canvas, cameras and runner. The phone comes last because it reads the
        /// views, the click manager and objects found by name.
        /// </summary>
        public static void Build()
        {
            var k = new KitchenScene();
            k.BuildCore();
            k.BuildViews();
            k.BuildFood();
            k.BuildPhone();
        }

        void BuildCore()
        {
            root = Obj("Kitchen").transform;
            // Prefabs is made inactive, so templates parented under it (bubbles, photo and bread
            // templates) stay inactive in the hierarchy.
            var prefabsObj = Obj("Prefabs");
            prefabsObj.SetActive(false);
            prefabs = prefabsObj.transform;

            // The main camera sits at eye height 1.6, 1.2 back from the origin.
            mainCamera = MainCamera(null, new Vector3(0, 1.6f, -1.2f));
            brain = mainCamera.gameObject.AddComponent<CinemachineBrain>();
            // The fader draws with a material built from the "Hidden/CameraFade" shader and is
            // shared with the scene loader and the level manager.
            fader = mainCamera.gameObject.AddComponent<CameraFader>().Set("material", new Material(Shader.Find("Hidden/CameraFade")));
            focusCamera = Obj("Focus Camera", mainCamera.transform, typeof(Camera)).GetComponent<Camera>();
            // The focus camera renders only the FocusFoodModal layer and starts disabled.
            focusCamera.cullingMask = 1 << Layers.FocusFoodModal;
            focusCamera.nearClipPlane = 0.01f; // the examined food is held closer than the default 0.3
            focusCamera.enabled = false;

            Obj("Scene Loader", null, typeof(SceneLoader)).GetComponent<SceneLoader>().Set("cameraFader", fader);
            Obj("Audio Manager", null, typeof(AudioManager));
            Obj("Cook Input", null, typeof(CookInput));
            Obj("EventSystem", null, typeof(EventSystem));
            // This canvas hosts the hover stories, the level transition, the calendar images and
            // the next-day button.
            canvas = Obj("Canvas", null, typeof(Canvas), typeof(GraphicRaycaster)).GetComponent<Canvas>();

            var music = Obj("Music Manager", null, typeof(MusicManager)).GetComponent<MusicManager>();
            // Three tracks, each set up by Music with its event path, title and length in seconds.
            music.Set("musics", new[] { Music("Music/Kitchen1", "Morning Market", 90), Music("Music/Kitchen2", "Slow Stove", 120), Music("Music/Kitchen3", "Rain on the Window", 75) });

            variables = Obj("Variable Storage", null, typeof(InMemoryVariableStorage)).GetComponent<InMemoryVariableStorage>();
            yarnRunner = Obj("Yarn Runner", null, typeof(DialogueRunner)).GetComponent<DialogueRunner>();
            // The Yarn project is created at run time with the single source script
            // "Dialogue/Nainai"; BuildPhone's extra runner reuses it.
            var project = ScriptableObject.CreateInstance<YarnProject>();
            project.sourceScripts = new[] { Resources.Load<TextAsset>("Dialogue/Nainai") };
            yarnRunner.yarnProject = project;
            yarnRunner.variableStorage = variables;
            yarnRunner.runSelectedOptionAsLine = true;
            // Created bare here; BuildServing wires Nainai to the chat and serving view.
            nainai = Obj("Nainai", null, typeof(NainaiAI)).GetComponent<NainaiAI>();
            // The bread template keeps its cube collider and sits under the inactive Prefabs.
            var bread = GameObject.CreatePrimitive(PrimitiveType.Cube);
            bread.name = "BreadTemplate";
            bread.transform.SetParent(prefabs, false);
            Obj("Resource Center", null, typeof(ResourceCenter)).GetComponent<ResourceCenter>().Bread = bread;
            Asset<Swarm.TubeTemplate>("Tube Template");

            // Runs inside the core because it needs the canvas, fader and yarnRunner created
            // above.
            BuildLevel();
        }

        /// <summary>
        /// Records the length in seconds for "event:/" plus the path, then makes a MusicObject
        /// whose _audio refers to that event. The title doubles as its own localisation term, and
        /// the author term is "Nainai".
        /// </summary>
        static MusicObject Music(string path, string title, float seconds)
        {
            FMODUnity.RuntimeManager.SetEventLength("event:/" + path, seconds);
            var music = Asset<MusicObject>(title, ("_audio", new FMODUnity.EventReference { Path = "event:/" + path }));
            music.title = new LocalizedString { mTerm = title };
            music.author = new LocalizedString { mTerm = "Nainai" };
            return music;
        }

        void BuildLevel()
        {
            var kitchen = Obj("Counter", root);
            // The starch object stands at (0.6, 0.9, 0.2) on the counter.
            levelObjects = new LevelConfigObjects
            {
                cuttingContainer = Obj("Cutting Container", kitchen.transform),
                noCuttingBoardObject = Obj("No Cutting Board", kitchen.transform),
                starch = Obj("Starch", kitchen.transform, new Vector3(0.6f, 0.9f, 0.2f)),
                yarnRunner = yarnRunner,
                fridgeCalendarImage = Obj("Fridge Calendar", canvas.transform, typeof(Image)).GetComponent<Image>(),
            };
            fridgeFoodContainer = Obj("Fridge Foods", root).transform;
            levelFoods = new[] { Obj("Level 1 Foods", prefabs).transform, Obj("Level 2 Foods", prefabs).transform };
            // The two levels differ in their clock values, start node, calendar term and food
            // prefab, and only level 2 has starch.
            levels = new[]
            {
                Asset<LevelConfig>("Level 1", ("month", 1), ("day", 22), ("hour", 18), ("min", 30), ("startNode", "Level1"),
                    ("calendar", new Localized { term = "Calendar/Level1" }), ("foodsPrefab", levelFoods[0]), ("hideCuttingBoard", false), ("hasStarch", false)),
                Asset<LevelConfig>("Level 2", ("month", 1), ("day", 23), ("hour", 12), ("min", 24), ("startNode", "Level2"),
                    ("calendar", new Localized { term = "Calendar/Level2" }), ("foodsPrefab", levelFoods[1]), ("hideCuttingBoard", false), ("hasStarch", true)),
            };

            // The transition overlay with its calendar image and any-key text starts hidden, as
            // does the demo end text.
            var transition = Obj("Transition", canvas.transform);
            transition.SetActive(false);
            var calendarImage = Obj("Transition Calendar", transition.transform, typeof(Image)).GetComponent<Image>();
            var anyKey = Obj("Any Key Text", transition.transform, typeof(TextMeshProUGUI));
            anyKey.GetComponent<TMP_Text>().text = "Press any key";
            var demoEnd = Obj("Demo End", canvas.transform, typeof(TextMeshProUGUI));
            demoEnd.GetComponent<TMP_Text>().text = "Thanks for playing";
            demoEnd.SetActive(false);

            // The level manager gets the fader, the fridge food container, the transition UI, the
            // demo end object and both level configs with their objects.
            Obj("Level Manager", null, typeof(LevelManager)).GetComponent<LevelManager>()
                .Set("cameraFader", fader).Set("fridgeFoodContainer", fridgeFoodContainer).Set("transitionUIContainer", transition)
                .Set("transitionCalendarImage", calendarImage).Set("anyKeyText", anyKey).Set("levelConfigs", levels)
                .Set("demoEndObject", demoEnd).Set("levelConfigObjects", levelObjects);

            var wallCalendar = Obj("Wall Calendar", root, new Vector3(-1.2f, 1.6f, 1f), typeof(BoxCollider), typeof(CalendarController));
            // The wall calendar gets three "Next Line" children, all inactive, and a next-day
            // button on the main canvas.
            var nextLines = new GameObject[3];
            for (int i = 0; i < nextLines.Length; i++)
            {
                nextLines[i] = Obj("Next Line " + (i + 1), wallCalendar.transform);
                nextLines[i].SetActive(false);
            }
            calendar = wallCalendar.GetComponent<CalendarController>();
            calendar.Set("nextLines", nextLines);
            calendar.nextDayButton = Obj("Next Day", canvas.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
        }
    }
}
