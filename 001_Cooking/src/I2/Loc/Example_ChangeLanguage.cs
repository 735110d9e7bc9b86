/*
 * Switches the active localization language; the fixed-name methods can be bound to UI events, and
 * each passes its name to SetLanguage, which changes the language only when the manager reports
 * having it.
 */
namespace I2.Loc
{
	using UnityEngine;


    /// <summary>
    /// This class contains examples of how to change the Current language
    /// </summary>
    public class Example_ChangeLanguage : MonoBehaviour
    {
        public void SetLanguage_English()
        {
            SetLanguage("English");
        }

        public void SetLanguage_French()
        {
            SetLanguage("French");
        }

        public void SetLanguage_Spanish()
        {
            SetLanguage("Spanish");
        }

        public void SetLanguage(string LangName)
        {
            // An unknown name leaves the current language unchanged.
            if (LocalizationManager.HasLanguage(LangName, true, true, true))
                LocalizationManager.CurrentLanguage = LangName;
        }
    }
}
