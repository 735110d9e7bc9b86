/*
 * Runs the camera and input for a cutting view through a three-state machine (Inactive, Waiting,
 * Cutting) driven by the knife's own state machine. Start builds the machine in Inactive and
 * subscribes to knife state changes. Update ticks the machine and, while the view is activated,
 * eases the virtual camera's local position toward targetCamPos, which the state handlers set. In
 * Waiting the target follows the cursor, and holding the cursor on a screen edge asks the views
 * manager to go back. In Cutting the camera moves to a fixed spot, back navigation and
 * interactions are blocked, and HUD hints are shown.
 */
using UnityEngine;
using Cyletix;
using Cooking.Goals;
using Cinemachine;
using UnityEngine.Events;
using LiteFSM = RedBlueGames.LiteFSM;

namespace Cooking
{
    public class CuttingViewManager : BaseView
    {
        /// <summary>
        /// The cursor's horizontal screen fraction picks a point in this range for the camera's x
        /// offset.
        /// </summary>
        [SerializeField]
        protected Range vCamXRange = new(-0.02f, 0.2f);
        /// <summary>
        /// The cursor's vertical screen fraction picks a point in this range for the camera's z
        /// offset.
        /// </summary>
        [SerializeField]
        protected Range vCamZRange = new(0.053f, -0.216f);
        [SerializeField]
        protected Vector3 cuttingCamPos = new Vector3(0, 0, -0.18f);
        [SerializeField] 
        protected float camSmoothTime = 0.1f;
        [SerializeField]
        protected KnifeController knifeController;
        [SerializeField]
        protected CuttingBoardController cuttingBoardController;
        [SerializeField]
        protected InteractableData cuttingBoardRotateInteractable;
        
        protected LiteFSM.StateMachine<CuttingViewState> state;
        public CuttingViewState CurrentState => state.CurrentStateID;

        protected Vector3 targetCamPos;
        protected Vector3 currentCamPosVelocity;
        protected Vector3 currentCamPos;
        /// <summary>
        /// Seconds the cursor has stayed exactly on a screen border, reset to zero as soon as it
        /// leaves.
        /// </summary>
        protected float onEdgeTime;

        void Start()
        {
            state = new LiteFSM.StateMachine<CuttingViewState>(new LiteFSM.IState<CuttingViewState>[]
            {
                new LiteFSM.State<CuttingViewState>(CuttingViewState.Inactive, Inactive_Enter, Inactive_Exit),
                new LiteFSM.State<CuttingViewState>(CuttingViewState.Waiting, Waiting_Enter, null, Waiting_Update),
                new LiteFSM.State<CuttingViewState>(CuttingViewState.Cutting, Cutting_Enter, Cutting_Exit, Cutting_Update)
            }, CuttingViewState.Inactive);

            // Knife transitions are what move the view between Waiting and Cutting.
            knifeController.KnifeStateMachine.onChange += HandleKnifeStateChange;
        }

        void Update()
        {
            state.Update();

            if (isActivated)
            {
                // The velocity is kept between frames so the easing stays continuous across calls.
                currentCamPos = Vector3.SmoothDamp(currentCamPos, targetCamPos, ref currentCamPosVelocity, camSmoothTime);
                vCam.transform.localPosition = currentCamPos;
            }
        }

        void Inactive_Enter(CuttingViewState prevState)
        {
            // Both values are zeroed so a reactivated view starts centred instead of gliding from
            // an old position.
            currentCamPos = targetCamPos = Vector3.zero;
        }

        void Inactive_Exit(CuttingViewState nextState)
        {
        }

        void Waiting_Enter(CuttingViewState prevState)
        {
            targetCamPos = Vector3.zero;
        }

        void Waiting_Update()
        {
            CameraFollowCursor();
            CheckWantLeave();
        }

