/*
 * Drives close-up inspection of held food with a three-state machine (Inactive, Focusing, Tasting)
 * run from FocusUpdate. Focus reparents the food under a focus point, tweens it close, moves it to
 * the Focus layer and blurs the scene. While focusing, a cursor raycast on that layer drives
 * highlighting, rotation and put-back. A taste click enters Tasting, which cuts a bite near the
 * clicked point, plays the tasting effect, destroys eaten pieces and reports the rest through
 * onUpdateFoods. Unfocus restores parent, layer and position and reports through onUnfocus; Init
 * must run first.
 */
using Cameras;
using DG.Tweening;
using Cyletix;
using Cyletix.Extensions;
using Cyletix.Rx;
using RedBlueGames.LiteFSM;
using RedBlueGames.Tools.TextTyper;
using System;
using System.Collections.Generic;
using UnityEngine;
using WelnoLio.ObjectSlicer;
using ObjectSlicer;
using Cyletix.CodeAnalysis.FSM;
using I2.Loc;
using Cooking.Cutting;
using Cooking.Helpers;
using Cooking.Serving;

namespace Cooking.Classes
{
    [Serializable]
    public class FocusHelper
    {
        public delegate void OnUpdateFoodsHandler(FoodController[] newFoods);
        public delegate void OnUnfocusHandler(FoodController[] newFoods);

        [SerializeField] private float focusingTransitionDuration = 0.3f;
        [SerializeField] protected Transform focusingPointTrans;
        [SerializeField] protected float rotateSpeedWhileFocusing = 20;
        [SerializeField] protected FocusHUDHelper focusHudHelper;
        [SerializeField] protected float tasteTextDelay = 1.0f;
        [SerializeField] protected Transform eatPlaceHint;
        [SerializeField] protected Vector3 focusRightLocalPos = new Vector3(0.03f, 0, 0);
        [SerializeField] protected InteractableData foodTasteInteractable;
        [SerializeField] protected InteractableData foodPutBackInteractable;
        [SerializeField] protected InteractableData foodRotateInteractable;
        [SerializeField] protected InteractableData foodPutBackRightInteractable;
        [SerializeField] protected GameObject backgroundOverlay;
        [SerializeField] protected float sizeToEatAll = 0.01f;

        protected Transform originalParent;
        protected Transform focusingTrans;
        protected Vector3 beforeFocusingPosition;
        protected OnUpdateFoodsHandler onUpdateFoods;
        protected OnUnfocusHandler onUnfocus;
        protected bool isRotating;
        protected FoodController[] draggingFoods;
        private List<FoodController> toEatFoods = new List<FoodController>();
        public CachedValue<bool> shouldFocusOnRight;
        protected CachedValue<bool> isHighlighting;
        protected CachedValue<bool> isHoveringFoodOrOverlay;

        // FSM
        protected StateMachine<FocusState> state;

        protected RaycastHit cursorHit;
        protected FoodEvaluation foodEvaluation;

        private Timer showTasteTextTimer;

        public bool debug;

        /// <summary>
        /// Starts the machine in Inactive; isHighlighting changes are routed to
        /// HandleHighlightChange.
        /// </summary>
        public void Init(CachedValue<bool> shouldFocusOnRight)
        {
            // lifecycle
            state = new StateMachine<FocusState>(
                new IState<FocusState>[]
                {
                        new State<FocusState>(
                            FocusState.Inactive,
                            Inactive_Enter,
                            Inactive_Exit
                        ),
                        new State<FocusState>(
                            FocusState.Focusing,
                            Focusing_Enter,
                            Focusing_Exit,
                            Focusing_Update
                        ),
                        new State<FocusState>(
                            FocusState.Tasting,
                            Tasting_Enter,
                            null,
                            Tasting_Update
                        ),
                },
                FocusState.Inactive
            );

            this.shouldFocusOnRight = shouldFocusOnRight;
            foodEvaluation = new FoodEvaluation();
            
            // signals
            isHighlighting = new CachedValue<bool>();
            isHighlighting.onChange += HandleHighlightChange;
            isHoveringFoodOrOverlay = new CachedValue<bool>();
            
            Debug.Log($"FocusHelper initialized");
        }

