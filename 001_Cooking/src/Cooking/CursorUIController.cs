/*
 * Turns player input into cursor visuals and per-button interaction events for whatever the cursor
 * is over. Interactables register through EnterInteractable and ExitInteractable into a dictionary
 * that holds one entry per button. A five-state machine for the left button turns presses into
 * short press, long press and drag events. These are written to each interactable's
 * isInteractingThisFrame and to the frame flags. Initialize must run before Update, because it
 * creates the dictionary and state machine and sets the static Instance. Update runs once per
 * frame: it clears the frame flags, samples input, advances the machine, then redraws the rings,
 * temperature lines and sprites.
 */
using System;
using System.Collections.Generic;
using Cyletix;
using Cyletix.Prototype;
using RedBlueGames.LiteFSM;
using Shapes;
using UnityEngine;
using State = RedBlueGames.LiteFSM.State<Cooking.ButtonState>;
using StateMachine = RedBlueGames.LiteFSM.StateMachine<Cooking.ButtonState>;

namespace Cooking
{
    [Serializable]
    public class CursorUIController
    {
        /// <summary>
        /// Layers the temperature raycast looks at; DetectTemperature chooses the temperature
        /// source by which of these layers was hit.
        /// </summary>
        private const int LiquidMediumLayer = Layers.Water;
        private const int FryPanLayer = Layers.PanColliderForFood;
        private const int CookingFoodLayer = Layers.Food;
        private const int MiddleAxisActionId = CookAction.RotateY;

        [SerializeField] protected bool debug;

        [SerializeField] protected SpriteRenderer handRenderer;
        [SerializeField] protected Sprite normalCursor;
        [SerializeField] protected Disc holdingRing;
        [SerializeField] protected Disc clickRing;
        [SerializeField] protected IntervalChecker tempSensorInterval;
        [SerializeField] protected SpriteRenderer chopsticksRenderer;
        [SerializeField] protected Sprite chopsticksHoverCursor;
        [SerializeField] protected Sprite chopsticksActiveCursor;
        [SerializeField] protected Line[] tempLines;
        [SerializeField] protected Gradient tempToColorGradient;
        [SerializeField] protected AnimationCurve tempToAlphaCurve;

        [SerializeField] protected string leftButtonActionName = "Pick";
        [SerializeField] protected string rightButtonActionName = "Unfocus";

        /// <summary>
        /// Seconds the button must be held before a hold target fires; also the time the hold ring
        /// takes to fill.
        /// </summary>
        [SerializeField] protected float longPressMinDuration = 0.5f;
        /// <summary>
        /// Screen pixels the cursor must move away from the press point before a drag begins.
        /// </summary>
        [SerializeField] protected int startDraggingMovingPx = 10;
        /// <summary>
        /// Temperature span that DetectTemperature maps through InverseLerp to the 0 to 1 value
        /// driving the temperature lines.
        /// </summary>
        [SerializeField] protected Cyletix.Range tempRange = new(10, 250);
        /// <summary>
        /// Set by Initialize, so it points at the last controller that was initialized.
        /// </summary>
        public static CursorUIController Instance;
        protected float tempPercent;

        /// <summary>
        /// At most one interactable per button; a later EnterInteractable for the same button
        /// replaces the earlier one.
        /// </summary>
        protected Dictionary<OperationButton, InteractableData> interactables;
        protected StateMachine leftButtonState;
        protected bool isLongPressThisFrame;
        protected bool isShortPressThisFrame;
        protected bool isDragStartThisFrame;
        protected bool isDragEndThisFrame;
        protected float holdingTime;
        /// <summary>
        /// Runs the click ring animation from 0 to 1 after each click.
        /// </summary>
        protected readonly SmoothDamper clickRingDamper;
        /// <summary>
        /// True when the click hit no left-button target; the ring then plays at 30% of its normal
        /// size.
        /// </summary>
        protected bool isFakeClick;
        protected bool needUpdateHandCursor;
        protected Vector2 downPosition;
        /// <summary>
        /// Set when a short press was already reported on press, so the release does not report it
        /// a second time.
        /// </summary>
        protected bool alreadyPressed;
        protected bool canLongPress;
        protected bool canDrag;
        /// <summary>
        /// Water, food, fry pan and the pan's food collider: the layers the temperature raycast can
        /// hit.
        /// </summary>
        protected int hasTempLayerMask = LayerMaskHelper.Add(1 << LiquidMediumLayer,
            1 << CookingFoodLayer, 1 << Layers.FryPan, 1 << FryPanLayer);

