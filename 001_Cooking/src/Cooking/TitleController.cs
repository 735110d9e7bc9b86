/*
 * Title-screen buttons. Start asks the scene loader for scene 1 with a 0.5 argument, exit quits
 * the application, and the language button switches between en-US and zh-CN.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cooking
{
    public class TitleController : MonoBehaviour
    {
        [SerializeField] protected Button startButton;
        [SerializeField] protected Button exitButton;
        [SerializeField] protected Button toggleLangButton;
        private void Start()
        {
            startButton.onClick.AddListener(HandleStart);
            exitButton.onClick.AddListener(HandleExit);
            toggleLangButton.onClick.AddListener(HandleToggleLang);
        }

        private void HandleStart()
        {
            SceneLoader.Instance.LoadScene(1, 0.5f);
        }

        private void HandleExit()
        {
            Application.Quit();
        }
        
        private void HandleToggleLang()
        {
            // Any language other than en-US, including a language not listed here, switches to
            // en-US.
            I2.Loc.LocalizationManager.CurrentLanguageCode = I2.Loc.LocalizationManager.CurrentLanguageCode == "en-US" ? "zh-CN" : "en-US";
        }
    }
}