        public void Focus(Transform transform, float distanceAdjustSqr, FoodController[] draggingFoods, OnUpdateFoodsHandler onUpdateFoods, OnUnfocusHandler onUnfocus)
        {
            this.onUnfocus = onUnfocus;
            this.onUpdateFoods = onUpdateFoods;
            state.ChangeState(FocusState.Focusing);

            focusingTrans = transform;
            originalParent = focusingTrans.parent;
            this.draggingFoods = draggingFoods;

            beforeFocusingPosition = focusingTrans.position;
            focusingTrans.parent = focusingPointTrans;
            // distanceAdjustSqr is squared, so its root is subtracted from 0.12 and clamped:
            // 0.0025 gives 0.12 - 0.05 = 0.07, placing the food 0.07 along the focus point's local
            // -Z; a root of 0.12 or more gives 0.
            var distance = Mathf.Clamp(0.12f - Mathf.Sqrt(distanceAdjustSqr), 0, 0.3f);
            var pos = new Vector3(0, 0, -distance);
            focusingTrans.DOLocalMove(pos, focusingTransitionDuration);

            // Focusing_Update's raycast only sees the Focus layer, so these foods and the tagged
            // overlay are what answer the cursor.
            foreach (var food in draggingFoods)
            {
                food.SetRendersLayer(CookLayer.Focus);
            }
            EffectController.Instance.SetBlurWithFocus(this, true, focusingTransitionDuration);
        }

        public void FocusUpdate()
        {
            state.Update();

            if (debug)
            {
                this.Watch("isHighlighting", isHighlighting.Curr);
            }
        }

        /// <summary>
        /// The background overlay is shown only outside Inactive.
        /// </summary>
        private void Inactive_Enter(FocusState prev)
        {
            isRotating = false;
            backgroundOverlay.SetActive(false);
        }

        private void Inactive_Exit(FocusState next)
        {
            backgroundOverlay.SetActive(true);
        }

        /// <summary>
        /// Re-firing both signals re-applies the prompts for the current values, which otherwise
        /// react only to changes.
        /// </summary>
        private void Focusing_Enter(FocusState prevState)
        {
            isRotating = false;
            CursorUIController.Instance.EnterInteractable(foodRotateInteractable);
            CursorUIController.Instance.EnterInteractable(foodPutBackRightInteractable);
            isHighlighting.TriggerOnChange();
            isHoveringFoodOrOverlay.TriggerOnChange();
        }

        /// <summary>
        /// Clearing the highlight lets HandleHighlightChange hide the eat hint and taste prompt; it
        /// also turns the put-back prompt on, so the exits must follow.
        /// </summary>
        private void Focusing_Exit(FocusState nextState)
        {
            isHighlighting.Change(false);
            CursorUIController.Instance.ExitInteractable(foodRotateInteractable);
            CursorUIController.Instance.ExitInteractable(foodPutBackInteractable);
            CursorUIController.Instance.ExitInteractable(foodPutBackRightInteractable);
            foreach (var food in draggingFoods)
            {
                food.isHighlightingThisFrame = false;
            }
        }