        public CursorUIController()
        {
            clickRingDamper = new SmoothDamper(0.3f);
        }

        public void Initialize()
        {
            Instance = this;
            interactables = new Dictionary<OperationButton, InteractableData>();
            // Every state has enter and update handlers; only Drag has an exit handler, which is
            // where the drag end is reported.
            leftButtonState = new StateMachine(new State[]
            {
                new State(ButtonState.Normal, Normal_Enter, null,
                    Normal_Update, null, null),
                new State(ButtonState.Hover, Hover_Enter, null,
                    Hover_Update, null, null),
                new State(ButtonState.Down, Down_Enter, null,
                    Down_Update, null, null),
                new State(ButtonState.DownLong, DownLong_Enter, null,
                    DownLong_Update, null, null),
                new State(ButtonState.Drag, Drag_Enter, Drag_Exit,
                    Drag_Update, null, null),
            });
            leftButtonState.Start(ButtonState.Normal);
        }

        public void Update()
        {
            // Per-frame results are cleared before the state machine runs, so they only reflect
            // this frame and stay readable until the next Update.
            isDragStartThisFrame = false;
            isDragEndThisFrame = false;
            isLongPressThisFrame = false;
            isShortPressThisFrame = false;
            
            if (interactables.ContainsKey(OperationButton.Left))
            {
                interactables[OperationButton.Left].isInteractingThisFrame = false;
            }

            if (interactables.ContainsKey(OperationButton.LeftHold))
            {
                interactables[OperationButton.LeftHold].isInteractingThisFrame = false;
            }

            if (interactables.ContainsKey(OperationButton.Right))
            {
                // The right and middle buttons have no states; they report straight from this
                // frame's input, as a right-button press or any non-zero middle axis value.
                interactables[OperationButton.Right].isInteractingThisFrame = CookInput.Player.GetButtonDown(rightButtonActionName);
            }
            if (interactables.ContainsKey(OperationButton.Middle))
            {
                interactables[OperationButton.Middle].isInteractingThisFrame =
                    CookInput.Player.GetAxis(MiddleAxisActionId) != 0;
            }
            leftButtonState.Update();
            UpdateHoldRing();
            UpdateClickRing();
            // Temperature raycasts run only when the interval checker fires, not on every frame.
            if (tempSensorInterval.Check(Time.deltaTime))
            {
                DetectTemperature();
            }

            // Sprite swaps are batched: state changes and enter or exit calls only set the flag,
            // and the sprites are redrawn once here.
            if (needUpdateHandCursor)
            {
                UpdateHandRenderer();
                needUpdateHandCursor = false;
            }
        }

        public void LateUpdate()
        {
            leftButtonState.LateUpdate();
        }

        protected void UpdateHandRenderer()
        {
            // DownLong and Drag have no case, so they keep whatever sprites were set before.
            switch (leftButtonState.CurrentStateID)
            {
                case ButtonState.Normal:
                    handRenderer.sprite = normalCursor;
                    chopsticksRenderer.sprite = chopsticksHoverCursor;
                    break;
                case ButtonState.Hover:
                    handRenderer.sprite = interactables[OperationButton.Left].defaultCursor;
                    chopsticksRenderer.sprite = chopsticksHoverCursor;
                    break;
                case ButtonState.Down:
                    handRenderer.sprite = interactables[OperationButton.Left].activeCursor;
                    chopsticksRenderer.sprite = chopsticksActiveCursor;
                    break;
            }
        }

