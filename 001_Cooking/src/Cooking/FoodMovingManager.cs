/*
 * Lets the player pick up foods under the cursor, carry them as one group, and then either set
 * them on a placer or examine them. A state machine runs three modes. Normal hovers and highlights
 * foods. Dragging moves a DraggingGroup transform that the picked foods are parented to. Focusing
 * hands that group to FocusHelper. GroupRaycast and JoinConnected choose the group by cursor ray,
 * sphere cast and a proximity pass, all sharing the static foodColliders list. Foods leave a drag
 * through OnEndDragging, either onto the highlighted placer or, after a tween, back to the placer
 * and position recorded at pick-up.
 */
using System.Collections.Generic;
using System.Linq;
using Cooking.Classes;
using Cooking.Scoring;
using DG.Tweening;
using JetBrains.Annotations;
using Cyletix;
using Cyletix.Extensions;
using RedBlueGames.LiteFSM;
using RotaryHeart.Lib.PhysicsExtension;
using UnityEngine;
using UnityEngine.Serialization;
using Watch = Cyletix.Watch;
using Physics = RotaryHeart.Lib.PhysicsExtension.Physics;

namespace Cooking
{
    public class FoodMovingManager : MonoBehaviour
    {
        [SerializeField] private bool debug = false;

        /// <summary>
        /// Current mode; Awake builds it starting in Normal, and the public IsInteracting,
        /// IsDragging and IsEating flags all read it.
        /// </summary>
        protected StateMachine<FoodMovingStates> state;
        /// <summary>
        /// When false, Update skips the state machine entirely; only SetActive changes it.
        /// </summary>
        protected bool isActivated = true;
        
        // Dragging
        [SerializeField] protected float joinerRadius = 0.05f;
        [SerializeField] protected float maxJoinerDistance = 0.15f;    // joiner's max distance to grab radius
        /// <summary>
        /// Radius of the sphere GetDragPosition sweeps down onto cutting boards and plates, and
        /// also the height added above such a hit so the group rests on top.
        /// </summary>
        [SerializeField] protected float foodGroupFakeRadius = 0.08f;
        [FormerlySerializedAs("dragRotateScale")]
        [SerializeField] protected float rotateSpeedWhileDrag = 10;
        /// <summary>
        /// GroupRaycast refills this list by reference on every Normal frame; PrepareDrag copies it
        /// into currDraggingFoods.
        /// </summary>
        [SerializeField] protected List<FoodController> currHighlightingFoods;
        /// <summary>
        /// Foods parented to draggingGroup for the current drag or focus; set to null once they are
        /// handed to a placer.
        /// </summary>
        [SerializeField] protected FoodController[] currDraggingFoods;
        /// <summary>
        /// Child transform created in Awake; moving or rotating it carries every dragged food with
        /// it.
        /// </summary>
        protected Transform draggingGroup;
        /// <summary>
        /// Colliders the cursor ray is cast against to position the group; the nearest hit within 2
        /// units wins.
        /// </summary>
        [SerializeField] protected Collider[] dragPlaneColliders;
        /// <summary>
        /// The downward placer probe ignores the drag plane, water and food, so it hits neither the
        /// plane nor the carried foods.
        /// </summary>
        private readonly LayerMask foodPlacerRayMask = LayerMaskHelper.Remove(UnityEngine.Physics.DefaultRaycastLayers, 
            1 << Layers.DragPlane, 1 << Layers.Water, 1 << Layers.Food);
        protected RaycastHit placerRayHit;
        /// <summary>
        /// Placer under the group that accepts food; UpdateDragging sets it every frame and
        /// Dragging_Update reacts to its changes.
        /// </summary>
        [SerializeField] protected CachedValue<IFoodPlacer> currentHighlightingPlacer;
        /// <summary>
        /// Marker laid along the probed surface normal, shown only while a valid placer is
        /// highlighted.
        /// </summary>
        [SerializeField] protected Transform placeHinter;
        /// <summary>
        /// The first dragged food's placer and the group centre at pick-up;
        /// PutFoodsBackToLastPlacer returns the foods to these.
        /// </summary>
        protected FoodPlacer beforeDragPlacer;
        protected Vector3 beforeDragPosition;

        // Focus
        [SerializeField] protected FocusHelper focusHelper;
        
