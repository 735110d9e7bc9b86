/*
 * Asset holding the localized rotation guide line that ThinkingController shows.
 */
using UnityEngine;
using I2.Loc;

namespace Cooking.HoverStories
{
    [CreateAssetMenu(fileName = "Thoughts", menuName = "Cooking/Thoughts", order = 0)]
    public class Thoughts : ScriptableObject
    {
        public LocalizedString foodDraggingRotateGuide;
    }
}
