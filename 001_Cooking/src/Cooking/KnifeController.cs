/*
 * Moves a kitchen knife between a resting pose and a player-steered cutting mode, and cuts food
 * when the blade is pushed down onto the board. The outer state machine (knifeState) handles
 * hover-and-click, tweens to the ready or waiting point, and swaps the camera and phone. While in
 * CuttingMode it forwards Update and FixedUpdate to an inner machine (cuttingState: NotTouching,
 * Falling, AfterCutting). Update reads input axes into fields that FixedUpdate turns into a
 * rigidbody velocity toward currentPosition, clamped to the board. Falling collects food under the
 * blade on entry, cuts it once the knife reaches the board top, and clears the list when it
 * leaves.
 */
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Cyletix;
using Cyletix.Audio;
using Cyletix.Cameras;
using Cyletix.Extensions;
using RedBlueGames.LiteFSM;
using RotaryHeart.Lib.PhysicsExtension;
using UnityEngine;
using UnityEngine.Serialization;
using Debug = UnityEngine.Debug;
using Physics = RotaryHeart.Lib.PhysicsExtension.Physics;

namespace Cooking
{
    /// <summary> 切菜刀控制器
    /// <para>切菜刀：这个category下，决定了“等待”和切菜状态下菜刀的刚体与碰撞体的开闭。</para></summary>
    [SelectionBase]
    public class KnifeController : MonoBehaviour
    {
        #region General
        
        [SerializeField] protected bool debug;
        
        [SerializeField] protected BoxCollider col;
        [SerializeField] protected Transform model;
        [SerializeField] protected Behaviour knifeOutline;
        [SerializeField] protected Transform knifeWaitingPoint;
        [SerializeField] protected Transform knifeReadyPoint;
        [SerializeField] protected VirtualCameraHelper knifeVCam;
        [SerializeField] protected ParticleSystem cutParticles;
        #endregion
        
        #region Cutting

        [FormerlySerializedAs("rotationCurve")]
        [SerializeField] protected AnimationCurve modelRotationCurve;
        [SerializeField] protected AnimationCurve modelYCurve;
        [SerializeField] protected Collider cuttingBoardCollider;

        [SerializeField] protected bool isActive = true;
        [SerializeField] protected float cuttingMaxAngle = 75f;
        [SerializeField] protected float minCuttableExtend = 0.001f;

        [SerializeField] protected float rotateStartY = 1.2f;
        [SerializeField] protected float rotateEndY = 0.7f;
        [SerializeField] protected float yRotateScale = 1f;
        
        [SerializeField] protected float knifeXScale = 0.0004f;
        [SerializeField] protected float knifeZScale = 0.0008f;
        [SerializeField] protected float downMaxXDelta = 0.003f;
        [SerializeField] protected float depthIntoTable = 0.1f;
        protected Vector3 knifeVCamTargetPos;
        protected Vector3 knifeVCamFollowOffset;
        [SerializeField] private float knifeFoodMinDistance = 0.05f;
        [SerializeField] protected float pauseXAfterCutting = 0.1f;
        
        /// <summary>
        /// Food collected when a fall starts; index i matches cuttingHits[i], which
        /// Falling_FixedUpdate relies on to place particles.
        /// </summary>
        protected readonly List<FoodController> coCuttingTargets = new();
        protected readonly HashSet<GameObject> coCuttingGameObject = new();
        protected readonly List<Vector3> cuttingHits = new();
        
        protected float xDebt;
        protected bool isVerticalMoving;
        protected bool isFalling;
        /// <summary> 不能切菜时的手控菜刀状态机 </summary>
        protected StateMachine<KnifeState> knifeState;
        /// <summary> 可以切菜时的手控菜刀状态机 </summary>
        protected StateMachine<CuttingState> cuttingState;
        
