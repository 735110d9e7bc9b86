// The Demo1 scene (build index 2): an InfiniteScroll filled with numbered rows, and a button back to build index 0.
using Mopsicus.InfiniteScroll;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.SceneBuilder;

namespace Host
{
    public static class Demo1Scene
    {
        public static void Build()
        {
            MainCamera(null, new Vector3(0, 1, -10));
            Obj("EventSystem", null, typeof(EventSystem));
            var canvas = Obj("Canvas", null, typeof(Canvas), typeof(GraphicRaycaster)).transform;

            // The row template lives under an inactive Prefabs object, so it stays hidden in the
            // scene while InfiniteScroll holds it as its Prefab.
            var prefabs = Obj("Prefabs");
            prefabs.SetActive(false);
            var row = Obj("Row", prefabs.transform, typeof(Image));
            var rowRect = (RectTransform)row.transform;
            // Each row anchors at the top centre and is 800 by 150.
            rowRect.anchorMin = rowRect.anchorMax = new Vector2(0.5f, 1);
            rowRect.sizeDelta = new Vector2(800, 150);
            Obj("Label", row.transform, typeof(Text));

            var scroll = Obj("Scroll", canvas, typeof(Image), typeof(ScrollRect), typeof(InfiniteScroll));
            ((RectTransform)scroll.transform).sizeDelta = new Vector2(800, 900);
            var content = (RectTransform)Obj("Content", scroll.transform, typeof(RectTransform)).transform;
            // Content is anchored and pivoted at the top centre, 800 wide with zero height, so it
            // hangs from the top of the 800 by 900 scroll view.
            content.anchorMin = content.anchorMax = content.pivot = new Vector2(0.5f, 1);
            content.sizeDelta = new Vector2(800, 0);
            scroll.GetComponent<ScrollRect>().content = content;
            scroll.GetComponent<InfiniteScroll>().Prefab = row;
            // Set returns the Demo1 component, which the button's listener captures below.
            var demo = Obj("Demo1", null, typeof(Demo1)).GetComponent<Demo1>().Set("Scroll", scroll.GetComponent<InfiniteScroll>()).Set("Count", 20);

            var button = Obj("Switch Scene", canvas, typeof(Image), typeof(Button));
            ((RectTransform)button.transform).anchoredPosition = new Vector2(700, -400);
            // The listener calls SceneLoad on that captured component with build index 0.
            button.GetComponent<Button>().onClick.AddListener(() => demo.SceneLoad(0));
        }
    }
}
