/*
 * Moves a fry pan with physics while it is focused, and feeds seasoning into its liquid. In
 * Update, Rotating turns the move axes into a per-second rate and smooths a camera aim. In
 * FixedUpdate it turns that rate into a per-step delta that tilts the pan and swings it around a
 * rotation center, sliding that center along z. Sleeping hides the virtual lid, and leaving
 * Rotating tweens the pan back to its parent's position and zero rotation. Every frame the pan's
 * temperature eases toward the fire's. Smell particles show while the cursor hovers the pan.
 * Particle hits add the dragged seasoning box's content to the liquid.
 */
using Cooking.Seasoning;
using DG.Tweening;
using Cyletix;
using Cyletix.Extensions;
using RedBlueGames.LiteFSM;
using UnityEngine;
using UnityEngine.Serialization;

namespace Cooking
{
    [SelectionBase]
    public class FryPanController : MonoBehaviour, INoCursorController
    {
        /// <summary>
        /// Built in Start; SetActive, OnFocus and OnUnfocus switch it between Sleeping and
        /// Rotating.
        /// </summary>
        public StateMachine<FryPanState> state;
        
        [SerializeField] protected float sphereRadius = 1;
        [SerializeField] protected float rotateScale = 0.5f;
        [SerializeField] protected float maxRotateSpeed = 2;
        [SerializeField] protected float panShakeScale = 0.2f;
        /// <summary>
        /// Euler bounds passed to ClampRotation each physics step, limiting the tilt around x and z
        /// to ten degrees either way by default.
        /// </summary>
        [SerializeField] protected Vector3 rotationMin = new Vector3(-10, 0, -10);
        [SerializeField] protected Vector3 rotationMax = new Vector3(10, 0, 10);
        /// <summary>
        /// Multiplies the input rate only when a move axis comes from a joystick, not from the
        /// mouse.
        /// </summary>
        [SerializeField] protected float controllerSensitivity = 5;
        /// <summary>
        /// Limits how far the rotation center may slide along world z from its starting position.
        /// </summary>
        [SerializeField] protected Range zMovingRange = new Range(-1, 1);
        [SerializeField] protected float zMovingScale = 0.1f;
        
        /// <summary>
        /// Accumulates input since Rotating was entered and is reset to zero on entry.
        /// </summary>
        private Vector2 virtualScreenPosition;
        
        [SerializeField] protected bool isActive;
        [SerializeField] protected bool debug;

        [SerializeField] protected Transform foodGroup;

        [SerializeField] protected GameObject virtualLid;

        [SerializeField] protected Transform rotateCenter;

        [SerializeField] private AnimationCurve zMovingCurve;
        
        [SerializeField] public float temperature;
        
        /// <summary>
        /// Smoothing time for SmoothDamp, so larger values make the pan's temperature lag the
        /// fire's longer.
        /// </summary>
        [SerializeField] public float heatTime = 10;

        /// <summary>
        /// fire is the source of the heat.
        /// </summary>
        [SerializeField] public FireController fire;
        [FormerlySerializedAs("oil")] [SerializeField] public Liquid liquid;

        /// <summary>
        /// Input rate per second, written in Update and consumed as a per-step delta in
        /// FixedUpdate.
        /// </summary>
        protected Vector2 screenPositionV;
        protected Vector3 initialDirection;
        protected float initialDistance;
        protected float distance;
        protected Quaternion rotation;

        protected Vector3 initialRotateCenterPos;
        protected float rotateCenterRelativeZ;

        protected Rigidbody rig;

        /// <summary>
        /// camera
        /// </summary>
        [SerializeField] protected Transform vCamTrans;
        [SerializeField] protected float camAimSmoothSpeed = 2;
        [SerializeField] protected Transform vCamAim;
        [SerializeField] protected Vector3 currentSmoothedVCamAimPos;
        protected float temperatureV;

        [SerializeField] protected Cooking.Particles.SmellParticles smellParticles;
        private void Awake()
        {
            rig = GetComponent<Rigidbody>();
            currentSmoothedVCamAimPos = vCamAim.position;
        }

        void Start()
        {
            state = new StateMachine<FryPanState>(
                new[]
                {
                    new State<FryPanState>(FryPanState.Sleeping, this.Sleeping_Enter, this.Sleeping_Exit, this.Sleeping_Update),
                    new State<FryPanState>(FryPanState.Rotating, Rotating_Enter, Rotating_Exit, Rotating_Update, Rotating_FixedUpdate)
                },
                FryPanState.Sleeping
                );
            // Offset from the rotation center to the pan; its length is kept as distance before it
            // is normalized, so a pan 0.5 below the center gives distance 0.5 and direction (0,
            // -1, 0).
            initialDirection = transform.position - rotateCenter.position;
            initialDistance = distance = initialDirection.magnitude;
            rotation = Quaternion.FromToRotation(-rotateCenter.up, initialDirection);
            initialDirection = initialDirection.normalized;

            initialRotateCenterPos = rotateCenter.position;

            // Applies the serialized isActive so the pan can start in Rotating.
            SetActive(isActive);

        }
        void Update()
        {
            state.Update();
            // Eases toward the fire's temperature; Liquid reads this value as the target for its
            // own temperature.
            temperature =Mathf.SmoothDamp(temperature, fire.temperature, ref temperatureV, heatTime);
            // The smell particles follow cursor hover on the pan's rigidbody every frame, whatever
            // the state.
            smellParticles.enabled = NainaiCursorManager.I.CheckIsHovering(rig, false);
        }

