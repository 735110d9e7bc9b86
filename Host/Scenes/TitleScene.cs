// The title scene (build index 0): title, level menu, credits posters and language buttons, as the game's scene holds them.
using Cooking;
using Cooking.Audio;
using Cyletix;
using Cyletix.Runtime.Render;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.SceneBuilder;

namespace Host
{
    /// <summary>
    /// Builds the title scene from code: one camera serves as both focus and cursor camera, four UI
    /// panels sit left to right on a canvas, and three posters stand in the world.
    /// </summary>
    public static class TitleScene
    {
        public static void Build()
        {
            // The camera is 10 units back at height 1, facing the posters at z 0.
            var camera = MainCamera(null, new Vector3(0, 1, -10));
            // The fader's material uses the Hidden/CameraFade shader, found by name at runtime;
            // the scene loader gets this fader.
            var fader = camera.gameObject.AddComponent<CameraFader>().Set("material", new Material(Shader.Find("Hidden/CameraFade")));
            Obj("SceneLoader", null, typeof(SceneLoader)).GetComponent<SceneLoader>().Set("cameraFader", fader);
            Obj("AudioManager", null, typeof(AudioManager));
            // The cursor transform sits 1 unit in front of the camera.
            var cursor = Obj("Cursor", null, new Vector3(0, 1, -9));
            Obj("CursorManager", null, typeof(BaseCursorManager)).GetComponent<BaseCursorManager>()
                .Set("focusCamera", camera).Set("cursorCamera", camera).Set("cursorTrans", cursor.transform);
            // The UI buttons need an event system to receive clicks.
            Obj("EventSystem", null, typeof(EventSystem));

            var canvas = Obj("Canvas", null, typeof(Canvas), typeof(GraphicRaycaster)).transform;
            // Each Panel call adds 450 to x before placing, so panels land at -675, -225, 225 and
            // 675; it resets y, and each Btn subtracts 120 first, so a panel's buttons fall at
            // -120, -240, -360 and so on.
            float x = -1125, y = 0;
            T Panel<T>(string name) where T : Component
            {
                var panel = Obj(name, canvas, typeof(RectTransform), typeof(T));
                ((RectTransform)panel.transform).anchoredPosition = new Vector2(x += 450, 300);
                y = 0;
                return panel.GetComponent<T>();
            }
            Button Btn(string name, Transform parent)
            {
                var b = Obj(name, parent, typeof(Image), typeof(Button));
                ((RectTransform)b.transform).anchoredPosition = new Vector2(0, y -= 120);
                return b.GetComponent<Button>();
            }
            var title = Panel<TitleController>("Title");
            title.Set("startButton", Btn("Start", title.transform)).Set("exitButton", Btn("Exit", title.transform)).Set("toggleLangButton", Btn("ToggleLang", title.transform));
            var levels = Panel<LevelMenuController>("LevelMenu");
            // Each pair names the controller field and the button object; all four buttons go on
            // the level menu panel.
            foreach (var (field, name) in new[] { ("level1", "Level 1"), ("level2", "Level 2"), ("level3", "Level 3"), ("clear", "Clear") })
                levels.Set(field, Btn(name, levels.transform));
            ((Button)levels.Get("level3")).gameObject.SetActive(false); // the game has two levels
            var languages = Panel<Example_ChangeLanguage>("Languages");
            Btn("English", languages.transform).onClick.AddListener(languages.SetLanguage_English);
            Btn("French", languages.transform).onClick.AddListener(languages.SetLanguage_French);
            Btn("Spanish", languages.transform).onClick.AddListener(languages.SetLanguage_Spanish);

            var credits = Panel<CreditsController>("Credits");
            var text = Obj("Credits Text", credits.transform, typeof(TextMeshProUGUI)).GetComponent<TMP_Text>();
            credits.Set("backButton", Btn("Back", credits.transform)).Set("textComp", text);
            text.rectTransform.anchoredPosition = new Vector2(0, -400);
            text.rectTransform.sizeDelta = new Vector2(400, 300);
            // One blank 100-by-100 sprite is shared by every poster.
            var sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
            var posters = new[] { "Nainai's Recipe (a cooking game)", "Code (Cyletix)", "Thanks for playing (and cooking)" };
            for (int i = 0; i < posters.Length; i++)
            {
                // Posters stand at x -2, 0 and 2; sortingOrder i draws later posters over earlier
                // ones.
                var poster = Obj("Poster " + (i + 1), null, new Vector3(2 * i - 2, 1, 0), typeof(SpriteRenderer), typeof(BoxCollider), typeof(PosterController));
                poster.layer = 24;
                poster.GetComponent<SpriteRenderer>().sprite = sprite;
                poster.GetComponent<SpriteRenderer>().sortingOrder = i;
                poster.GetComponent<PosterController>().text = posters[i];
            }
        }
    }
}
