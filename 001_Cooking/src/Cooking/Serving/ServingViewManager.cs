/*
 * Runs the serving and eating sequence for a finished dish. A state machine watches the food
 * placer, moving to Started once any food arrives. It moves to Half once the group count passes
 * foodCountToFinish or quick serve is on, and Half notifies NainaiAI and shows steam and
 * chopsticks. The first time the view becomes active, it evaluates the dish and blocks input while
 * moving the plate to the eating spot. It then removes rice in step with food taken off the
 * placer. Once the dish is empty and NainaiAI has stopped talking, it opens the phone's photo
 * picker, prints the chosen photo and loads the next level when it is placed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Cooking.MobileSim;
using Cooking.MobileSim.PhotosApp;
using Cooking.Phone;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Cyletix;
using Cyletix.Runtime.Prototype;
using RedBlueGames.LiteFSM;
using RedBlueGames.Tools.TextTyper;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using Cameras;

namespace Cooking.Serving
{
    public class ServingViewManager : BaseView
    {
        [SerializeField] protected GameObject servingResult;

        [SerializeField] protected GameObject screenshotUI;
        [SerializeField] protected TMP_Text servingResultTextComp;
        [SerializeField] protected FoodPlacer foodPlacer;
        [SerializeField] protected GameObject ricePotSteam;
        [SerializeField] protected GameObject riceBowlSteam;
        [SerializeField] protected GameObject foodPlateSteam;
        [SerializeField] protected GameObject chopsticks;
        [SerializeField] protected Transform eatingPlate;
        [SerializeField] protected Transform ricePlate;
        [SerializeField] protected GameObject[] rices;
        [SerializeField] protected NainaiAI nainaiAI;
        [SerializeField] protected Range foodEatTimesRange;
        [SerializeField] protected Range eatDurationRange;

        /// <summary>
        /// Evaluates on first read and caches the result; OnSetActive refreshes it when eating
        /// starts.
        /// </summary>
        public FoodEvaluation LastEvaluation {
            get => lastEvaluation ?? (lastEvaluation = foodPlacer.Evaluate());
        }

        protected FoodEvaluation lastEvaluation;
        /// <summary>
        /// Started moves to Half only when the group count exceeds this, so a value of 10 needs 11
        /// groups.
        /// </summary>
        [SerializeField] protected int foodCountToFinish = 10;
        protected StateMachine<ServingState> state;
        public Color[] colors;

        protected Coroutine runningCO;

        /// <summary>
        /// Keeps a second activation of the view from restarting the eating coroutine.
        /// </summary>
        protected bool eatingStarted;

        protected override void OnSetActive(bool toActive)
        {
            if (toActive)
            {
                if (eatingStarted)
                {
                    return;
                }
                lastEvaluation = foodPlacer.Evaluate();
                eatingStarted = true;
                StartCoroutine(StartEating());
            }
        }

        private void Start()
        {
            // Starts in Idle; Half is the only state with an enter action.
            state = new StateMachine<ServingState>(new IState<ServingState>[]
            {
                new State<ServingState>(ServingState.Idle, null, null, Idle_Update),
                new State<ServingState>(ServingState.Started, null, null, Started_Update),
                new State<ServingState>(ServingState.Half, Half_Enter, null, Half_Update),
                new State<ServingState>(ServingState.Done, null, null, Done_Update),
            }, ServingState.Idle);
        }

        private void Update()
        {
            state.Update();
        }

        private void Idle_Update()
        {
            // Idle leaves as soon as the placer holds any food.
            if (foodPlacer.HasFood)
            {
                state.ChangeState(ServingState.Started);
            }
        }

        private void Started_Update()
        {
            if (foodPlacer.CurrentFoodGroups.Count > foodCountToFinish || GameManager.GameConfig.quickServe)
            {
                state.ChangeState(ServingState.Half);
            }
        }

        private void Half_Enter(ServingState prevState)
        {
            NainaiAI.Instance.OnHalfServed();

            ricePotSteam.SetActive(true);
            riceBowlSteam.SetActive(true);
            foodPlateSteam.SetActive(true);

            chopsticks.SetActive(true);

            var pos = chopsticks.transform.position;
            // From() makes the chopsticks slide over 2 seconds from 0.4 lower on Z to their placed
            // position.
            chopsticks.transform.DOMoveZ(pos.z - 0.4f, 2.0f).From();
        }

        private void Half_Update()
        {
        }

        private void Done_Update()
        {
            
        }

        private IEnumerator StartEating()
        {
            // Wait to move position
            InteractionManager.Instance.allBlocker.Set(this);
            // Input stays blocked through the move, and eating mode is set before the block is
            // lifted.
            yield return ExitCooking();
            InteractionManager.Instance.isInEatingMode = true;
            InteractionManager.Instance.allBlocker.Unset(this);
            yield return PrepareEating();

            // Baseline count for the rice ratio; with zero groups, the inner branch can never run
            // because the current count cannot drop below it.
            int foodCount = foodPlacer.CurrentFoodGroups.Count;
            int riceCount = rices.Length;

            int riceIndex = 0;

            // Keeps polling while food remains or a drag is in progress, so the loop does not end
            // while an item is being dragged.
            while (foodPlacer.HasFood || InteractionManager.Instance.FoodMovingManager.IsDragging)
            {
                int currFoodCount = foodPlacer.CurrentFoodGroups.Count;
                int eatenFoodCount = foodCount - currFoodCount;
                // Rice is removed in proportion to the food eaten so far. Example: 5 rice and 10
                // groups gives a rate of 0.5; once 10 drops to 8, floor(2 * 0.5) = 1 rice has gone.
                float riceRate = (float)riceCount / foodCount;
                if (riceIndex < riceCount && currFoodCount < foodCount)
                {
                    // Target rice eaten minus the rice already gone, capped at what remains; 7
                    // eaten at rate 0.5 with 2 removed gives floor(3.5) - 2 = 1.
                    int nextEatenRiceCount = Mathf.FloorToInt(eatenFoodCount * riceRate) - riceIndex;
                    nextEatenRiceCount = Math.Min(nextEatenRiceCount, riceCount - riceIndex);
                    if (debug)
                        Debug.Log($"Eat {nextEatenRiceCount}");
                    for (int i = 0; i < nextEatenRiceCount; i++)
                    {
                        GeneratorHelper.UniversalDestroy(rices[riceIndex++]);
                    }
                }
                yield return new WaitForSeconds(0.5f);
            }
            // Any rice left by rounding is removed once the plate is empty.
            while (riceIndex < riceCount)
            {
                GeneratorHelper.UniversalDestroy(rices[riceIndex++]);
            }

            riceBowlSteam.GetComponent<ParticleSystem>().Stop();
            foodPlateSteam.GetComponent<ParticleSystem>().Stop();

            // Polls every half second until NainaiAI reports that its talking is done.
            while (!nainaiAI.isTalkingFinished)
            {
                yield return new WaitForSeconds(0.5f);
            }
            // Wait to the reaction of nainai to UI appears
            yield return new WaitForSeconds(3);
            SelectPhotoAndPrint();
        }

        private IEnumerator ExitCooking()
        {
            // Slides the placer 0.5 back over 1 second and hides it at the end, waiting for the
            // tween before switching views.
            yield return foodPlacer.transform.DOBlendableLocalMoveBy(new Vector3(0, 0, -0.5f), 1)
                .SetEase(Ease.InOutQuint)
                .OnComplete(() => foodPlacer.gameObject.SetActive(false))
                .WaitForCompletion();
            ViewsManager.Instance.ChangeView(ViewsManager.Instance.eatingViewManager, false);
            // Move foodPlacer to eating position
            foodPlacer.transform.position = eatingPlate.position;
            // The placer takes the plate's place, so the plate object itself is hidden.
            eatingPlate.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.5f);
            // Half a second later, the placer and rice plate reappear at the eating position.
            foodPlacer.gameObject.SetActive(true);
            ricePlate.gameObject.SetActive(true);
        }

        private IEnumerator PrepareEating()
        {
            // Both slide in from 0.6 along local X, the rice plate starting 0.3 seconds later; the
            // coroutine then waits 2.5 seconds.
            ricePlate.DOBlendableLocalMoveBy(new Vector3(0.6f, 0, 0), 1).From().SetEase(Ease.InOutQuint).SetDelay(0.3f);
            foodPlacer.transform.DOBlendableLocalMoveBy(new Vector3(0.6f, 0, 0), 1).From().SetEase(Ease.InOutQuint);
            
            // Wait to enter serving
            yield return new WaitForSeconds(2.5f);
        }
        
        private void SelectPhotoAndPrint()
        {
            // When a photo is chosen, input is blocked and the view switches to the refrigerator.
            // Timer.Register with 1 then prints the photo and subscribes HandlePhotoPlaced.
            MonoSingleton<PhoneController>.Instance.OpenPhotoSelectApp(photo =>
            {
                Debug.Log("Selected");
                InteractionManager.Instance.allBlocker.Set(this);
                MonoSingleton<ViewsManager>.Instance.ChangeView(MonoSingleton<ViewsManager>.Instance.refrigeratorViewManager, false);
                Timer.Register(1, () =>
                {
                    MonoSingleton<PhotoPrinter>.Instance.PrintPhoto(photo);
                    MonoSingleton<PhotoPrinter>.Instance.onPhotoPlaced += HandlePhotoPlaced;
                });
            });
        }

        /// <summary>
        /// Eats the dish without player input, repeating the moves of ExitCooking and PrepareEating
        /// inline, then taking random bites of rice or food.
        /// </summary>
        protected IEnumerator AutoEatCO()
        {
            InteractionManager.Instance.allBlocker.Set(this);
            yield return foodPlacer.transform.DOBlendableLocalMoveBy(new Vector3(0, 0, -0.5f), 1)
                .SetEase(Ease.InOutQuint)
                .OnComplete(() => foodPlacer.gameObject.SetActive(false))
                .WaitForCompletion();
            ViewsManager.Instance.ChangeView(ViewsManager.Instance.eatingViewManager, false);
            // Move foodPlacer to eating position
            foodPlacer.transform.position = eatingPlate.position;
            eatingPlate.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.5f);
            foodPlacer.gameObject.SetActive(true);
            ricePlate.gameObject.SetActive(true);
            ricePlate.DOBlendableLocalMoveBy(new Vector3(0.6f, 0, 0), 1).From().SetEase(Ease.InOutQuint).SetDelay(0.3f);
            foodPlacer.transform.DOBlendableLocalMoveBy(new Vector3(0.6f, 0, 0), 1).From().SetEase(Ease.InOutQuint);
            
            // Wait to enter serving
            yield return new WaitForSeconds(2.5f);
            IDraggable[] foodList = foodPlacer.CurrentFoodGroups.ToArray();
            int riceLength = rices.Length;
            int foodLength = foodList.Length;
            int currentRiceIndex = 0, currentFoodIndex = 0;

            // riceRate is the chance that a bite takes rice; 4 rice with eatTimes 6 gives 0.4, and
            // 13 food items give floor(13 / 6) = 2 per bite, never fewer than 1.
            float eatTimes = RandomHelper.Range(foodEatTimesRange);
            float riceRate = riceLength / (riceLength + eatTimes);
            int foodCountPerEat = Mathf.FloorToInt(foodLength / eatTimes);
            foodCountPerEat = Mathf.Max(1, foodCountPerEat);
            
            Debug.Log($"Food Count: {foodLength}, eatTimes: {eatTimes}, perEat: {foodCountPerEat}, rice rate: {riceRate}");
            
            while (currentFoodIndex < foodLength || currentRiceIndex < riceLength)
            {
                bool isRiceEat = RandomHelper.GetRandomRateResult(riceRate);
                bool hasMoreRice = currentRiceIndex < riceLength;
                // Rice is eaten once the food is gone, or by chance while rice remains; otherwise
                // a bite takes up to foodCountPerEat food items.
                if (currentFoodIndex >= foodLength || hasMoreRice && isRiceEat)
                {
                    EatFood(rices[currentRiceIndex]);
                    currentRiceIndex++;
                }
                else
                {
                    int currentEatCount = Mathf.Min(foodLength - currentFoodIndex, foodCountPerEat);
                    GameObject[] objs = new GameObject[currentEatCount];
                    for (int i = 0; i < currentEatCount; i++)
                    {
                        // Each placed item must be a FoodController here, or the cast throws.
                        objs[i] = ((FoodController)foodList[currentFoodIndex]).gameObject;
                        currentFoodIndex++;
                    }
                    EatFood(objs);
                }

                // Each steam effect stops as soon as its side is used up.
                if (currentRiceIndex == riceLength)
                {
                    riceBowlSteam.GetComponent<ParticleSystem>().Stop();
                }

                if (currentFoodIndex == foodLength)
                {
                    foodPlateSteam.GetComponent<ParticleSystem>().Stop();
                }

                // The pause between bites is drawn at random from eatDurationRange.
                yield return new WaitForSeconds(RandomHelper.Range(eatDurationRange));
            }

            yield return new WaitForSeconds(1);

            yield return new WaitUntil(() => nainaiAI.isTalkingFinished);
            yield return new WaitForSeconds(2);
            MonoSingleton<PhoneController>.Instance.OpenPhotoSelectApp(photo =>
            {
                Debug.Log("Selected");
                InteractionManager.Instance.allBlocker.Set(this);
                MonoSingleton<ViewsManager>.Instance.ChangeView(MonoSingleton<ViewsManager>.Instance.refrigeratorViewManager, false);
                Timer.Register(1, () =>
                {
                    MonoSingleton<PhotoPrinter>.Instance.PrintPhoto(photo);
                    MonoSingleton<PhotoPrinter>.Instance.onPhotoPlaced += HandlePhotoPlaced;
                });
            });
        }

        /// <summary>
        /// Both overloads play one eat effect per bite, however many objects the bite removes.
        /// </summary>
        protected void EatFood(GameObject obj)
        {
            MonoSingleton<EffectController>.Instance.PlayEatEffect();
            GeneratorHelper.UniversalDestroy(obj);
        }
            
        protected void EatFood(GameObject[] objs)
        {
            MonoSingleton<EffectController>.Instance.PlayEatEffect();
            foreach (var o in objs)
            {
                GeneratorHelper.UniversalDestroy(o);
            }
        }
        
        /// <summary>
        /// Unsubscribes itself first so it runs once per print, then loads the next level.
        /// </summary>
        protected void HandlePhotoPlaced() {
            PhotoPrinter.Instance.onPhotoPlaced -= HandlePhotoPlaced;
            MonoSingleton<LevelManager>.Instance.LoadNextLevel();
        }

        /// <summary>
        /// Hides the screenshot UI and waits a frame so it is left out of the capture, then saves a
        /// timestamped PNG in persistentDataPath. After another frame, it opens that folder and
        /// restores the UI.
        /// </summary>
        protected IEnumerator ScreenshotCO()
        {
            string screenshotPath = Path.Combine(Application.persistentDataPath, $"NainaisRecipe_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.png");
            screenshotUI.SetActive(false);
            yield return null;
            ScreenCapture.CaptureScreenshot(screenshotPath);
            yield return null;
            OpenInFileBrowser.Open(Application.persistentDataPath);
            screenshotUI.SetActive(true);
        }
    }
}
