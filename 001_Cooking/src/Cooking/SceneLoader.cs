/*
 * Runs scene loads behind a camera fade. A load is split into DoLoadSceneStart, which begins an
 * async load with activation held, and DoLoadSceneEnd, which releases activation and waits for the
 * load to finish. Both share asyncOpt, so End needs a Start before it. DoLoadScene chains the two
 * around a fade, and isLoading makes a second call during a load end at once. LevelManager calls
 * the two halves directly with its own fades. On start the screen is set fully faded and then
 * fades back to 0.
 */
using System.Collections;
using Cyletix.Runtime.Render;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cooking
{
    public class SceneLoader : MonoSingleton<SceneLoader>
    {
        [SerializeField] protected CameraFader cameraFader;
        private AsyncOperation asyncOpt;
        private bool isLoading;

        private void Awake( )
        {
        }

        private void Start( )
        {
            // Starts fully faded at once, then after 0.5 s fades to 0 over 2 s.
            cameraFader.FadeTo(1f, 0);
            Timer.Register(0.5f, ( ) =>
            {
                cameraFader.FadeTo(0, 2f);
            });
        }

        public Coroutine LoadScene(float duration = 1f)
        {
            var currentIndex = GetCurrentSceneIndex();
            return StartCoroutine(DoLoadScene(currentIndex, duration));
        }

        public Coroutine LoadScene(int index, float duration)
        {
            return StartCoroutine(DoLoadScene(index, duration));
        }

        public IEnumerator DoLoadSceneStart( )
        {
            return DoLoadSceneStart(GetCurrentSceneIndex());
        }

        public IEnumerator DoLoadSceneStart(int sceneIndex)
        {
            asyncOpt = SceneManager.LoadSceneAsync(sceneIndex);
            // Held back so the new scene loads but does not replace the current one until
            // DoLoadSceneEnd.
            asyncOpt.allowSceneActivation = false;
            yield return null;
        }

        public IEnumerator DoLoadSceneEnd( )
        {
            // Unity keeps isDone false while activation is held, so activation must be allowed
            // before the wait below.
            asyncOpt.allowSceneActivation = true;
            while (!asyncOpt.isDone)
            {
                yield return null;
            }

            yield return null;
        }

        private IEnumerator DoLoadScene(int sceneIndex, float duration = 1f)
        {
            // A call made while another load is running ends at once without loading anything.
            if (isLoading)
            {
                yield break;
            }

            isLoading = true;
            yield return DoLoadSceneStart(sceneIndex);
            cameraFader.FadeTo(1f, duration);
            // Waits for the fade to reach 1, then one more second, before the loaded scene
            // activates.
            yield return new WaitUntil(( ) => cameraFader.fade >= 1);
            yield return new WaitForSeconds(1f);
            yield return DoLoadSceneEnd();
            isLoading = false;
        }

        public static int GetCurrentSceneIndex( )
        {
            return SceneManager.GetActiveScene().buildIndex;
        }
    }
}
