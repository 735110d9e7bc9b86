/*
 * Runs the cutting board as a two-state machine that starts in Hanging. While Hanging, the board
 * and the fake knife are highlighted when knife clicks are enabled and the cursor hovers either
 * collider, and a take-down interaction through the cursor UI switches to Ready. Entering Ready
 * snaps the board to its parent's origin and plays the take-down sound. A moment later it enables
 * food placing and swaps the fake knife for the real knife and its buttons. Only Hanging_Update
 * changes state and Ready has no exit, so once the board is ready it stays ready.
 */
#nullable enable
using Cooking.BetterOutline;
using Cooking.Classes;
using Cyletix;
using Rewired;
using UnityEngine;
using UnityEngine.Serialization;

using Cooking.Audio;
using Cooking.MobileSim;
using RedBlueGames.LiteFSM;

namespace Cooking
{
    public class CuttingBoardController : MonoBehaviour
    {
        [SerializeField] private FoodPlacer foodPlacer = null!;
        [SerializeField] private KnifeController knifeController = null!;
        [SerializeField] private WorldViewButton knifeViewButton = null!;

        [FormerlySerializedAs("cuttingCollider")] [SerializeField] private Collider cuttingBoardCollider = null!;
        [SerializeField] private GameObject fakeKnife = null!;
        [SerializeField] private Collider fakeKnifeCollider = null!;
        [SerializeField] private OutlineComponent fakeKnifeOutline = null!;
        [SerializeField] private InteractableData takeDownInteractable = null!;
        
        [FormerlySerializedAs("button")] [SerializeField] private WorldViewButton pickUpButton = null!;
        public float rotationSensor = 1f;

        [SerializeField] private LiftShakingHelper shakingHelper = null!;
        
        /// <summary>
        /// Built in Start, so Update relies on Start having run before the first frame.
        /// </summary>
        private StateMachine<CuttingBoardState> cuttingBoardState = null!;
        /// <summary>
        /// Tracks whether the highlight changed, so outlines and cursor UI are toggled once per
        /// change instead of every frame.
        /// </summary>
        private CachedValue<bool> isHighlighting = null!;

        void Awake()
        {
            foodPlacer.enabled = false;
            pickUpButton.isActivated = false;
            // The real knife is hidden at the late-awake event and only shown again when Ready is
            // entered.
            GameLateLifetimeManager.OnGameLateAwake += (() => knifeController.gameObject.SetActive(false));
        }

        void Start()
        {
            isHighlighting = new CachedValue<bool>();
            cuttingBoardState = new StateMachine<CuttingBoardState>(
                new[]
                {
                    new State<CuttingBoardState>(
                        CuttingBoardState.Hanging, Hanging_Enter, Hanging_Exit, Hanging_Update),
                    new State<CuttingBoardState>(CuttingBoardState.Ready, Ready_Enter)
                },
                CuttingBoardState.Hanging
                );
        }

        void Update()
        {
            cuttingBoardState.Update();
        }


        void Hanging_Enter(CuttingBoardState prev)
        {
            knifeController.gameObject.SetActive(false);
            knifeViewButton.isActivated = false;
        }

        void Hanging_Update()
        {
            if (InteractionManager.Instance.isKnifeClickEnabled)
            {
                // Hovering either the board or the fake knife counts, so both colliders light the
                // same highlight.
                isHighlighting.Change(BaseCursorManager.Instance.CheckIsHovering(cuttingBoardCollider, false) ||
                                       BaseCursorManager.Instance.CheckIsHovering(fakeKnifeCollider, false));
            }
            else
            {
                isHighlighting.Change(false);
            }

            // This runs only on the frame the value flips, for example false to true when the
            // cursor first enters the board.
            if (isHighlighting.HasUnhandledChangeThenHandleIt)
            {
                foodPlacer.SetHighlight(isHighlighting.Value);
                fakeKnifeOutline.enabled = isHighlighting.Value;

                CursorUIController.Instance.ToggleInteractable(takeDownInteractable, isHighlighting.Value);
            }

            // Both a current highlight and an interaction this frame are required, so clicking
            // while knife clicks are disabled does nothing.
            if (isHighlighting.Curr && CursorUIController.Instance.IsInteractingThisFrame(takeDownInteractable))
            {
                cuttingBoardState.ChangeState(CuttingBoardState.Ready);
            }
        }

        /// <summary>
        /// Clears the board highlight and the cursor prompt so neither stays on after the board is
        /// taken down.
        /// </summary>
        void Hanging_Exit(CuttingBoardState next)
        {
            foodPlacer.SetHighlight(false);
            CursorUIController.Instance.ExitInteractable(takeDownInteractable);
        }

        void Ready_Enter(CuttingBoardState prev)
        {
            var myTransform = transform;
            // Zero local position and identity rotation put the board exactly on its parent's
            // transform.
            myTransform.localPosition = Vector3.zero;
            myTransform.localRotation = Quaternion.identity;
            
            // The sound plays only when the interactable has one set.
            if (!takeDownInteractable._interactSound.IsNull) AudioManager.Play(takeDownInteractable._interactSound, myTransform);

            // The swap to the real knife, food placing and buttons is deferred by 0.01 seconds
            // through Timer rather than done in this frame.
            Timer.Register(0.01f,
                () =>
                {
                    foodPlacer.enabled = true;
                    fakeKnife.SetActive(false);
                    knifeController.gameObject.SetActive(true);
                    knifeViewButton.isActivated = true;
                    pickUpButton.isActivated = true;
                });
            NainaiAI.Instance.hasTakenDownCuttingBoard = true;
        }
    }
}