        /// <summary>
        /// Top surface of the food last found under the blade by the NotTouching cast.
        /// </summary>
        protected float touchingY;
        protected Vector3 initialModelRotation;
        protected Vector3 initialPosition;
        protected Vector3 currentModelRotation;
        protected Vector3 currentPosition;
        /// <summary>
        /// Allowed x and z for currentPosition, taken from the cutting board bounds in Start.
        /// </summary>
        protected Range xRange;
        protected Range zRange;
        protected RigidbodyConstraints initialRigConstraints;
        /// <summary>
        /// Accumulated blade yaw in degrees, kept within -90..0 and reset to 0 when leaving
        /// CuttingMode.
        /// </summary>
        protected float knifeRotationYDeg;

        [SerializeField] protected float controllerSensitivity = 8f;

        private float knifeXV;
        private float knifeZV;
        private float knifeDown;
        private float knifeDownDelta;
        
        protected float timeSinceCutting;
        protected float minTopY;
        /// <summary>
        /// Height the knife rests at when Down is released; raised above food by NotTouching and
        /// never below minTopY.
        /// </summary>
        protected float topY;
        protected float groundY;
        
        protected Rigidbody rig;
        
        protected Vector3 boundsExtends;
        protected Vector3 posDetectExtends;
        
        /// <summary> 菜刀右边的法向量，用在切割菜的时候，因为切菜只会向左右进行 </summary>
        public Vector3 RightSideNormal => transform.right;
        public Vector3 Down => -transform.up;
        
        public StateMachine<KnifeState> KnifeStateMachine => knifeState;

        /// <summary>
        /// Runs before Start, so the original rigidbody constraints are saved here before Start
        /// freezes the body.
        /// </summary>
        private void Awake()
        {
            rig = GetComponent<Rigidbody>();
			initialRigConstraints = rig.constraints;

            // boundsExtends is the collider half-size used by the fall cast; posDetectExtends
            // widens x and z by 0.02 so the hover cast also finds food just beside the blade. A
            // collider of size (0.3, 0.02, 0.05) gives (0.15, 0.01, 0.025) and a detection box of
            // (0.17, 0.01, 0.045).
            boundsExtends = col.size / 2f;
            posDetectExtends = boundsExtends;
            posDetectExtends.x += 0.02f;
            posDetectExtends.z += 0.02f;
			
            // Starts in WaitingMode; ToWaiting and ToCutting only have enter callbacks and leave
            // through their tween completions, and Inactive has none at all.
            knifeState = new StateMachine<KnifeState>(new IState<KnifeState>[]
            {
                new State<KnifeState>(KnifeState.Inactive),
                new State<KnifeState>(KnifeState.WaitingMode,
                    enter: WaitingMode_Enter,
                    update: WaitingMode_Update),
                new State<KnifeState>(KnifeState.ToWaiting, enter: ToWaiting_Enter),
                new State<KnifeState>(KnifeState.ToCutting, enter: ToCutting_Enter),
                new State<KnifeState>(KnifeState.CuttingMode,
                    enter: CuttingMode_Enter,
                    exit: CuttingMode_Exit,
                    update: CuttingMode_Update,
                    fixedUpdate: CuttingMode_FixedUpdate)
            }, KnifeState.WaitingMode);

            // Only advances when CuttingMode forwards its Update and FixedUpdate calls.
            cuttingState = new StateMachine<CuttingState>(new IState<CuttingState>[]
            {
                new State<CuttingState>(CuttingState.NotTouching,
                    fixedUpdate: NotTouching_FixedUpdate),
                new State<CuttingState>(CuttingState.Falling,
                    enter: Falling_Enter,
                    exit: Falling_Exit,
                    fixedUpdate: Falling_FixedUpdate),
                new State<CuttingState>(CuttingState.AfterCutting,
                    enter: AfterCutting_Enter,
                    exit: AfterCutting_Exit,
                    fixedUpdate: AfterCutting_FixedUpdate),
            }, CuttingState.NotTouching);

            knifeVCam.Initialize(0.3f);
            knifeVCamTargetPos = knifeVCam.CurrentPosition;
            // Camera offset from the ready point; only its x is reused later, so the camera tracks
            // the knife sideways.
            knifeVCamFollowOffset = knifeVCam.CurrentPosition - knifeReadyPoint.position;
        }