        // Interaction
        [SerializeField] protected InteractableData foodInteractable;
        /// <summary>
        /// Drag, rotate and examine hints are entered in Dragging_Enter; put-down is entered only
        /// by Dragging_Update once a placer is found, and Dragging_Exit exits all four.
        /// </summary>
        [SerializeField] protected InteractableData foodDragInteractable;
        [SerializeField] protected InteractableData foodRotateInteractable;
        [SerializeField] protected InteractableData foodPutDownInteractable;
        [SerializeField] protected InteractableData foodExamineInteractable;

        /// <summary>
        /// Hovering alone counts as interacting, even with no drag running.
        /// </summary>
        public bool IsInteracting => currHighlightingFoods.Count > 0 || !state.IsNow(FoodMovingStates.Normal);
        /// <summary>
        /// Also true while Focusing, since any state other than Normal counts.
        /// </summary>
        public bool IsDragging => !state.IsNow(FoodMovingStates.Normal);
        public bool IsEating => state.IsNow(FoodMovingStates.Focusing);
        public bool IsActivated => isActivated;
        
        /// <summary>
        /// Whether any food is highlighted; lets the cursor hint toggle only on the frame this
        /// changes.
        /// </summary>
        protected CachedValue<bool> isHighlighting;

        /// <summary>
        /// Set from outside; Update forwards each new value to focusHelper.OnWatchingPhone.
        /// </summary>
        public CachedValue<bool> shouldFocusOnRight;

        private void Awake()
        {
            // The group is created at runtime under this object, so the foods carried in it sit
            // under this object too.
            var go = new GameObject("DraggingGroup");
            draggingGroup = go.transform;
            draggingGroup.parent = transform;

            isHighlighting = new CachedValue<bool>(false);
            shouldFocusOnRight = new CachedValue<bool>(false);
            
            // Each state's Enter, Exit and Update methods are registered in that order, and the
            // machine starts in Normal.
            state = new StateMachine<FoodMovingStates>(
                new IState<FoodMovingStates>[]
                {
                    new State<FoodMovingStates>(FoodMovingStates.Normal, Normal_Enter, Normal_Exit, Normal_Update),
                    new State<FoodMovingStates>(FoodMovingStates.Dragging, Dragging_Enter, Dragging_Exit, Dragging_Update),
                    new State<FoodMovingStates>(FoodMovingStates.Focusing, Focusing_Enter, Focusing_Exit, Focusing_Update)
                },
                FoodMovingStates.Normal
            );
            state.debug = debug;
            // Awake writes to focusHelper, so it must be assigned in the inspector.
            focusHelper.debug = debug;
        }

        private void Start()
        {
            // FocusHelper receives the same CachedValue instance that Update later reads.
            focusHelper.Init(shouldFocusOnRight);
        }