        protected void UpdateClickRing()
        {
            if (!clickRingDamper.IsCompleted)
            {
                if (clickRingDamper.IsReseted)
                {
                    clickRing.enabled = true;
                }

                var  progress = clickRingDamper.Update();
                // As progress goes from 0 to 1, the ring grows from radius 0 to 100 and thins from
                // thickness 10 to 0. For example, progress 0.5 gives radius 50 and thickness 5, or
                // 15 and 1.5 for a fake click.
                clickRing.Thickness = (1 - progress) * 10 * (isFakeClick ? 0.3f : 1);
                clickRing.Radius = progress * 100 * (isFakeClick ? 0.3f : 1);
                if (clickRingDamper.IsCompleted)
                {
                    clickRing.enabled = false;
                }
            }
        }

        protected void UpdateHoldRing()
        {
            if (canLongPress && holdingTime > 0.05f && interactables.ContainsKey(OperationButton.LeftHold))
            {
                // The arc grows with hold time and reaches 370 degrees at longPressMinDuration;
                // for example, 0.25 s out of 0.5 s gives -185 degrees. Holds under 0.05 s keep it
                // empty, so quick clicks do not flash the ring.
                holdingRing.AngRadiansEnd = -Mathf.Deg2Rad * holdingTime / longPressMinDuration * 370;
            }
            else
            {
                holdingRing.AngRadiansEnd = 0;
            }
        }
        private void Normal_Enter(ButtonState prevState)
        {
            holdingTime = 0;
            needUpdateHandCursor = true;
        }

        private void Normal_Update()
        {
            isDragEndThisFrame = false;
            if (interactables.ContainsKey(OperationButton.Left))
            {
                leftButtonState.ChangeState(ButtonState.Hover);
            }
            else if (CookInput.Player.GetButtonDown(leftButtonActionName))
            {
                // A click over nothing still plays a quicker ring, shrunk by isFakeClick, as
                // feedback.
                clickRingDamper.Reset(0, 1, 0.05f);
                isFakeClick = true;
            }
        }

        private void Hover_Enter(ButtonState prevState)
        {
            holdingTime = 0;
            needUpdateHandCursor = true;
        }

        private void Hover_Update()
        {
            if (!interactables.ContainsKey(OperationButton.Left))
            {
                leftButtonState.ChangeState(ButtonState.Normal);
            }
            else if (CookInput.Player.GetButtonDown(leftButtonActionName))
            {
                isFakeClick = false;
                clickRingDamper.Reset(0, 1, 0.1f);
                leftButtonState.ChangeState(ButtonState.Down);
            }
        }

        private void Down_Enter(ButtonState prevState)
        {
            // Remembers the press point so Down_Update can measure the drag distance from it.
            downPosition = BaseCursorManager.screenPosition;
            handRenderer.sprite = interactables[OperationButton.Left].defaultCursor;
            holdingTime = 0;
            alreadyPressed = false;
            canLongPress = interactables.ContainsKey(OperationButton.LeftHold);
            canDrag = interactables.ContainsKey(OperationButton.LeftDrag);
            // With no hold or drag target the press cannot turn into anything else, so it is
            // reported on press rather than on release.
            if (!canLongPress && !canDrag)
            {
                alreadyPressed = true;
                isShortPressThisFrame = true;
                interactables[OperationButton.Left].isInteractingThisFrame = true;
            }
        }