        void Start()
        {
            initialModelRotation = currentModelRotation = knifeReadyPoint.eulerAngles;
            initialPosition = currentPosition = knifeReadyPoint.position;
            
			// Stays frozen until CuttingMode_Enter restores initialRigConstraints, so the knife
			// cannot be pushed around while waiting.
			rig.constraints = RigidbodyConstraints.FreezeAll;
            
            var bounds = cuttingBoardCollider.bounds;
            // Board bounds shrink by 0.04 on x and 0.05 on z; a board spanning x from -0.5 to 0.5
            // lets currentPosition.x move between -0.46 and 0.46.
            xRange = new Range(bounds.min.x + 0.04f, bounds.max.x - 0.04f);
            zRange = new Range(bounds.min.z + 0.05f, bounds.max.z - 0.05f);
            // Board top; a fall that brings currentPosition.y to this height counts as a cut.
            groundY = bounds.max.y;

            // The ready-point height is both the starting rest height and the floor for topY.
            minTopY = topY = currentPosition.y;
            Debug.Log("Knife ground");
        }
        
        void Update()
        {
            // All behaviour lives in the state callbacks; this only forwards.
            knifeState.Update();
        }

        void FixedUpdate()
        {
            knifeState.FixedUpdate();
        }
        
        #region Knife Actions

        private void WaitingMode_Enter(KnifeState prevState)
        {
            NainaiCursorManager.I.IsVisible = true;
        }
        
        /// <summary>
        /// Hover only sets the outline while InteractionManager allows knife clicks; a click while
        /// hovering hides it and starts ToCutting.
        /// </summary>
        private void WaitingMode_Update()
        {
            if (InteractionManager.Instance.isKnifeClickEnabled)
            {
                bool isHovering = NainaiCursorManager.I.CheckIsHovering(gameObject, false);

                knifeOutline.enabled = isHovering;
                
                if (isHovering && CookInput.Player.GetButtonDown(CookAction.Interact))
                {
                    knifeOutline.enabled = false;
                    knifeState.ChangeState(KnifeState.ToCutting);
                }
            }
        }
        
        private void ToWaiting_Enter(KnifeState prevState)
        {
            // Stops running tweens so the new 0.3 s move and rotation do not fight a half-finished
            // ToCutting tween.
            transform.DOKill();
            
            float duration = 0.3f;
            transform.DOLocalMove(knifeWaitingPoint.localPosition, duration).SetEase(Ease.InQuad);
            // WaitingMode is entered only when the rotation tween completes, after a sound and a
            // small punch; until then the machine sits in ToWaiting doing nothing.
            transform.DOLocalRotateQuaternion(knifeWaitingPoint.localRotation, duration).SetEase(Ease.InQuad)
                .OnComplete(() =>
                {
                    Audio.AudioManager.Play(FMODConstants.Events.Knife.Deactive, transform);

                    float punchAngle = 5f;
                    transform.DOPunchRotation(new Vector3(punchAngle, 0f, punchAngle), 0.5f, 10, 0.4f);

                    knifeState.ChangeState(KnifeState.WaitingMode);
                });
            
            Debug.Log("Reveal phone");
            knifeVCam.SetActive(false);
            
            NainaiCursorManager.I.IsVisible = true;
            
            Phone.PhoneController.Instance.RevealPhone(this);
        }
        
        /// <summary>
        /// The camera x is aligned with the knife before the camera is switched on, and CuttingMode
        /// begins only when the 0.5 s rotation tween finishes.
        /// </summary>
        private void ToCutting_Enter(KnifeState prevState)
        {
            NainaiCursorManager.I.IsVisible = false;
            
            transform.DOKill();
            
            Audio.AudioManager.Play(FMODConstants.Events.Knife.Active, transform);
            transform.DOLocalMove(knifeReadyPoint.localPosition, 0.5f);
            transform.DOLocalRotateQuaternion(knifeReadyPoint.localRotation, 0.5f)
                .OnComplete(() =>
                {
                    knifeState.ChangeState(KnifeState.CuttingMode);
                });
            
            knifeVCamTargetPos.x = currentPosition.x + knifeVCamFollowOffset.x;
            knifeVCam.SetActive(true, knifeVCamTargetPos);
            
            Debug.Log("Hide phone");
            Phone.PhoneController.Instance.HidePhone(this);
        }
        