        void Cutting_Enter(CuttingViewState prevState)
        {
            targetCamPos = cuttingCamPos;

            // Each blocker is set with this view as owner and released with the same owner in
            // Cutting_Exit.
            MonoSingleton<ViewsManager>.Instance.backBlocker.Set(this);

            MonoSingleton<HudController>.Instance.SetOperation(OperationButton.Left, true, this, "Chop");
            MonoSingleton<HudController>.Instance.SetOperation(OperationButton.Right, true, this, "Put down");
            MonoSingleton<HudController>.Instance.SetOperation(OperationButton.Middle, true, this, "Rotate Knife");

            MonoSingleton<InteractionManager>.Instance.allBlocker.Set(this);
        }

        void Cutting_Exit(CuttingViewState nextState)
        {
            MonoSingleton<HudController>.Instance.SetOperation(OperationButton.Left, false, this, "Chop");
            MonoSingleton<HudController>.Instance.SetOperation(OperationButton.Right, false, this, "Put down");
            MonoSingleton<HudController>.Instance.SetOperation(OperationButton.Middle, false, this, "Rotate Knife");

            MonoSingleton<ViewsManager>.Instance.backBlocker.Unset(this);
            MonoSingleton<InteractionManager>.Instance.allBlocker.Unset(this);
        }

        void Cutting_Update()
        {
            // Sends the knife to ToWaiting, and HandleKnifeStateChange then returns the view to
            // Waiting.
            if (CookInput.Player.GetButtonDown(CookAction.RedoCurrent))
            {
                knifeController.KnifeStateMachine.ChangeState(KnifeState.ToWaiting);
            }
        }

        void CameraFollowCursor()
        {
            var screenPosition = BaseCursorManager.screenPosition;

            // Cursor height drives z and cursor width drives x; a centred cursor gives a fraction
            // of 0.5 for both.
            var z = vCamZRange.LerpUnclamped(screenPosition.y / Screen.height);
            var x = vCamXRange.LerpUnclamped(screenPosition.x / Screen.width);

            targetCamPos = new Vector3(x, 0, z);
        }

        void CheckWantLeave()
        {
            var screenPosition = BaseCursorManager.screenPosition;
            // Exact comparisons, so only a cursor sitting on the border counts, not one that is
            // merely near it.
            if (screenPosition.x == 0 || screenPosition.y == 0 || screenPosition.x == Screen.width || screenPosition.y == Screen.height)
            {
                onEdgeTime += Time.deltaTime;
            }
            else
            {
                onEdgeTime = 0;
            }

            // For example, at 60 frames per second about thirteen frames on the edge are needed
            // before a back request.
            if (onEdgeTime > 0.2f)
            {
                MonoSingleton<ViewsManager>.Instance.TryGoBack();
            }
        }

        void HandleKnifeStateChange(KnifeState curr, KnifeState prev)
        {
            switch (curr)
            {
                // A knife that is entering or already in cutting mode both put the view in
                // Cutting.
                case KnifeState.CuttingMode:
                case KnifeState.ToCutting:
                    state.ChangeState(CuttingViewState.Cutting);
                    break;
                case KnifeState.WaitingMode:
                case KnifeState.ToWaiting:
                    // A knife put down while the view is closed leaves the view Inactive.
                    state.ChangeState(isActivated ? CuttingViewState.Waiting : CuttingViewState.Inactive);
                    break;
            }
        }

        protected override void OnSetActive(bool toActive)
        {
            base.OnSetActive(toActive);

            // Both toggles follow the active flag, so entering enables and leaving disables them.
            MonoSingleton<InteractionManager>.Instance.foodPlacerBlocker.Toggle(this, toActive);
            CursorUIController.Instance.ToggleInteractable(cuttingBoardRotateInteractable, toActive);

            // The view changes state before the knife check below.
            state.ChangeState(toActive ? CuttingViewState.Waiting : CuttingViewState.Inactive);

            // Leaving while the knife is anywhere but WaitingMode puts it down. That change also
            // reaches HandleKnifeStateChange, which keeps this inactive view in Inactive.
            if (!toActive && !knifeController.KnifeStateMachine.IsNow(KnifeState.WaitingMode))
            {
                knifeController.KnifeStateMachine.ChangeState(KnifeState.ToWaiting);
            }
        }
    }
}