        void FixedUpdate()
        {
            state.FixedUpdate();
        }

        public void SetActive(bool toActive)
        {
            isActive = toActive;
            if (toActive)
            {
                state.ChangeState(FryPanState.Rotating);
            }
            else
            {
                state.ChangeState(FryPanState.Sleeping);
            }
        }

        void Sleeping_Enter(FryPanState newState)
        {
            virtualLid.SetActive(false);
        }

        void Sleeping_Update()
        { }
        void Sleeping_Exit(FryPanState newState)
        {
            
        }

        void Rotating_Enter(FryPanState newState)
        {
            virtualLid.SetActive(true);
            virtualScreenPosition = Vector2.zero;
        }

        void Rotating_Exit(FryPanState nextState)
        {
            screenPositionV = Vector2.zero;
            rotateCenterRelativeZ = 0;
            // Over half a second the pan turns back to zero rotation and moves to its parent's
            // position, so it settles wherever the parent is.
            rig.DORotate(Vector3.zero, .5f);
            rig.DOMove(transform.parent.position, .5f);
        }

        void Rotating_Update()
        {
            screenPositionV = CookInput.Player.GetAxis2D(CookAction.MoveX, CookAction.MoveZ);
            // Dividing the frame's axis by deltaTime gives a rate, so an axis of 0.02 in a 0.01
            // second frame becomes 2 per second. FixedUpdate then scales it back by the physics
            // step.
            screenPositionV /= Time.deltaTime;
            if (CookInput.IsController(CookAction.MoveX) ||
                CookInput.IsController(CookAction.MoveZ)) screenPositionV *= controllerSensitivity;
            
            // The aim eases toward vCamAim, but its x is pinned to the camera's own x, so LookAt
            // only pitches the camera and never turns it sideways.
            currentSmoothedVCamAimPos = Vector3.Lerp(currentSmoothedVCamAimPos, vCamAim.position, Time.deltaTime * camAimSmoothSpeed);
            currentSmoothedVCamAimPos.x = vCamTrans.position.x;
            vCamTrans.LookAt(currentSmoothedVCamAimPos);

        }

        void Rotating_FixedUpdate()
        {
            // inputDelta is this physics step's input; y both tilts the pan and slides the center
            // along z.
            Vector2 inputDelta = screenPositionV * Time.fixedDeltaTime;
            virtualScreenPosition += inputDelta;
            // With zMovingScale 0.1, a y delta of 0.5 slides the center by 0.05, held inside
            // zMovingRange.
            rotateCenterRelativeZ = zMovingRange.Clamp(rotateCenterRelativeZ + inputDelta.y * zMovingScale);
            Vector3 targetPos = initialRotateCenterPos;
            targetPos.z += rotateCenterRelativeZ;
            Debug.DrawLine(transform.position, transform.position + Vector3.right, Color.yellow, 10);
            // Forward input tilts around x with a negative sign, and sideways input tilts around
            // z. The tilt is composed onto the current rigidbody rotation, so it builds up over
            // steps until clamped.
            Quaternion targetRotation = Quaternion.Euler(-inputDelta.y * rotateScale, 0, inputDelta.x * rotateScale);
            rotation = rig.rotation * targetRotation;
            rotation = rotation.ClampRotation(rotationMin, rotationMax);
            // The pan sits at the shifted center plus its rotated starting offset at a constant
            // distance, so it swings around the center rather than spinning in place.
            Vector3 nextPos = rotation * initialDirection * distance + targetPos;
            this.Watch("rotate position", nextPos);
            // Moving through the rigidbody keeps the motion in the physics step, so colliding food
            // is pushed along.
            rig.MovePosition(nextPos);
            rig.MoveRotation(rotation);
        }


        public void OnFocus()
        {
            SetActive(true);
        }

        public void OnUnfocus()
        {
            SetActive(false);
        }
        
        /// <summary>
        /// Each collision message adds the dragged box's flow rate scaled by frame time, not by the
        /// number of particles that hit. Nothing is added when no box is being dragged.
        /// </summary>
        void OnParticleCollision(GameObject other)
        {
            SeasoningBox currSeasoningBox = SeasoningBoxManager.Instance.currDragging.Curr;
            if (currSeasoningBox)
            {
                liquid.AddContent(currSeasoningBox.seasoningType, currSeasoningBox.flowRate * Time.deltaTime);
            }
        }
    }
}