        private void CuttingMode_Enter(KnifeState prevState)
        {
            isActive = true;
            cuttingState.ChangeState(CuttingState.NotTouching);
            
            NainaiCursorManager.I.IsVisible = false;
            
            // Restores the constraints saved in Awake so the velocity set in UpdatePosition can
            // move the body.
            rig.constraints = initialRigConstraints;
        }
        
        private void CuttingMode_Exit(KnifeState nextState)
        {
            isActive = false;
            // Returning the inner machine to NotTouching also runs Falling or AfterCutting exit
            // code, so collected targets are cleared before leaving.
            cuttingState.ChangeState(CuttingState.NotTouching);

            // currentPosition is reset together with the transform so the next UpdatePosition does
            // not pull the knife back toward the old spot.
            currentPosition = initialPosition;
            transform.position = initialPosition;
            transform.eulerAngles = initialModelRotation;
            
            rig.constraints = RigidbodyConstraints.FreezeAll;
            
            knifeRotationYDeg = 0;
            
            this.StopWatch("CuttingState");
        }
        
        private void CuttingMode_Update()
        {
            // Dividing the per-frame axis value by deltaTime gives a speed that FixedUpdate
            // multiplies by fixedDeltaTime. An axis of 10 at deltaTime 0.02 with knifeXScale
            // 0.0004 gives 0.2 units/s, or 0.004 per 0.02 s physics step.
            knifeXV = CookInput.Player.GetAxis(CookAction.MoveX) * knifeXScale / Time.deltaTime;
            knifeZV = CookInput.Player.GetAxis(CookAction.MoveZ) * knifeZScale / Time.deltaTime;
            knifeDown = CookInput.Player.GetAxis(CookAction.Down);
            // Change of the Down axis since the last read; positive means pressing further down,
            // which starts a fall and makes the collider a trigger.
            knifeDownDelta = CookInput.Player.GetAxisDelta(CookAction.Down);
            if (CookInput.IsController())
            {
                // Controller input is scaled by controllerSensitivity (8 by default) on top of the
                // axis scales.
                knifeXV *= controllerSensitivity;
                knifeZV *= controllerSensitivity;
            }

            cuttingState.Update();
            
            knifeVCamTargetPos.x = currentPosition.x + knifeVCamFollowOffset.x;
            knifeVCam.SetTargetPosition(knifeVCamTargetPos);
            knifeVCam.Update();
            
            this.Watch("CuttingState", cuttingState.CurrentStateID);
        }
        
        private void CuttingMode_FixedUpdate()
        {
            // Position is computed first so Falling_FixedUpdate compares the height set in this
            // same step.
            UpdatePosition();
            UpdateYRotation();
            UpdateModelXRotation();
            cuttingState.FixedUpdate();
            
            // The collider is a trigger only while the Down axis is changing, so the moving blade
            // passes through food and is solid again when held still.
            col.isTrigger = knifeDownDelta != 0;
        }
        
        private void UpdateModelXRotation()
        {
            float knifeRotationX;

            var posY = transform.position.y;
            // InverseLerp clamps to 0..1: 0 at rotateStartY (1.2), 1 at rotateEndY (0.7); a knife
            // at y 0.95 gives 0.5.
            var perc = Mathf.InverseLerp(rotateStartY, rotateEndY, posY);
            
            knifeRotationX = modelRotationCurve.Evaluate(perc);
            currentModelRotation.x = knifeRotationX;
            model.localRotation = Quaternion.Euler(currentModelRotation);
            // modelYCurve drives the model's local z offset at the same height fraction.
            model.SetLocalPositionZ(modelYCurve.Evaluate(perc));
        }

        private void UpdateYRotation()
        {
            // The blade can only be turned while it is not touching or falling.
            switch (cuttingState.CurrentStateID)
            {
                case CuttingState.NotTouching:
                    float knifeRotationY = CookInput.Player.GetAxis(CookAction.RotateY);
                    knifeRotationY *= yRotateScale;
                    
                    knifeRotationYDeg += knifeRotationY;
                    
                    // Accumulated yaw is clamped, so turning stops at a quarter turn; an
                    // accumulated -100 becomes -90, and further input past either end is
                    // discarded.
                    knifeRotationYDeg = Mathf.Clamp(knifeRotationYDeg, -90, 0);

                    transform.localEulerAngles = transform.localEulerAngles.GetSetY(knifeRotationYDeg);
                    break;
            }
        }