        private void Focusing_Update()
        {
            var highlight = false;
            // 1 << CookLayer.Focus turns the layer index into a mask bit; a hit is either a
            // focused food or the overlay, told apart by tag.
            var hasCursorHit = MonoSingleton<BaseCursorManager>.Instance.Raycast(out var hit, 1 << CookLayer.Focus, 0, true);
            var hoveringOverlay = hasCursorHit && hit.collider.CompareTag(Tags.BgOverlay);
            var cursorOnFood = hasCursorHit && !hoveringOverlay;

            isHoveringFoodOrOverlay.Change(hasCursorHit);
            if (isHoveringFoodOrOverlay.HasUnhandledChangeThenHandleIt)
            {
                CursorUIController.Instance.ToggleInteractable(foodRotateInteractable, isHoveringFoodOrOverlay.Value);
                CursorUIController.Instance.ToggleInteractable(foodPutBackInteractable, isHoveringFoodOrOverlay.Value);
                CursorUIController.Instance.ToggleInteractable(foodPutBackRightInteractable, isHoveringFoodOrOverlay.Value);
            }

            // 确认光标悬停的是正被聚焦的食物，且不在品尝时
            if(cursorOnFood && hit.rigidbody.transform.parent == focusingTrans)
            {
                // Only a hit whose rigidbody is a direct child of the focused transform counts;
                // the eat hint faces out of the surface, 0.005 off it.
                highlight = true;

                // 确定选中的食物
                cursorHit = hit;

                // 品尝按钮
                eatPlaceHint.forward = hit.normal;
                eatPlaceHint.position = hit.point + hit.normal * 0.005f;
            }
            isHighlighting.Change(highlight);

            // Each state change returns at once. A taste click counts only on a highlighted food,
            // overlay put-back only without a highlight, and put-back-right on any Focus-layer
            // hit.
            if (highlight)
            {
                if (CursorUIController.Instance.IsInteractingThisFrame(foodTasteInteractable))
                {
                    state.ChangeState(FocusState.Tasting);
                    return;
                }
            }
            else
            {
                if (hoveringOverlay && CursorUIController.Instance.IsInteractingThisFrame(foodPutBackInteractable))
                {
                    Unfocus();
                    return;
                }
            }

            if (hasCursorHit && CursorUIController.Instance.IsInteractingThisFrame(foodPutBackRightInteractable))
            {
                Unfocus();
                return;
            }

            // A rotation drag starts over food or overlay and lasts until it ends, wherever the
            // cursor goes. Input (x, y) becomes the world axis (y, -x, 0), converted to local
            // space for Rotate, so horizontal input turns around Y and vertical around X.
            if (isRotating)
            {
                isRotating = !CursorUIController.Instance.IsDragEndThisFrame(foodRotateInteractable);
                var rotateDir = CookInput.Player.GetAxis2D(5, 6);
                var rotateAround = new Vector3(rotateDir.y, -rotateDir.x, 0);
                focusingTrans.Rotate(focusingTrans.InverseTransformVector(rotateAround) * (Time.deltaTime * rotateSpeedWhileFocusing));
            }
            else
            {
                isRotating = hasCursorHit && CursorUIController.Instance.IsDragStartThisFrame(foodRotateInteractable);
            }
        }

        /// <summary>
        /// A highlighted food shows the eat hint and taste prompt and hides the put-back prompt; no
        /// highlight does the reverse.
        /// </summary>
        private void HandleHighlightChange(bool curr, bool prev)
        {
            eatPlaceHint.gameObject.SetActive(curr);
            CursorUIController.Instance.ToggleInteractable(foodTasteInteractable, curr);
            CursorUIController.Instance.ToggleInteractable(foodPutBackInteractable, !curr);
        }

        /// <summary>
        /// tasteStarted stays false until DoTaste runs, holding Tasting_Update back while cuts are
        /// pending.
        /// </summary>
        private void Tasting_Enter(FocusState prevState)
        {
            tasteStarted = false;

            // calculate food whole size
            float wholeSize = 0;
            foreach (var food in draggingFoods)
            {
                wholeSize += food.foodState.Size;
            }
            if (debug)
            {
                Debug.Log($"Dragging food's size {wholeSize}");
            }

            // A group whose summed Size is at most sizeToEatAll is eaten whole, e.g. 0.004 + 0.004
            // = 0.008 against the default 0.01. DoTaste then replaces draggingFoods with what
            // remains, so the cut loop below runs only over that.
            if (wholeSize <= sizeToEatAll)
            {
                toEatFoods.AddRange(draggingFoods);
                DoTaste(focusingTrans.position);
                tasteStarted = true;
            }

            // cut food
            cutFinishedCount = 0;
            // The cut plane sits cutDistance back from the click toward the focus point, its
            // normal pointing at the click: a point 0.1 ahead in eating mode puts the cut 0.05
            // ahead.
            var cutDistance = InteractionManager.Instance.isInEatingMode ? 0.05f : 0.01f;
            var direction = (cursorHit.point - focusingPointTrans.position).normalized;
            
            // 对准指针的受害者是谁
            var cutPos = cursorHit.point - direction * cutDistance;
            foreach (var food in draggingFoods)
            {
                // After a split both halves are told OnStartDragging and only the first is eaten;
                // an onlyPos result eats the whole food; otherwise nothing is added. Tasting
                // starts once callbacks equal draggingFoods.Length.
                food.Cut(cutPos, direction, (foods, result) =>
                {
                    if (foods != null)
                    {
                        var firstHalf = foods[0];
                        var secondHalf = foods[1];
                        firstHalf.OnStartDragging();
                        secondHalf.OnStartDragging();

                        toEatFoods.Add(firstHalf);
                    }
                    else if(result.onlyPos)
                    {
                        // no cut
                        toEatFoods.Add(food);
                    }

                    cutFinishedCount++;
                    if (cutFinishedCount == draggingFoods.Length)
                    {
                        DoTaste(cutPos);
                        tasteStarted = true;
                    }
                });
            }
        }

