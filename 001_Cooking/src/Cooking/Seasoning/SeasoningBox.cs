/*
 * Drives a draggable seasoning bottle whose tilt comes from one lean value. Each frame, the lean
 * is set by an analog axis, raised while a button is held, or eased back toward rest. The result
 * turns the model around a pivot and sets particle size, emission rate and a flow figure through
 * curves. Crossing a lean threshold plays the Open or Close clip, and crossing another starts or
 * stops pouring with sounds. Dragging lifts the bottle from its placer and drops it back, falling
 * back to the placer found under it at start. Update runs UpdateLean before UpdateParticleSystem,
 * so the particles read this frame's lean.
 */
using Cooking.Classes;
using Cooking.Container;
using Cyletix;
using Cyletix.Extensions;
using RedBlueGames.Tools;
using RedBlueGames.Tools.TextTyper;
using UnityEngine;
using UnityEngine.Serialization;

namespace Cooking.Seasoning
{
    [SelectionBase]
    public class SeasoningBox : MonoBehaviour, IDraggable, IHighlightable
    {
        public Vector3 Position => transform.position;
        public SeasoningType seasoningType;

        public Transform outputPoint;

        [SerializeField] protected Transform model;
        [SerializeField] protected Behaviour outline;
        [SerializeField] protected LiftShakingHelper liftShakingHelper;

        /// <summary>
        /// Placer the bottle was last in; it is set in Start and on each drop, and reused when a
        /// drop passes no placer.
        /// </summary>
        protected IFoodPlacer lastPlacer = null;
        /// <summary>
        /// Position inside that placer to return to; it is recorded when a drag begins and replaced
        /// by a drop's hit point when one is given.
        /// </summary>
        protected Vector3 lastInPlacerPos = default;

        public Transform rotateCenter;

        public bool isButtonLeaning;
        public bool isAxisLeaning;
        /// <summary>
        /// Input for the axis mode, mapped to a lean through leanAngleByAxis.
        /// </summary>
        public float axisLean;

        [SerializeField] protected AnimationCurve leanSpeedByAngle;
        [SerializeField] protected AnimationCurve leanAngleByAxis;
        /// <summary>
        /// Lean is clamped to [minLean, maxLean] each frame; minLean can be raised through MinLean
        /// and is reset to 0 on drop.
        /// </summary>
        [SerializeField] protected float maxLean = 100;
        protected float minLean = 0;

        /// <summary>
        /// Current lean, passed as the angle to SetLocalRotateAround and used as the input of every
        /// curve in this class.
        /// </summary>
        protected float currLean;

        /// <summary>
        /// These flags let Update act only on edges: emission flips at a lean of 90, and leaning
        /// flips above 1.
        /// </summary>
        protected CachedValue<bool> isEmiting = new CachedValue<bool>();
        protected CachedValue<bool> isLeaning = new CachedValue<bool>();

        [SerializeField] protected ParticleSystem ps;
        /// <summary>
        /// The module structs are cached once in Awake; setting their properties writes through to
        /// ps.
        /// </summary>
        protected ParticleSystem.MainModule psMain;
        protected ParticleSystem.EmissionModule psEmit;

        public float MinLean { set => minLean = value; }

        /// <summary>
        /// Authored size and rate, captured in Awake; the curve factors scale these, so a factor of
        /// 1 restores them.
        /// </summary>
        protected Vector3 psInitialSize;
        protected float psInitialRate;

        /// <summary>
        /// By default, both curves rise from 0.01 at lean 0 to 0.7 at lean 180.
        /// </summary>
        [SerializeField] protected AnimationCurve psSizeCurve = new AnimationCurve(
            new Keyframe(0, 0.01f),
            new Keyframe(180, 0.7f)
        );
        [SerializeField] protected AnimationCurve psEmitCurve = new AnimationCurve(
            new Keyframe(0, 0.01f),
            new Keyframe(180, 0.7f)
        );

        /// <summary>
        /// Product of the size factor and the scaled emission rate, recomputed each frame; at lean
        /// 180 with the default curves and an initial rate of 10, this is 0.7 * 7 = 4.9.
        /// </summary>
        public float flowRate;

        public FMODUnity.EventReference _pickUpSound, _putBackSound, _pourStartSound, _pourEndSound;

        [SerializeField] protected RedBlueGames.Tools.TextTyper.TextTyper enTextTyper;
        [SerializeField] protected AnnotationVertical annotation;
        protected Animation animation;
        private void Awake()
        {
            animation = GetComponent<Animation>();
            psMain = ps.main;
            psEmit = ps.emission;
            // The base multipliers are stored before ps stops, so later frames scale from the
            // authored values instead of compounding.
            psInitialSize = new Vector3(psMain.startSizeXMultiplier, psMain.startSizeYMultiplier, psMain.startSizeZMultiplier);
            psInitialRate = psEmit.rateOverTimeMultiplier;
            ps.Stop();
        }