        private void UpdatePosition()
        {
            this.Watch("KnifeDownDelta", knifeDownDelta);
            
            isFalling = knifeDownDelta > 0;
            isVerticalMoving = knifeDownDelta != 0;
            
            // Turns the speed from Update into this step's distance.
            float xPosDelta = knifeXV * Time.fixedDeltaTime;
            float zPosDelta = knifeZV * Time.fixedDeltaTime;
            // For pauseXAfterCutting seconds (0.1 by default) after a cut, the knife cannot slide
            // sideways.
            if (cuttingState.CurrentStateID == CuttingState.AfterCutting && timeSinceCutting < pauseXAfterCutting)
            {
                xPosDelta = 0;
                zPosDelta = 0;
            }
            else if (knifeDown > 0)
            {
                xPosDelta = Mathf.Clamp(xPosDelta, -downMaxXDelta, downMaxXDelta);
                zPosDelta = Mathf.Clamp(zPosDelta, -downMaxXDelta, downMaxXDelta);
            }
            
            // knifeDown 0 keeps the knife at topY, 1 sends it depthIntoTable below the board; topY
            // 1.0, groundY 0.75, depth 0.1 and knifeDown 0.5 give 0.825.
            float posY = Mathf.Lerp(topY, groundY - depthIntoTable, knifeDown);

            switch (cuttingState.CurrentStateID)
            {
                case CuttingState.NotTouching:
                case CuttingState.AfterCutting:
                    currentPosition.x += xPosDelta;
                    currentPosition.z += zPosDelta;
                    currentPosition.y = posY;
                    break;
                // During a fall only the height follows input, so the cut goes straight down.
                case CuttingState.Falling:
                    currentPosition.y = posY;
                    break;
            }

            currentPosition.x = xRange.Clamp(currentPosition.x);
            currentPosition.z = zRange.Clamp(currentPosition.z);
            
            // The body is given the velocity that reaches currentPosition in one physics step
            // rather than having its position set directly.
            rig.velocity = (currentPosition - rig.position) / Time.fixedDeltaTime;
        }
        
        private void NotTouching_FixedUpdate()
        {
            // A deeper press starts a fall before the food height is probed.
            if (knifeDownDelta > 0)
            {
                cuttingState.ChangeState(CuttingState.Falling);
                return;
            }
            
            // Casts down from 0.3 above the knife over the Food layer to find the top of the food
            // under the blade. topY then keeps the knife knifeFoodMinDistance above that food.
            if (Physics.BoxCast(transform.position + Vector3.up * 0.3f, posDetectExtends, Vector3.down,
                out var hit, transform.localRotation, 0.5f, 1 << Layers.Food, PreviewCondition.Editor))
            {
                touchingY = hit.point.y;
                topY = touchingY + knifeFoodMinDistance;
            }
            // When the cast misses, topY keeps its last value; the floor only stops it going below
            // the ready height.
            topY = Mathf.Max(minTopY, topY);
        }
        
        private void Falling_Enter(CuttingState prevState)
        {
            var currentPos = transform.position;
            // Casting from 0.1 above the blade with the blade-sized box, down 0.5 on the Food
            // layer, collects every food the press will go through.
            currentPos.y += 0.1f;

            var hits = Physics.BoxCastAll(currentPos, boundsExtends, Vector3.down, transform.localRotation, 0.5f, 1 << Layers.Food,
                PreviewCondition.Editor, 2f, Color.yellow);

            foreach (RaycastHit hit in hits)
            {
                var body = hit.rigidbody;
                var food = body.gameObject.GetComponent<FoodController>();
                // Only food that passes the size check is collected along with its hit point.
                if (CanFoodBeCut(food))
                {
                    PrepareObjectToBeCut(food, hit.point);
                    if (hit.point == Vector3.zero)
                        Debug.Log("1");
                }
            }
        }

