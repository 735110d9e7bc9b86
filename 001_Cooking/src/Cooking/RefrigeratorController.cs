/*
 * Runs the fridge as a four-state machine. ToggleDoor picks ToClose when the state is Open and
 * ToOpen otherwise. ToOpen opens the door and camera, and a 0.3-second timer moves on to Open.
 * ToClose closes them and sends every held food to its plate, and a 1-second timer moves on to
 * Close. In Open, clicks move foods between the fridge and the hand slots of a randomly chosen,
 * cloned template, and plated food from earlier visits comes back into the hand. On the first
 * opening only, isActivated and activeObjectsWhenReady follow whether any food is held.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using Cooking.Audio;
using DG.Tweening;
using Cyletix;
using RedBlueGames.LiteFSM;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace Cooking
{
    public class RefrigeratorController : WorldViewButton
    {
        /// <summary>
        /// Foods currently in the hand. Clicks and MoveBackToFridge fill it, and it is emptied when
        /// the door starts closing.
        /// </summary>
        protected List<IRefrigeratorFood> selectedFoods = new List<IRefrigeratorFood>();
        private static readonly int _DoorOpen = Animator.StringToHash("DoorOpen");

        /// <summary>
        /// True only in Open, so ToggleDoor during ToOpen or ToClose heads to ToOpen.
        /// </summary>
        protected bool IsOpen
        {
            get
            {
                return state.IsNow(RefrigeratorState.Open);
            }
        }

        /// <summary>
        /// Whether any food is held; it is only read in Open_Update during the first opening.
        /// </summary>
        protected CachedValue<bool> hasSelected = new CachedValue<bool>();

        [SerializeField] protected Animator animator;
        [SerializeField] protected GameObject door;
        [SerializeField] protected CinemachineVirtualCamera openVCam;
        [SerializeField] protected Transform fridgeContainer;
        [SerializeField] protected Transform foodContainer;
        [SerializeField] protected LayerMask openedCullingMask;

        [FormerlySerializedAs("activeObjectsWhenOpen")]
        [SerializeField]
        protected GameObject[] activeObjectsWhenReady;

        [SerializeField] protected GameObject foodSelectionRoot;

        [SerializeField] protected FoodSelectHelper<IRefrigeratorFood> foodSelectHelper;
        [SerializeField] protected RefrigeratorHandHelper refrigeratorHandHelper;
        [SerializeField] protected Transform stomachSpriteTrans;

        [SerializeField] protected AnnotationHelper annotationHelper;
        protected StateMachine<RefrigeratorState> state;
        /// <summary>
        /// Cloned on the first pick and then kept, so its used flags carry over between visits
        /// until foods are put back.
        /// </summary>
        [SerializeReference] protected HandSlotTemplate currentHandTemplate;
        [SerializeField] protected FoodPlacer[] plates;
        /// <summary>
        /// Cleared when the door first starts closing.
        /// </summary>
        protected bool isFirstOpen = true;
        protected Timer doorTimer;
        
        [SerializeField] protected InteractableData doorClosedInteractable;
        [SerializeField] protected InteractableData doorOpenedInteractable;
        [SerializeField] protected InteractableData foodChooseInteractable;

        /// <summary>
        /// Only false does anything. It jumps straight to Close, so ToClose_Enter and its
        /// ExitFridge do not run.
        /// </summary>
        public void SetActive(bool toActive)
        {
            if (!toActive)
            {
                state.ChangeState(RefrigeratorState.Close);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            state = new StateMachine<RefrigeratorState>(
                new State<RefrigeratorState>(RefrigeratorState.Close,
                    enter: Close_Enter),
                new State<RefrigeratorState>(RefrigeratorState.Open,
                    enter: Open_Enter,
                    update: Open_Update,
                    exit: Open_Exit),
                new State<RefrigeratorState>(RefrigeratorState.ToClose,
                    enter: ToClose_Enter),
                new State<RefrigeratorState>(RefrigeratorState.ToOpen,
                    enter: ToOpen_Enter)
            );
            foodContainer.parent = fridgeContainer;
            foodSelectHelper.onClick = HandleClickFood;
            // Maps a raycast hit to the food component on the collider that was hit.
            foodSelectHelper.getComponent = h => h.collider.GetComponent<IRefrigeratorFood>();
            foodSelectHelper.onHighlightChange = HandleHighlightFood;
        }

        void Start()
        {
            state.Start(RefrigeratorState.Close);
        }

        protected void Update()
        {
            // Set every frame, so the values written in Open_Enter and Open_Exit last only until
            // the next Update. Picking itself runs only inside Open_Update.
            foodSelectHelper.isActive = !InteractionManager.Instance.allBlocker.IsBlocked;
            state.Update();
        }

        protected override GameObject GetTarget()
        {
            return door;
        }

        public override void HandleClick()
        {
            ToggleDoor();
        }

        public override void SetHighlight(bool isHighlighting)
        {
            base.SetHighlight(isHighlighting);
            // The prompt is swapped for the current door state on highlight only, so the exit on
            // un-highlight gets the prompt that was entered even if the door changed meanwhile.
            if (isHighlighting) interactable = IsOpen ? doorOpenedInteractable : doorClosedInteractable;
        }
        
        void ToOpen_Enter(RefrigeratorState prevState)
        {
            foodSelectionRoot.SetActive(true);
            // isActivated is cleared on the first opening and is set again by Open_Update from
            // whether a food is held.
            if (isFirstOpen)
            {
                isActivated = false;
            }

            animator.SetBool(_DoorOpen, true);
            openVCam.gameObject.SetActive(true);
            // A door turned back before the last move ended drops that move's pending state.
            doorTimer?.Cancel();
            doorTimer = Timer.Register(0.3f, () =>
            {
                state.ChangeState(RefrigeratorState.Open);
            });
        }

        void ToClose_Enter(RefrigeratorState prevState)
        {
            foodSelectionRoot.SetActive(false);
            animator.SetBool(_DoorOpen, false);
            openVCam.gameObject.SetActive(false);
            // Runs before isFirstOpen is cleared and before Close, so foods land on plates as soon
            // as closing starts.
            ExitFridge();
            isFirstOpen = false;
            // This state is reached only from Open, where the opening timer has already fired.
            doorTimer = Timer.Register(1f, () =>
            {
                state.ChangeState(RefrigeratorState.Close);
            });
        }

        void Open_Enter(RefrigeratorState prevState)
        {
            foodSelectHelper.isActive = true;
            GameManager.Events.onOpenFridge?.Invoke();
            // Plated foods that came from single fridge items return to the hand, so another close
            // plates them again.
            MoveBackToFridge();
        }

        void Open_Exit(RefrigeratorState nextState)
        {
            foodSelectHelper.isActive = false;
            foreach (var g in activeObjectsWhenReady)
            {
                g.SetActive(false);
            }
        }

        void Open_Update()
        {
            foodSelectHelper.Update();

            // The change is consumed only while isFirstOpen holds. Once the door has closed, picks
            // no longer toggle these objects.
            if (isFirstOpen && hasSelected.HasUnhandledChangeThenHandleIt)
            {
                foreach (var g in activeObjectsWhenReady)
                {
                    g.SetActive(hasSelected.Curr);
                }

                isActivated = hasSelected.Curr;
            }
        }
        
        void HandleClickFood(IRefrigeratorFood food)
        {
            FoodConfig config = food.GetFoodConfig(); 
            // A food without a slot is in the fridge and is picked; one with a slot is in the hand
            // and is put back.
            if (food.GetCurrentSlot() == null)
            {
                var slotType = food.GetSlotType();
                if (currentHandTemplate == null)
                {
                    currentHandTemplate = refrigeratorHandHelper.Choose().Clone();
                }

                // Falls back through the type's chain when every exact slot is taken. If no slot
                // is free at all, the click stops with an exception.
                var slot = currentHandTemplate.FindSlot(slotType);

                if (slot == null)
                {
                    throw new Exception($"Can't find proper slot for {slotType}");
                }
                
                food.MoveToSlot(slot);
                selectedFoods.Add(food);
                hasSelected.Change(true);
                AudioManager.Play(config._plateSfx, food.GetTransform());
            }
            else
            {
                food.MoveBack();
                selectedFoods.Remove(food);
                hasSelected.Change(selectedFoods.Count > 0);
                AudioManager.Play(config._boardSfx, food.GetTransform());
            }
            
            annotationHelper.HideText();
            // Stomach width is the held count divided by 3, so 2 foods give 0.67 and 4 give 1.33,
            // tweened over 0.3 seconds with overshoot.
            stomachSpriteTrans.DOScaleX(selectedFoods.Count / 3f, 0.3f).SetEase(Ease.OutBack);
        }
        
        void HandleHighlightFood(IRefrigeratorFood curr, IRefrigeratorFood prev)
        {
            // The previous food's prompt is exited before the new one is entered, since both use
            // the same foodChooseInteractable.
            if (prev != null)
            {
                prev.SetHighlight(false);
                CursorUIController.Instance.ExitInteractable(foodChooseInteractable);
            }

            if (curr != null)
            {
                curr.SetHighlight(true);
                // The prompt reads "Choose" for a food still in the fridge and "Put back" for one
                // in the hand.
                foodChooseInteractable.interactGuide = curr.GetCurrentSlot() == null ? "Choose" : "Put back";
                CursorUIController.Instance.EnterInteractable(foodChooseInteractable);
                var fc = curr.GetFoodConfig();
                annotationHelper.ShowText(curr.GetCollider(), $"{fc.localizedName}", curr.GetAnnotationOffset());
            }
            else
            {
                annotationHelper.HideText();
            }
        }

        void Close_Enter(RefrigeratorState prevState)
        {
            GameManager.Events.onCloseFridge?.Invoke();
        }

        public void ToggleDoor()
        {
            bool toOpen = !IsOpen;
            state.ChangeState(toOpen ? RefrigeratorState.ToOpen : RefrigeratorState.ToClose);
        }

        void ExitFridge()
        {
            ViewsManager.Instance.ChangeView(ViewsManager.Instance.globalViewManager);
            // Each food is cloned onto the plate of its slot, and the fridge item keeps that slot.
            foreach (var food in selectedFoods)
            {
                food.MoveToPlate();
            }

            selectedFoods.Clear();
            // Iterating a Transform yields its direct children, so each object under the hand is
            // hidden.
            foreach (var t in refrigeratorHandHelper.handTrans)
            {
                ((Transform)t).gameObject.SetActive(false);
            }
        }

        void MoveBackToFridge()
        {
            // Matches are gathered first so that placers are not changed while their
            // CurrentFoodGroups is being looped over.
            List<FoodController> inFridge = new List<FoodController>();
            foreach (var placer in plates)
            {
                foreach (var group in placer.CurrentFoodGroups)
                {
                    if (group is FoodController fc)
                    {
                        // Plated food without an origin stays where it is.
                        if (fc.originRefrigeratorFood != null)
                        {
                            inFridge.Add(fc);
                        }
                    }
                }
            }

            foreach (var foodController in inFridge)
            {
                var originRefrigeratorFood = foodController.originRefrigeratorFood;
                var originTrans = originRefrigeratorFood.transform;
                var fcTrans = foodController.transform;
                // The fridge item takes the plated copy's world pose, so it reappears where the
                // food lay.
                originTrans.position = fcTrans.position;
                originTrans.rotation = fcTrans.rotation;
                foodController.RemoveFromPlacer();
                Destroy(foodController.gameObject);
                originRefrigeratorFood.gameObject.SetActive(true);
                // It keeps its old slot, so clicking it now puts it back and closing plates it
                // again.
                selectedFoods.Add(originRefrigeratorFood);
            }

            inFridge.Clear();
        }
    }
}
