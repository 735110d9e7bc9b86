// Stand-in for Mopsicus InfiniteScroll: InitData builds one row per item from Prefab under the ScrollRect's content,
// stacked from the top with the heights OnHeight gives, and lets OnFill fill each row.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Mopsicus.InfiniteScroll
{
    [RequireComponent(typeof(ScrollRect))]
    public class InfiniteScroll : MonoBehaviour
    {
        public GameObject Prefab;
        public Func<int, int> OnHeight;
        public Action<int, GameObject> OnFill;

        public void InitData(int count)
        {
            var content = GetComponent<ScrollRect>().content;
            float y = 0;
            for (int i = 0; i < count; i++)
            {
                var row = Instantiate(Prefab, content, false);
                var rect = (RectTransform)row.transform;
                float height = OnHeight(i);
                rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -y - height * (1 - rect.pivot.y));
                y += height;
                OnFill(i, row);
            }
            content.sizeDelta = new Vector2(content.sizeDelta.x, y);
        }
    }
}