        // Start is called before the first frame update
        void Start()
        {
            RaycastHit hit;
            // Probes 0.5 down from just above the bottle on the SeasoningBoxPlacer layer to find the
            // placer it starts in, so a drop without a placer can return it there.
            if (Physics.Raycast(transform.position.GetAddY(0.1f), Vector3.down, out hit, 0.5f, Layers.Masks.SeasoningBoxPlacer))
            {
                lastPlacer = SeasoningBoxPlacer.GetByMyCollider(hit.collider);
            }
        }

        // Update is called once per frame
        void Update()
        {
            UpdateLean();
            UpdateParticleSystem();
            // The clip plays only on the frame leaning changes, so holding a lean does not restart
            // it.
            if (isLeaning.HasUnhandledChangeThenHandleIt)
            {
                bool curr = isLeaning.Curr;
                if (animation != null)
                {

                    animation.Play(curr ? "Open" : "Close");
                }
            }
        }

        private void UpdateLean()
        {
            if (isAxisLeaning)
            {
                // Axis mode sets the lean directly, with no easing.
                currLean = leanAngleByAxis.Evaluate(axisLean);
            }
            else if (isButtonLeaning)
            {
                // Button mode raises the lean at a speed that itself depends on the current lean.
                currLean = currLean + Time.deltaTime * leanSpeedByAngle.Evaluate(currLean);
            }
            else
            {
                // With no input, the lean falls 1.5 times faster than it would rise; a curve speed
                // of 20 gives 30 per second down.
                currLean = currLean - Time.deltaTime * leanSpeedByAngle.Evaluate(currLean) * 1.5f;
            }

            currLean = Mathf.Clamp(currLean, minLean, maxLean);
            // Pouring runs from 90 up, while the Open state holds at anything above 1.
            isEmiting.Change(currLean >= 90);
            isLeaning.Change(currLean > 1);
            
            model.SetLocalRotateAround(rotateCenter.localPosition, rotateCenter.forward, currLean);
        }

        private void UpdateParticleSystem()
        {
            if (isEmiting.HasUnhandledChangeThenHandleIt)
            {
                var isEmit = isEmiting.Curr;
                if (isEmit)
                {
                    ps.Play();                    
                }
                else
                {
                    ps.Stop();
                }
                // One start or end sound plays per emission edge, not every frame.
                Cooking.Audio.AudioManager.Play(isEmit ? _pourStartSound : _pourEndSound, transform);
            }

            float sizeFactor = psSizeCurve.Evaluate(currLean);
            psMain.startSizeXMultiplier = psInitialSize.x * sizeFactor;
            psMain.startSizeYMultiplier = psInitialSize.y * sizeFactor;
            psMain.startSizeZMultiplier = psInitialSize.z * sizeFactor;
            
            float emitFactor = psInitialRate * psEmitCurve.Evaluate(currLean);
            psEmit.rateOverTimeMultiplier = emitFactor; 

            flowRate = sizeFactor * emitFactor;
        }

        public void SetHighlight(bool enable)
        {
            outline.enabled = enable;
            if(annotation)
                annotation.SetActive(enable);
        }

        public void OnStartDragging()
        {
            // The current placer is told the bottle is leaving before the pickup position is
            // saved.
            lastPlacer?.OnRemoveFood(this);
            lastInPlacerPos = transform.position;
            liftShakingHelper.Shake(transform, true);
            Audio.AudioManager.Play(_pickUpSound, transform);
            
        }

        public void OnEndDragging(IFoodPlacer placer, Vector3? rayHitPos = null)
        {
            // All lean inputs and the minimum are reset, so the bottle eases back upright after
            // release.
            isAxisLeaning = false;
            isButtonLeaning = false;
            axisLean = 0;
            minLean = 0;

            // A null placer means the drop found no target; the bottle then goes back to the last
            // placer at the last stored position.
            lastPlacer = placer ?? lastPlacer;
            lastInPlacerPos = rayHitPos ?? lastInPlacerPos;
            lastPlacer.OnPlaceItem(this, lastInPlacerPos);
            liftShakingHelper.Shake(transform, false);
            Audio.AudioManager.Play(_putBackSound, transform);
        }

        public void SetBottomPosition(Vector3 pos)
        {
            transform.position = pos;
        }

        public void SetContainer(Transform container)
        {
            transform.parent = container;
        }

        public void ChangeView(FoodViewState state)
        {
        }

        /// <summary>
        /// Maps a tag to a SeasoningType; any tag not listed here, null included, falls back to
        /// Water.
        /// </summary>
        public static SeasoningType GetSeasoningType(string tag)
        {
            switch (tag)
            {
                case Tags.Oil:
                    return SeasoningType.Oil;
                case Tags.Salt:
                    return SeasoningType.Salt;
                case Tags.Water:
                    return SeasoningType.Water;
                case Tags.SoySauce:
                    return SeasoningType.SoySauce;
            }

            return SeasoningType.Water;
        }
    }
}