        public void SetActive(bool toActive)
        {
            // A repeated call with the same value does nothing.
            if (isActivated == toActive)
                return;           
            if (!toActive)
            {
                // Deactivating drops hover state and, if a drag or focus is running, sends the
                // foods back to where they were picked up. DOTween drives the return tween rather
                // than this component's Update, so the tween still finishes while deactivated.
                ClearHighlighting();
                if (!state.IsNow(FoodMovingStates.Normal))
                    ForceStateToNormal();
            }
            isActivated = toActive;
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        private void Update()
        {
            // While inactive, neither the state machine nor the phone-flag forwarding runs; a
            // change to shouldFocusOnRight is only checked after reactivation.
            if (!isActivated) return;
            state.Update();
            
            if (shouldFocusOnRight.HasUnhandledChangeThenHandleIt)
                focusHelper.OnWatchingPhone(shouldFocusOnRight.Value);
        }

        private void LateUpdate()
        {
        }
        
        #region Normal
        private void Normal_Enter(FoodMovingStates prevState)
        {
        }

        private void Normal_Exit(FoodMovingStates nextState)
        {
            // Leaving Normal unmarks hovered foods so they don't stay highlighted during the drag.
            ClearHighlighting();
        }

        private void Normal_Update()
        {
            // The cursor radius of 10 is in screen units; GroupRaycast converts it to a world size
            // at the hit distance.
            if (GroupRaycast(Layers.Food, 10f, joinerRadius, maxJoinerDistance, ref currHighlightingFoods))
            {
                // The per-frame flag is set again on every frame the hover lasts.
                foreach (var f in currHighlightingFoods)
                    f.isHighlightingThisFrame = true;
                isHighlighting.Change(true);
            }
            else
            {
                isHighlighting.Change(false);
            }
 
            // The cursor hint toggles only on the frame highlighting starts or stops.
            if (isHighlighting.HasUnhandledChangeThenHandleIt)
            {
                bool toIsHighlighting = isHighlighting.Curr;
                CursorUIController.Instance.ToggleInteractable(foodInteractable, toIsHighlighting);
            }

            // Draggable detection.
            UpdateCheckStartDragging();
        }

        private void UpdateCheckStartDragging()
        {
            // Needs at least one hovered food and the food interaction fired this frame.
            if (currHighlightingFoods.Count == 0) return;   
            if (!CursorUIController.Instance.IsInteractingThisFrame(foodInteractable)) return;
            
            // Start dragging food
            PrepareDrag();
            // PrepareDrag must run first because entering Dragging in eating mode switches
            // straight to Focusing, and StartFocus reads currDraggingFoods.
            state.ChangeState(FoodMovingStates.Dragging);
        }

        private void PrepareDrag()
        {
            // Copied before ClearHighlighting empties the hovered list.
            currDraggingFoods = currHighlightingFoods.ToArray();
            ClearHighlighting();
            
            // Find center
            Vector3 sum = Vector3.zero;
            // The group sits at the centroid of the collider bound centres, e.g. foods at x=0 and
            // x=0.2 put it at x=0.1; the list is never empty here because UpdateCheckStartDragging
            // requires a hovered food.
            foreach (FoodController food in currDraggingFoods)
                sum += food.col.bounds.center;
            sum /= currDraggingFoods.Length;

            // The group is moved before the foods are reparented, so later rotation pivots about
            // the centroid.
            draggingGroup.position = sum;
            beforeDragPosition = sum;

            // Only the first food's placer is kept, and every food goes back to it.
            beforeDragPlacer = currDraggingFoods[0].currentPlacer;

            foreach (FoodController food in currDraggingFoods)
            {
                food.OnStartDragging();
                // worldPositionStays keeps each food where it is while it becomes a child of the
                // group.
                food.transform.SetParent(draggingGroup, true);
            }
        }
        
        /// <summary>
        /// The cursor ray ignores the drag plane, water and plates, so a plate does not hide food
        /// lying on it.
        /// </summary>
        private static readonly LayerMask foodRayLayerMask = LayerMaskHelper.Remove(UnityEngine.Physics.DefaultRaycastLayers,
            1 << Layers.DragPlane, 1 << Layers.Water, 1 << Layers.Plate);

        /// <summary>
        /// Colliders of the current group, shared by GroupRaycast, JoinConnected and
        /// ClearHighlighting; being static, it is shared by all instances.
        /// </summary>
        protected static List<Collider> foodColliders = new List<Collider>();
        /// <summary>
        /// Returns false unless the cursor ray's first hit is on the target layer. The food hit
        /// comes first, then foods touched by a sphere cast along the cursor ray out to 2 units,
        /// then foods added by JoinConnected. foodList is cleared on entry, so it is empty after a
        /// false return.
        /// </summary>
        public static bool GroupRaycast(int targetColliderLayer, float cursorRadius, float joinerRadius, float maxDistanceToCenter, ref List<FoodController> foodList)
        {
            foodList.Clear();
            foodColliders.Clear();

            // Perspective is used here as it doesn't matter
            bool hitSomething = BaseCursorManager.Instance.Raycast(out RaycastHit hit, foodRayLayerMask, 0, false);
            // Anything nearer on another layer blocks the pick.
            if (!hitSomething || hit.collider.gameObject.layer != targetColliderLayer) 
                return false;
            
            // Colliders on the target layer must carry a FoodOutline that links their food.
            foodList.Add(hit.collider.GetComponent<FoodOutline>().linkedFood);
            foodColliders.Add(hit.collider);

            // Converting the screen radius at the hit distance makes the sweep cover the same
            // screen area whether the food is near or far.
            float sphereRadius = UnityExtensions.ScreenToWorldSize(
                Cameras.CamerasManager.MainCam, cursorRadius, hit.distance
            );
            LayerMask foodLayerMask = LayerMaskHelper.LayerToLayerMask(targetColliderLayer);
            var joints = Physics.SphereCastAll(
                BaseCursorManager.GetPerspectiveRay(Cameras.CamerasManager.MainCam), sphereRadius, 2, foodLayerMask,
                PreviewCondition.Editor
            );


            foreach (var joint in joints)
            {
                // The main hit is skipped because it was already added.
                if (joint.collider != hit.collider)
                {
                    foodList.Add(joint.collider.GetComponent<FoodOutline>().linkedFood);
                    foodColliders.Add(joint.collider);
                }
            }
            
            // Second round of checking for potential joint lost in the first round
            JoinConnected(ref foodList, joinerRadius, hit.point, maxDistanceToCenter, foodLayerMask);
            
            return true;
        }

        protected static Collider[] overlapColliders = new Collider[40];
        protected static List<Collider> overlapColliderList = new List<Collider>();
        /// <summary>
        /// A proximity pass whose candidates come from one overlap sphere of maxDistanceToCenter
        /// around centerPoint, at most 40 because of the buffer size. A candidate joins when its
        /// bound centre lies within radius of a collider already in foodColliders and both share a
        /// tag. Count is re-read on each loop, so newly joined colliders are tested too and chains
        /// link: with radius 0.05, A–B 0.04 apart and B–C 0.04 apart also join C, even though A–C
        /// is 0.08.
        /// </summary>
        protected static void JoinConnected(ref List<FoodController> foodList, float radius, Vector3 centerPoint, float maxDistanceToCenter, int targetLayerMask)
        {
            float sqrRadius = radius * radius;
            int n = Physics.OverlapSphereNonAlloc(centerPoint, maxDistanceToCenter, overlapColliders,
                targetLayerMask, PreviewCondition.Editor);
            for (int i = 0; i < foodColliders.Count; i++)
            {
                Collider collider1 = foodColliders[i];
                for (int j = 0; j < n; j++)
                {
                    var collider2 = overlapColliders[j];
                    if (!collider2) continue;
                    // Candidates already counted are nulled in the buffer so later passes skip
                    // them.
                    if (foodColliders.Contains(collider2)) // stop counting anything that already counted
                        overlapColliders[j] = null;
                    else if ((collider1.bounds.center - collider2.bounds.center).sqrMagnitude < sqrRadius)
                        if (collider1.CompareTag(collider2.tag)) // If tag of current cutter is different from cutter under cursor, skip.
                        {
                            foodColliders.Add(collider2);
                            // Joined foods are found through the collider's attached rigidbody,
                            // not through FoodOutline as in GroupRaycast.
                            foodList.Add(collider2.attachedRigidbody.GetComponent<FoodController>());
                        }
                }
            }

            overlapColliderList.Clear();
        }
        
        private void ClearHighlighting()
        {
            foreach (FoodController food in currHighlightingFoods)
                food.isHighlightingThisFrame = false;
            
            // Clearing the shared static collider list lets the next GroupRaycast start fresh.
            foodColliders.Clear();
            currHighlightingFoods.Clear();
            
            isHighlighting.Change(false);
        }
        #endregion
        
        #region Dragging
        private void Dragging_Enter(FoodMovingStates prevState)
        {
            // Blocks view highlights while dragging; Dragging_Exit toggles this back off.
            ViewsManager.Instance.highlightBlocker.Toggle(this, true);
            CursorUIController.Instance.EnterInteractable(foodDragInteractable);
            CursorUIController.Instance.EnterInteractable(foodExamineInteractable);
            CursorUIController.Instance.EnterInteractable(foodRotateInteractable);
            
            // In eating mode the foods are never carried. Arriving from Normal goes straight on to
            // examining, and arriving back from Focusing returns them to their old placer.
            if (InteractionManager.Instance.isInEatingMode)
            {
                switch (prevState)
                {
                    case FoodMovingStates.Normal:
                        state.ChangeState(FoodMovingStates.Focusing);
                        break;
                    case FoodMovingStates.Focusing:
                        PutFoodsBackToLastPlacer();
                        break;
                }
            }
            
            GameManager.ThinkingController.OnEnterFoodDragging();
        }

        private void Dragging_Exit(FoodMovingStates nextState)
        {
            ViewsManager.Instance.highlightBlocker.Toggle(this, false);
            CursorUIController.Instance.ExitInteractable(foodDragInteractable);
            CursorUIController.Instance.ExitInteractable(foodExamineInteractable);
            CursorUIController.Instance.ExitInteractable(foodRotateInteractable);
            // Put-down is exited too even though Enter did not add it, since Dragging_Update may
            // have.
            CursorUIController.Instance.ExitInteractable(foodPutDownInteractable);
        }

        private void Dragging_Update()
        {
            // In eating mode Dragging only waits for the return tween, which moves the group.
            if (InteractionManager.Instance.isInEatingMode)
                return;
            // May leave Dragging, by examining or by dropping; the state check below depends on
            // this.
            UpdateDragging();
             
            // Runs on frames where the highlighted placer changed, including the change to null
            // after a drop.
            if (currentHighlightingPlacer.HasUnhandledChangeThenHandleIt)
            {
                this.Watch("Placer", currentHighlightingPlacer.Curr);
                // Both previous and current are updated, so only the current placer stays
                // highlighted.
                currentHighlightingPlacer.Prev?.SetHighlight(false);
                
                // Refresh cursor state
                currentHighlightingPlacer.Curr?.SetHighlight(true);
                bool canPlace = currentHighlightingPlacer.Curr != null;
                placeHinter.gameObject.SetActive(canPlace);
                
                // The cursor shows put-down over a valid placer and drag otherwise, while still dragging
                // (a drop has just left Dragging, whose exit took both hints down).
                if (state.IsNow(FoodMovingStates.Dragging))
                    CursorUIController.Instance.EnterInteractable(canPlace ? foodPutDownInteractable : foodDragInteractable);
            }
        }
        
        private void UpdateDragging()
        {
            // Stays null unless the probe below finds a placer that can take food.
            IFoodPlacer toPlacer = null;
            
            // End dragging when 
            if (CursorUIController.Instance.IsInteractingThisFrame(foodExamineInteractable) || CookInput.Player.GetButtonDown(18))
            {
                // Examining leaves the group where it is; the drag plane is not used this frame.
                state.ChangeState(FoodMovingStates.Focusing);
                return;
            }
            
            
            // Position group to cursor with fake plane
            bool success = GetDragPosition(out Vector3 position);
            // On a miss the group keeps its last position.
            if (success) // hit drag plane
            {
                draggingGroup.position = position;
            }
            
            // Rotate with Y axis
            float rot = CookInput.Player.GetAxis(CookAction.RotateY) * rotateSpeedWhileDrag;
            draggingGroup.Rotate(0, rot, 0);

            // Check below for placer
            if (success)
            {
                // Probes 0.5 units straight down from the drag point.
                if (Physics.Raycast(position, Vector3.down, out placerRayHit, 0.5f, foodPlacerRayMask, PreviewCondition.Editor))
                {
                    var placerOutline = placerRayHit.collider.GetComponent<PlacerOutline>();
                    // A surface without an accepting placer still moves the hinter, but the hinter
                    // stays hidden unless a placer is highlighted.
                    if (placerOutline && placerOutline.linkedPlacer.CanPlaceFood())
                    {
                        toPlacer = placerOutline.linkedPlacer;
                    }

                    placeHinter.forward = placerRayHit.normal;
                    placeHinter.position = placerRayHit.point + placerRayHit.normal * 0.005f; // to avoid z-fighting
                }
            }
            
            // Detect button press
            if (CursorUIController.Instance.IsInteractingThisFrame(foodPutDownInteractable))
            {
                // Uses the placer from the last Change, set by the previous frame's probe,
                // together with the latest probe point.
                if (currentHighlightingPlacer.Curr != null)
                {
                    var placer = currentHighlightingPlacer.Value;
                    foreach (FoodController food in currDraggingFoods)
                        food.OnEndDragging(placer, placerRayHit.point);

                    currDraggingFoods = null;
                    state.ChangeState(FoodMovingStates.Normal);
                }

                // Any put-down press clears the placer highlight, whether or not the foods were
                // placed.
                toPlacer = null;
            }
            
            // Dragging_Update reacts to this change right after this method returns.
            currentHighlightingPlacer.Change(toPlacer);
        }

        private bool GetDragPosition(out Vector3 pos)
        {
            var ray = BaseCursorManager.GetPerspectiveRay(Cameras.CamerasManager.MainCam);
            
            // 1. Check if hit on drag planes
            // Pick nearer one
            float nearestDist = float.PositiveInfinity;
            pos = Vector3.zero;
            bool hitSomething = false;
            foreach (Collider collider in dragPlaneColliders)
            {
                if (collider.Raycast(ray, out RaycastHit hit, 2f))
                {
                    if (hit.distance < nearestDist)
                    {
                        pos = hit.point;
                        nearestDist = hit.distance;
                        hitSomething = true;
                        this.Watch("Drag Hit", hit.collider.name);
                    }
                }
            }
            
            if (hitSomething)
            {
                // 2. If hit food cutting collider below (Cutting board, Plate, etc.), drag upward to avoid clipping
                if (Physics.SphereCast(pos + Vector3.up, foodGroupFakeRadius, Vector3.down, 
                        out RaycastHit hit, 1f, 1 << Layers.CuttingBoard | 1 << Layers.Plate, QueryTriggerInteraction.Ignore, PreviewCondition.Editor))
                {
                    if (hit.point.y > pos.y)
                    {
                        pos = hit.point;
                        pos.y += foodGroupFakeRadius;
                    }
                }
            }

            // False only when no drag plane was hit.
            return hitSomething;
        }
        #endregion
        
        #region Eating
        private void Focusing_Enter(FoodMovingStates prevState)
        {
            // Drops any placer highlight and its hinter, since no placing happens while examining.
            currentHighlightingPlacer.Change(null);
            currentHighlightingPlacer.Prev?.SetHighlight(false);
            // The hinter is hidden because no placing happens while examining.
            placeHinter.gameObject.SetActive(false);
            StartFocus();
            // The back-blocker is held for the whole focus and released in Focusing_Exit.
            ViewsManager.Instance.backBlocker.Set(this);
        }

        private void Focusing_Exit(FoodMovingStates nextState)
        {
            ViewsManager.Instance.backBlocker.Unset(this);
        }

        private void Focusing_Update()
        {
            focusHelper.FocusUpdate();
        }

        
        private void StartFocus()
        {
            // calculate a radius fits this set of foods
            float fitRadius = 0;
            // The fit radius is the largest half-diagonal of any food's bounds, e.g. extents
            // (0.05, 0.03, 0.04) give about 0.071.
            foreach (FoodController food in currDraggingFoods)
            {
                float currRadius = food.col.bounds.extents.magnitude;
                if (fitRadius < currRadius)
                    fitRadius = currRadius;
            }

            // On a split, the tracked foods are replaced. On unfocus, no remaining foods means
            // Normal; otherwise the state goes to Dragging, where eating mode sends the foods back
            // to their old placer and other modes resume carrying them.
            focusHelper.Focus(draggingGroup.transform, fitRadius, currDraggingFoods, foods =>
            {
                // on food split
                currDraggingFoods = foods;
            }, foods =>
            {
                // on unfocus
                state.ChangeState(foods.Length == 0 ? FoodMovingStates.Normal : FoodMovingStates.Dragging);
            });
        }

        #endregion
        
        #region Public Functions
        private void PutFoodsBackToLastPlacer()
        {
            // A 0.3 second tween back to the pick-up centre. The hand-off and the switch to Normal
            // happen only on completion, so the state stays unchanged until then.
            draggingGroup.DOMove(beforeDragPosition, 0.3f)
                .OnComplete(() =>
                {
                    foreach (FoodController food in currDraggingFoods)
                        food.OnEndDragging(beforeDragPlacer, beforeDragPosition);

                    currDraggingFoods = null;
                    state.ChangeState(FoodMovingStates.Normal);
                });
        }

        void ForceStateToNormal()
        {
            // The focus is ended through FocusHelper first, then the foods are tweened back.
            if (state.IsNow(FoodMovingStates.Focusing))
                focusHelper.ForceUnfocus();

            PutFoodsBackToLastPlacer();
        }
        #endregion
    }
}