        /// <summary> 检查食物是否能被切割 </summary>
        private bool CanFoodBeCut(FoodController food)
        {
            var state = food.foodState;
            if (state.noRipeSize > food.foodConfig.minCutSize)
                return true;
            
            var currentSize = state.noRipeSize3D;
            
            if (currentSize.x >= minCuttableExtend || 
                currentSize.y >= minCuttableExtend || currentSize.z >= minCuttableExtend)
                return true;

            return false;
        }

        private void Falling_FixedUpdate()
        {
            float posY = currentPosition.y;
            // Lifting back to topY before reaching the board cancels the fall; reaching groundY
            // performs the cut.
            if (posY >= topY)
                cuttingState.ChangeState(CuttingState.NotTouching);
            else if (posY <= groundY)
            {
                if (coCuttingTargets.Count > 0)
                {
                    // The largest enabled target by foodState.Size sets particle position and
                    // colour; if none beats 0, index 0 is used.
                    var largestSize = 0f;
                    var maxSizeIndex = 0;
                    for(int i = 0; i < coCuttingTargets.Count; i++)
                    {
                        var target = coCuttingTargets[i];
                        if (target && target.enabled)
                        {
                            // Each enabled target is cut along the blade's right-side plane at the
                            // knife position.
                            target.Cut(transform.position, RightSideNormal);
                            target.PlayCutFX();
                            if(target.foodState.Size > largestSize)
                            {
                                largestSize = target.foodState.Size;
                                maxSizeIndex = i;
                            }
                        }
                    }
                    
                    cutParticles.transform.position = cuttingHits[maxSizeIndex];
                    var config = coCuttingTargets[maxSizeIndex].foodConfig;
                    // Blood count is the largest size times that food's bloodPerSize; Range.Map
                    // maps 10..80 onto 3..6 particles, truncated to int.
                    var bloodCount = largestSize * config.bloodPerSize;
                    Debug.Log($"largest cutting blood {bloodCount}");
                    cutParticles.Emit(new ParticleSystem.EmitParams()
                    {
                        startColor = config.foodColor,
                    }, (int)Range.Map(bloodCount, 10f, 80f, 3f, 6f));
                }
                else
                {
                    // The knife sound only plays when nothing was collected; cut targets play
                    // their own FX.
                    Audio.AudioManager.Play(FMODConstants.Events.Knife.Cut, transform);
                }
                // Leaving Falling runs Falling_Exit, which clears the targets, so each press cuts
                // its targets once.
                cuttingState.ChangeState(CuttingState.AfterCutting);
            }
        }
        
        private void Falling_Exit(CuttingState nextState)
        {
            ClearCoCuttingTarget();
        }
        
        private void AfterCutting_Enter(CuttingState prevState)
        {
            // Timer restarts on both enter and exit so each cut gets the full sideways pause.
            timeSinceCutting = 0;
        }

        private void AfterCutting_FixedUpdate()
        {
            timeSinceCutting += Time.fixedDeltaTime;
            
            // Lifting above the board top ends the pause; another downward press is then needed to
            // fall again.
            if (currentPosition.y > groundY)
            {
                cuttingState.ChangeState(CuttingState.NotTouching);
            }
        }
        
        private void AfterCutting_Exit(CuttingState nextState)
        {
            timeSinceCutting = 0;
        }

        private void PrepareObjectToBeCut(FoodController food, Vector3 hitPos)
        {
            // The three collections are filled together so their indices stay aligned.
            coCuttingTargets.Add(food);
            coCuttingGameObject.Add(food.gameObject);
            cuttingHits.Add(hitPos);
        }

        private void ClearCoCuttingTarget()
        {
            foreach (var target in coCuttingTargets)
            {
                ResetNotCutObject(target);
            }
            // Cleared together to keep the parallel collections the same length.
            coCuttingTargets.Clear();
            coCuttingGameObject.Clear();
            cuttingHits.Clear();
        }
        
        private void ResetNotCutObject(FoodController food)
        {
            
        }

        #endregion
        #endregion
    }
}
