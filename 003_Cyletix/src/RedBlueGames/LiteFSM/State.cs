using System;

namespace RedBlueGames.LiteFSM
{
    /// <summary>
    /// A state that can be owned by a state machine.
    /// Each state should be identified by an enum of type T. T can even be an int if you want to.
    /// </summary>
    public class State<T> : IState<T> where T : struct, IConvertible, IComparable, IFormattable
    {
        /// <summary>
        /// While isEntering or isExiting is set, Update polls that phase instead of calling the
        /// regular update delegate.
        /// </summary>
        private bool isEntering;
        private bool isExiting;
        private T nextState;

        public delegate void EnterMethod(T prevState);
        public delegate bool EnteringUpdate();
        public delegate void ExitMethod(T nextState);
        public delegate bool ExitingUpdate();
        public delegate void UpdateMethod();
        public delegate void FixedUpdateMethod();
        public delegate void LateUpdateMethod();

        public T ID
        {
            get;
            private set;
        }

        public EnterMethod enter;
        public ExitMethod exit;
        public UpdateMethod update;
        public FixedUpdateMethod fixedUpdate;
        public LateUpdateMethod lateUpdate;
        public EnteringUpdate enteringUpdate;
        public ExitingUpdate exitingUpdate;


        /// <summary>
        /// Constructor that allows you to define the Enter/Exit/Update methods
        /// </summary>
        public State(T ID, EnterMethod enter = null, ExitMethod exit = null, UpdateMethod update = null, FixedUpdateMethod fixedUpdate = null, LateUpdateMethod lateUpdate = null)
        {
            // enteringUpdate and exitingUpdate are not constructor parameters; assign them
            // afterwards to get the polled entering and exiting phases.
            this.ID = ID;
            this.enter = enter;
            this.exit = exit;
            this.update = update;
            this.fixedUpdate = fixedUpdate;
            this.lateUpdate = lateUpdate;
        }

        public void Enter(T prevState)
        {
            // This considers that "isEntering" will never turned false unless enteringUpdate() returns true.
            if (enteringUpdate != null)
            {
                // The flag is raised only when an entering poll exists. Update then calls it once
                // per tick until it returns true.
                this.isEntering = true;
            }

            if (enter != null)
            {
                enter(prevState);
            }
        }

        public void Exit(T nextState)
        {
            // With an exiting poll, the target state is stored for the polled phase instead of
            // calling exit here. Without one, exit runs immediately.
            if (exitingUpdate != null)
            {
                isExiting = true;
                this.nextState = nextState;
            }
            else if (exit != null)
            {
                exit(nextState);
            }
        }

        /// <summary>
        /// Only one branch runs per call. Entering takes precedence over exiting, and the regular
        /// update runs only when neither is active.
        /// </summary>
        public void Update()
        {
            if (isEntering)
            {
                isEntering = !enteringUpdate();
            }
            else if (isExiting)
            {
                isExiting = !exitingUpdate();

                // Note: Give priority to changing the state, so that the user can effectively cancel the
                // ExitingUpdate coroutine.
                if (!isExiting)
                {
                    exit?.Invoke(nextState);
                }
            }
            else
            {
                if (update != null)
                {
                    update();
                }
            }
        }

        public void FixedUpdate()
        {
            if (fixedUpdate != null)
            {
                fixedUpdate();
            }
        }

        public void LateUpdate()
        {
            if (lateUpdate != null)
            {
                lateUpdate();
            }
        }
    }
}
