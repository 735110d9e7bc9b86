/*
 * Picks the current level from the save slot, builds it on load and drives the move to the next
 * level. Awake clamps the saved levelsPlayed to the kept configs, sets up that config, and moves
 * the children of its food prefab into the fridge container. LoadNextLevel raises and saves
 * levelsPlayed, then reloads the current build scene behind a fade and a calendar screen, so the
 * next Awake reads the new index. On the last level it shows the demo end screen instead.
 * SceneLoader supplies the held async load that the transition coroutine starts and finishes.
 */
using System;
using System.Collections;
using Cooking.MobileSim;
using Cyletix.Extensions;
using Cyletix.Runtime.Render;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Cooking
{
    public class LevelManager : MonoSingleton<LevelManager>
    {
        /// <summary>
        /// Wait and fade durations, in seconds, for the stages of DoLoadScene; the cal ones belong
        /// to the calendar screen.
        /// </summary>
        [SerializeField] protected float beforeFadeInWaitTime = 1f;
        [SerializeField] protected float fadeInTime = 1f;
        [SerializeField] protected float beforeCalFadeInWaitTime = 1f;
        [SerializeField] protected float calFadeInTime = 0.5f;
        [SerializeField] protected float afterCalChangeWaitTime = 2f;
        [SerializeField] protected float calFadeOutTime = 0.3f;
        [SerializeField] protected float afterCalFadeOutWaitTime = 2f;

        [SerializeField] protected CameraFader cameraFader;
        [SerializeField] protected int levelIndex;
        [SerializeField] protected Transform fridgeFoodContainer;
        [SerializeField] protected GameObject transitionUIContainer;
        [SerializeField] protected Image transitionCalendarImage;
        [SerializeField] private GameObject anyKeyText;
        [SerializeField] protected LevelConfig[] levelConfigs;
        [SerializeField] protected GameObject demoEndObject;
        [SerializeField] protected LevelConfigObjects levelConfigObjects;

        public float CurrentLevelTime => Time.timeSinceLevelLoad;

        public int CurrentLevelIndex => levelIndex;

        /// <summary>
        /// Counts the levels after the current one; with two configs it is 1 at index 0 and 0 at
        /// index 1.
        /// </summary>
        public int RemainLevelCount => levelConfigs.Length - levelIndex - 1;

        public LevelConfig CurrentLevelConfig => levelConfigs[levelIndex];
        public LevelConfig NextLevelConfig => levelConfigs.TryGet(levelIndex + 1);

        private void Awake( )
        {
            // Keeps only the first two configured levels, so at least two must be assigned or this
            // throws.
            levelConfigs = new[] { levelConfigs[0], levelConfigs[1] };
            // A levelsPlayed past the configs kept above (the level menu's third button stores 2)
            // plays the last level.
            levelIndex = Mathf.Min(GameManager.DataManager.GetCurrentSlot().levelsPlayed, levelConfigs.Length - 1);
            CurrentLevelConfig.Initialize();
            CurrentLevelConfig.SetupLevel(levelConfigObjects);
            // Empties the fridge container before the level's foods are moved into it, so no
            // earlier children remain beside them.
            GeneratorHelper.ClearChildren(fridgeFoodContainer);
            LoadFoods(CurrentLevelConfig.foodsPrefab);
        }

        private void Start( )
        {
            // Tells the NainaiAI singleton whether this is the final level, meaning no config
            // follows levelIndex.
            MonoSingleton<NainaiAI>.Instance.isLastLevel = RemainLevelCount == 0;
        }

        public void LoadNextLevel( )
        {
            // Only the saved counter rises here; levelIndex is unchanged, so during the transition
            // CurrentLevelConfig is still the level just finished and NextLevelConfig is the one
            // about to load.
            if (RemainLevelCount > 0)
            {
                GameManager.DataManager.GetCurrentSlot().levelsPlayed++;
                GameManager.DataManager.Save();
                // Reloads the same build scene; the new level comes from the saved counter that
                // the next Awake reads.
                LoadScene();
            } else
            {
                ShowEndUI();
            }
        }

        public Coroutine LoadScene( )
        {
            return StartCoroutine(DoLoadScene());
        }

        /// <summary>
        /// Starts the scene load with activation held and fades to 1. It shows the current level's
        /// calendar while fading back to 0, waits for Interact from any player, and swaps in the
        /// next level's calendar. It fades to 1 again and only then lets the loaded scene activate.
        /// </summary>
        private IEnumerator DoLoadScene( )
        {
            yield return SceneLoader.Instance.DoLoadSceneStart();
            yield return new WaitForSeconds(beforeFadeInWaitTime);
            yield return cameraFader.DoFadeTo(1f, fadeInTime);
            yield return new WaitForSeconds(beforeCalFadeInWaitTime);
            transitionCalendarImage.sprite = CurrentLevelConfig.calendar.Value<Sprite>();
            transitionUIContainer.SetActive(true);
            // Not awaited: the coroutine goes on to wait for input while this fade runs.
            cameraFader.FadeTo(0f, calFadeInTime);
            yield return new WaitUntil(( ) => RewiredHelper.GetButtonDownFromAllPlayer(CookAction.Interact));
            anyKeyText.SetActive(false);
            // NextLevelConfig is read only on this path, which LoadNextLevel takes only when a
            // later config exists.
            transitionCalendarImage.sprite = NextLevelConfig.calendar.Value<Sprite>();
            yield return new WaitForSeconds(afterCalChangeWaitTime);
            yield return cameraFader.DoFadeTo(1f, calFadeOutTime);
            transitionUIContainer.SetActive(false);
            yield return new WaitForSeconds(afterCalFadeOutWaitTime);
            yield return SceneLoader.Instance.DoLoadSceneEnd();
        }

        /// <summary>
        /// Loads a build index directly through SceneLoader, skipping the calendar transition and
        /// leaving the saved level counter unchanged.
        /// </summary>
        public Coroutine LoadScene(int index, float duration)
        {
            return SceneLoader.Instance.LoadScene(index, duration);
        }

        public DateTime GetCurrentTime( )
        {
            // In-game clock: the level's start time plus the seconds since the scene loaded; 90.5
            // s after load gives startTime plus 90,500 ms.
            return CurrentLevelConfig.startTime.AddMilliseconds(CurrentLevelTime * 1000f);
        }

        private void LoadFoods(Transform foodsPrefab)
        {
            var foodsContainer = GeneratorHelper.GenFromPrefab(foodsPrefab, fridgeFoodContainer);
            // Walks backwards because each SetParent removes a child from foodsContainer and
            // shifts the indices after it; passing false keeps each child's local pose, now
            // relative to fridgeFoodContainer.
            for (var i = foodsContainer.childCount - 1; i >= 0; i--)
            {
                foodsContainer.GetChild(i).SetParent(fridgeFoodContainer, false);
            }

            // Only the empty wrapper is destroyed; its children were moved out above.
            Destroy(foodsContainer.gameObject);
        }

        private void ShowEndUI( )
        {
            StartCoroutine(ShowEndUIEnum());
        }

        /// <summary>
        /// Fades to 1, enables the demo end object, then fades back to 0 over the calendar fade-in
        /// time.
        /// </summary>
        private IEnumerator ShowEndUIEnum( )
        {
            yield return cameraFader.DoFadeTo(1f, fadeInTime);
            demoEndObject.SetActive(true);
            yield return cameraFader.DoFadeTo(0f, calFadeInTime);
        }
    }
}
