using System.Collections.Generic;
using UnityEngine;

namespace Cooking.BetterOutline
{
    /// <summary>
    /// The camera that draws outlines around the renderer objects registered with it.
    /// </summary>
    public class OutlineCamera : MonoSingleton<OutlineCamera>
    {
        protected readonly HashSet<GameObject> outlined = new HashSet<GameObject>();

        public void SetOutline(GameObject target, bool toOutline)
        {
            if (toOutline)
                outlined.Add(target);
            else
                outlined.Remove(target);
        }
    }
}