        private void Down_Update()
        {
            holdingTime += Time.unscaledDeltaTime;
            // Drag is tested before long press, so moving past the threshold wins even in a frame
            // where the hold time was also reached.
            if (canDrag && Vector2.Distance(downPosition, BaseCursorManager.screenPosition) > startDraggingMovingPx)
            {
                leftButtonState.ChangeState(ButtonState.Drag);
            }
            else if (canLongPress && holdingTime >= longPressMinDuration)
            {
                leftButtonState.ChangeState(ButtonState.DownLong);
            }
            else if (CookInput.Player.GetButtonUp(leftButtonActionName))
            {
                // A release before the hold time or drag distance is reached counts as a short
                // press, unless Down_Enter already reported it.
                if (!alreadyPressed)
                {
                    isShortPressThisFrame = true;
                    interactables[OperationButton.Left].isInteractingThisFrame = true;
                }

                ChooseToEnterNormalOrHover();
            }
        }

        private void DownLong_Enter(ButtonState prevState)
        {
            isLongPressThisFrame = true;
            // Long press fires once on entry, not on release; a hold target that left while the
            // button was down gets nothing.
            if (interactables.ContainsKey(OperationButton.LeftHold))
            {
                interactables[OperationButton.LeftHold].isInteractingThisFrame = true;
            }
        }

        private void DownLong_Update()
        {
            holdingTime += Time.unscaledDeltaTime;
            if (CookInput.Player.GetButtonUp(leftButtonActionName))
            {
                ChooseToEnterNormalOrHover();
            }
        }

        private void Drag_Enter(ButtonState prevState)
        {
            isDragStartThisFrame = true;
            if (interactables.ContainsKey(OperationButton.LeftDrag))
            {
                // Update never clears the LeftDrag flag, so it stays true for the whole drag until
                // Drag_Exit clears it.
                interactables[OperationButton.LeftDrag].isInteractingThisFrame = true;
            }
        }

        private void Drag_Exit(ButtonState nextState)
        {
            isDragEndThisFrame = true;    
            if (interactables.ContainsKey(OperationButton.LeftDrag))
            {
                interactables[OperationButton.LeftDrag].isInteractingThisFrame = false;
            }
        }

        private void Drag_Update()
        {
            if (CookInput.Player.GetButtonUp(leftButtonActionName))
            {
                ChooseToEnterNormalOrHover();
            }
        }

        private void ChooseToEnterNormalOrHover()
        {
            // After a release, goes back to Hover if a left target is still registered, otherwise
            // to Normal.
            leftButtonState.ChangeState(interactables.ContainsKey(OperationButton.Left)
                ? ButtonState.Hover
                : ButtonState.Normal);
        }

        protected void DetectTemperature()
        {
            float temperature=0;
            bool canUseChopsticks = false;
            // Temperature shows only when the current left target allows chopsticks and the
            // raycast hits one of the handled layers; otherwise the hand stays visible and the
            // lines are hidden.
            if (interactables.ContainsKey(OperationButton.Left) && interactables[OperationButton.Left].canUseChopsticks)
            {
                if (BaseCursorManager.Instance.Raycast(out var hit, hasTempLayerMask))
                {
                    int layer = hit.collider.gameObject.layer;
                    if (layer == LiquidMediumLayer)
                    {
                        canUseChopsticks = true;
                        temperature = hit.collider.GetComponent<Liquid>().temperature;
                    }else if (layer == CookingFoodLayer)
                    {
                        var foodController = hit.rigidbody.GetComponent<FoodController>();
                        temperature = foodController.foodState.temperature;
                        // Food allows chopsticks when its temperature is above 30 or its ripeness
                        // above 0.6, or failing both, when it sits on an object tagged FryPan. A
                        // hit on Layers.FryPan matches no branch here and leaves chopsticks off.
                        canUseChopsticks = temperature > 30 || foodController.foodState.ripe > 0.6f;
                        if (!canUseChopsticks && foodController.currentPlacer)
                        {
                            canUseChopsticks = foodController.currentPlacer.CompareTag(Tags.FryPan);
                        }
                    }else if (layer == FryPanLayer)
                    {
                        canUseChopsticks = true;
                        temperature = hit.rigidbody.GetComponent<FryPanController>().temperature;
                    }
                }
            }

            handRenderer.enabled = !canUseChopsticks;
            chopsticksRenderer.enabled = canUseChopsticks;
            if (canUseChopsticks)
            {
                // One percentage drives the colour, the alpha and the line length, because each
                // line is scaled along X by that percentage.
                tempPercent = tempRange.InverseLerp(temperature);
                var color = tempToColorGradient.Evaluate(tempPercent);
                color.a = tempToAlphaCurve.Evaluate(tempPercent);
                var longScale = new Vector3(tempPercent, 1, 1);
                foreach (var tempLine in tempLines)
                {
                    tempLine.enabled = true;
                    tempLine.Color = color;
                    tempLine.transform.localScale = longScale;
                }
            }
            else
            {
                foreach (var tempLine in tempLines)
                {
                    tempLine.enabled = false;
                }
            }
        }

