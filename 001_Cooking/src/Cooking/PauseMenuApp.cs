/*
 * Pause menu whose buttons resume play, restart the current scene, go to build index 0, or reset
 * the save slot and restart. Each load uses a 0.5 s fade. Opening and closing set both the app's
 * IsActivated flag and this component's enabled state.
 */
using Cooking.MobileSim;
using UnityEngine;
using UnityEngine.UI;

namespace Cooking
{
    public class PauseMenuApp : BaseApp
    {
        [SerializeField]
        protected Button resumeButton;
        [SerializeField]
        protected Button restartButton;
        [SerializeField]
        protected Button mainMenuButton;
        [SerializeField]
        protected Button resetSave;

        protected override void OnSetActivated(bool toActive)
        {
        }

        private void Start( )
        {
            resumeButton.onClick.AddListener(HandleResume);
            restartButton.onClick.AddListener(HandleRestart);
            mainMenuButton.onClick.AddListener(HandleMainMenu);
            resetSave.onClick.AddListener(HandleResetSave);
        }

        private void HandleResume( )
        {
            CloseApp();
        }

        private void HandleRestart( )
        {
            SceneLoader.Instance.LoadScene(0.5f);
        }

        private void HandleMainMenu( )
        {
            // Goes to build index 0 through LevelManager, which leaves the saved level counter as
            // it is.
            LevelManager.Instance.LoadScene(0, 0.5f);
        }

        private void HandleResetSave( )
        {
            // The slot is reset and written before the reload, so the reloaded scene reads the
            // reset slot.
            GameManager.DataManager.GetCurrentSlot().Reset();
            GameManager.DataManager.Save();
            SceneLoader.Instance.LoadScene(0.5f);
        }

        public void OpenApp( )
        {
            IsActivated = true;
            enabled = true;
        }

        public void CloseApp( )
        {
            IsActivated = false;
            enabled = false;
        }
    }
}
