using System;
using I2.Loc;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Cooking
{
    /// <summary>
    /// An asset that changes with the language: the I2 term's translation is the asset's path
    /// under Resources.
    /// </summary>
    [Serializable]
    public class Localized
    {
        public string term;

        public T Value<T>() where T : Object => Resources.Load<T>(LocalizationManager.GetTranslation(term));
    }
}