        public void EnterInteractable(InteractableData interactableData)
        {
            var buttonType = interactableData.buttonType;
            // Replaces any earlier entry for this button and clears the new entry's frame flag, so
            // a leftover true is not read.
            interactables[buttonType] = interactableData;
            interactableData.isInteractingThisFrame = false;
            UpdateInteractionRenderer(buttonType);
        }

        public void ExitInteractable(InteractableData interactableData)
        {
            var buttonType = interactableData.buttonType;
            if (!interactables.TryGetValue(buttonType, out var value))
            {
                return;
            }

            // Only the registered object can clear its button; an exit from an interactable that
            // was already replaced is ignored.
            if (value != interactableData)
            {
                return;
            }

            interactables.Remove(buttonType);
            if (value.buttonType == OperationButton.Left)
            {
                // Losing the left target during a press drops to Normal without reporting the
                // press. Losing the hold target during a long press ends the long press.
                if (leftButtonState.IsNow(ButtonState.Down))
                {
                    leftButtonState.ChangeState(ButtonState.Normal);
                }
            }
            else if (value.buttonType == OperationButton.LeftHold)
            {
                if (leftButtonState.IsNow(ButtonState.DownLong))
                {
                    ChooseToEnterNormalOrHover();
                }
            }

            UpdateInteractionRenderer(buttonType);
        }

        public void ToggleInteractable(InteractableData interactableData, bool isEnter)
        {
            if (isEnter)
            {
                EnterInteractable(interactableData);
            }
            else
            {
                ExitInteractable(interactableData);
            }
        }

        private void UpdateInteractionRenderer(OperationButton buttonType)
        {
            needUpdateHandCursor = true;
            if (interactables.TryGetValue(buttonType, out var data))
            {
                // Shows this button's guide in the HUD while something is registered for it, and
                // clears the guide once nothing is.
                HudController.SetOpt(buttonType, true, this, data.interactGuide, data);
            }
            else
            {
                HudController.SetOpt(buttonType, false, this, "");
            }
        }

        /// <summary>
        /// True only when this exact object is the one registered for its button.
        /// </summary>
        private bool CanInteract(InteractableData interactableData)
        {
            if (interactables.TryGetValue(interactableData.buttonType, out var value))
            {
                if (value != interactableData)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        private void OnInteracting(InteractableData interactable)
        {
        }

        public bool IsInteractingThisFrame(InteractableData interactableData)
        {
            if (interactables.TryGetValue(interactableData.buttonType, out var value))
            {
                if (value != interactableData)
                {
                    return false;
                }

                return value.isInteractingThisFrame;
            }

            return false;
        }

        public bool IsDragStartThisFrame(InteractableData interactableData)
        {
            // The drag flags are shared, so any registered interactable sees them, not only the
            // one registered for LeftDrag.
            return CanInteract(interactableData) && isDragStartThisFrame;
        }

        public bool IsDragEndThisFrame(InteractableData interactableData)
        {
            return CanInteract(interactableData) && isDragEndThisFrame;
        }
    }
}