        private int cutFinishedCount;
        private bool tasteStarted;
        
        /// <summary>
        /// When the tasting effect ends, returns to Focusing while foods remain, else unfocuses.
        /// </summary>
        private void Tasting_Update()
        {
            if (!tasteStarted)
            {
                return;
            }

            if (!EffectController.Instance.IsTasting())
            {
                if (draggingFoods.Length == 0)
                {
                    Unfocus();
                }
                else
                {
                    state.ChangeState(FocusState.Focusing);
                }
            }
        }

        // 将碎片送到嘴前
        private void DoTaste(Vector3 tastePos)
        {
            // Leaves toEatFoods empty and passes the remaining foods to onUpdateFoods, which must
            // be set.
            EffectController.Instance.StartTasting(toEatFoods.ToArray(), tastePos);

            // Taste text is built only when not focused on the right, and re-checked when the
            // tasteTextDelay timer fires since that may have changed.
            if (!shouldFocusOnRight.Curr)
            {
                foodEvaluation.Evaluate(toEatFoods);
                var items = foodEvaluation.FormatResult(FoodEvaluation.FormatType.Taste).Item1;
                var output = items.GetRange(0, items.Count).Join(LocalizationManager.GetTranslation("Taste/WordSep"));
                showTasteTextTimer = Timer.Register(tasteTextDelay, () =>
                {
                    if (shouldFocusOnRight.Curr)
                    {
                        return;
                    }
                    focusHudHelper.Show($"{output}");
                });
            }

            // 先吃后摧毁
            for (int i = toEatFoods.Count - 1; i >= 0; i--)
            {
                UnityEngine.Object.Destroy(toEatFoods[i].gameObject);
            }

            // 如果还有剩余的，要留下来
            List<FoodController> remainFoods = new List<FoodController>();
            // Destroy takes effect at frame end, so eaten foods are still children here; Contains
            // keeps them out of the remaining set.
            foreach (Transform child in focusingTrans)
            {
                var food = child.GetComponent<FoodController>();
                if (food.enabled && !toEatFoods.Contains(food))
                {
                    remainFoods.Add(food);
                }
            }
            toEatFoods.Clear();
            draggingFoods = remainFoods.ToArray();
            onUpdateFoods(draggingFoods);
        }

        /// <summary>
        /// Slides the focus point, with any focused food under it, to focusRightLocalPos or back
        /// over 0.5 s, hiding HUD text when moving right.
        /// </summary>
        public void OnWatchingPhone(bool toWatch)
        {
            focusingPointTrans.DOLocalMove(toWatch ? focusRightLocalPos : Vector3.zero, 0.5f);
            
            if(toWatch)
            {
                focusHudHelper.Hide();
            }
        }

        /// <summary>
        /// onUnfocus runs from OnKill, which DOTween fires when the return tween completes or is
        /// killed, so a later DOKill such as ForceUnfocus's still triggers it.
        /// </summary>
        public void Unfocus()
        {
            focusingTrans.parent = originalParent;
            state.ChangeState(FocusState.Inactive);

            foreach (var food in draggingFoods)
            {
                food.SetRendersLayer(CookLayer.Food);
            }

            EffectController.Instance.SetBlurWithFocus(this, false, focusingTransitionDuration);
            
            focusingTrans.DOKill();
            showTasteTextTimer?.Cancel();
            focusHudHelper.Hide();
            focusingTrans.DOMove(beforeFocusingPosition, focusingTransitionDuration).OnKill(() =>
            {
                onUnfocus?.Invoke(draggingFoods);
            });
        }

        /// <summary>
        /// Stops focusing in place, without moving the food back, restoring its layers or calling
        /// onUnfocus.
        /// </summary>
        public void ForceUnfocus()
        {
            focusingTrans.parent = originalParent;
            state.ChangeState(FocusState.Inactive);

            EffectController.Instance.SetBlurWithFocus(this, false, focusingTransitionDuration);
            
            showTasteTextTimer?.Cancel();
            focusingTrans.DOKill();  // 避免 tween 还在动
            focusHudHelper.Hide();
        }
    }
}
