using System;
using System.Collections.Generic;
using UnityEngine;

namespace RedBlueGames.LiteFSM
{
    /// <summary>
    /// A simple and lightweight FSM. It is broken up into "State"s that can be identified
    /// by enums. Each state implements it's own Update() function that is called by the owning
    /// state machine.
    /// An enum should be used to identify the states stored in the state machine. All of the possible
    /// states in the enum must have a corresponding state in the state machine. This is to prevent bugs
    /// about a missing state. An enum with 4 possible values should also have 4 states stored in the state
    /// machine.
    /// T must be of the Enum type.
    /// </summary>
    [Serializable]
    public class StateMachine<T> : IStateMachine<T> where T : struct, IConvertible, IComparable, IFormattable
    {
        public delegate void OnChangeMethod(T curr, T prev);

        /// <summary>
        /// Gets the current state ID.
        /// </summary>
        /// <value>The state of the current.</value>
        public T CurrentStateID
        {
            get
            {
                return currentStateID;
            }
        }

        /// <summary>
        /// Gets the current state.
        /// </summary>
        /// <value>The current state.</value>
        private IState<T> CurrentState
        {
            get
            {
                // The lookup throws if the ID has no entry. Initialize's verification ensures
                // every enum member has one.
                return this.states[currentStateID];
            }
        }

        public Dictionary<T, IState<T>> states;
        [SerializeField]
        private T currentStateID;
        private T previousStateID;
        public string name = "NoName";

        public State<T>.UpdateMethod updateMethod;
        public State<T>.FixedUpdateMethod fixedUpdateMethod;

        public State<T>.LateUpdateMethod lateUpdateMethod;
        /// <summary>
        /// False until Start runs or a non-delayed Initialize enters the first state. ChangeState
        /// routes to Start while this is false.
        /// </summary>
        protected bool isStarted = false;

        public bool debug;

        public OnChangeMethod onChange;

        /// <summary>
        /// Initializes a new instance of the state machine with uninitialized states.
        /// </summary>
        public StateMachine()
        {
            // currentStateID is still default(T) here, the member whose numeric value is 0. T
            // needs such a member, or the immediate Enter lookup throws.
            this.Initialize(currentStateID);
        }

        /// <summary>
        /// Initializes a new instance of the state machine with uninitialized states.
        /// </summary>
        public StateMachine(T initialStateID)
        {
            this.Initialize(initialStateID);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RedBlueGames.LiteFS.StateMachine`1"/> class.
        /// </summary>
        /// <param name="states">States.</param>
        /// <param name="initialStateID">Initial state I.</param>
        public StateMachine(IState<T>[] states, T initialStateID, State<T>.UpdateMethod updateMethod = null, State<T>.FixedUpdateMethod fixedUpdateMethod = null, OnChangeMethod onChange = null)
        {
            this.Initialize(states, initialStateID, false, updateMethod, fixedUpdateMethod, onChange);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RedBlueGames.LiteFS.StateMachine`1"/> class.
        /// The initial state ID will be the first state in the States array (Element 0), and will not be Entered
        /// until Update or ChangeState is called by another object.
        /// </summary>
        public StateMachine(IState<T>[] states, State<T>.UpdateMethod updateMethod = null, State<T>.FixedUpdateMethod fixedUpdateMethod = null, OnChangeMethod onChange = null)
        {
            // The initial ID passed is default(T), not read from the array. Nothing is entered
            // until Start or the first ChangeState.
            this.Initialize(states, currentStateID, true, updateMethod, fixedUpdateMethod, onChange);
        }

        /// <summary>
        /// Takes the states as loose arguments. Like the array constructor without an initial ID,
        /// nothing is entered until Start or the first ChangeState.
        /// </summary>
        public StateMachine(params IState<T>[] states)
        {
            this.Initialize(states, currentStateID, true);
        }

        /// <summary>
        /// Changes the state of the FSM to the desired State
        /// </summary>
        /// <param name="desiredStateID">Desired state.</param>
        public void ChangeState(T desiredStateID)
        {
            // If this is the first call to ChangeState, Start() the machine.
            if (!this.isStarted)
            {
                // On a delayed machine the first ChangeState only enters the desired state. No
                // Exit is called and onChange is not raised.
                this.Start(desiredStateID);
                return;
            }

            if (desiredStateID.Equals(this.currentStateID))
            {
                // We're already in this state; this should be a no-op.
                // Note that this prevents the enter/exit methods from getting called
                // repeatedly if ChangeState is called repeatedly with the same state ID.
                return;
            }

            // Exit runs while the old ID is still current. Enter then runs on the new state, and
            // only after that does onChange get (new, old).
            this.CurrentState.Exit(desiredStateID);

            this.previousStateID = this.currentStateID;
            this.currentStateID = desiredStateID;

            this.CurrentState.Enter(this.previousStateID);
            onChange?.Invoke(this.CurrentStateID, this.previousStateID);
        }

        // Methods for updates
        #region UpdateLoop
        public void Update()
        {
            // The current state's update runs before the machine-wide updateMethod.
            this.CurrentState.Update();

            if (this.updateMethod != null)
                this.updateMethod();

            if (debug)
            {
                // The watch entry is keyed by name, so machines sharing the default "NoName"
                // report under one key.
                VariableWatcher.Watch(name, this.currentStateID, "");
            }
        }

        /// <summary>
        /// FixedUpdate is called once per Frame by the owner of the State Machine
        /// </summary>
        public void FixedUpdate()
        {
            this.CurrentState.FixedUpdate();

            if (this.fixedUpdateMethod != null)
                this.fixedUpdateMethod();
        }

        /// <summary>
        /// LateUpdate is called once per frame by the owner of the State Machine
        /// </summary>
        public void LateUpdate()
        {
            this.CurrentState.LateUpdate();

            if (this.lateUpdateMethod != null)
                this.lateUpdateMethod();
        }
        #endregion

        /// <summary>
        /// Allows the FSM to Update(). This will trigger the initial "Enter" call of the object that is first
        /// in the state machine.
        /// </summary>
        public void Start(T initialStateID)
        {
            if (this.isStarted)
            {
                return;
            }

            this.isStarted = true;
            this.currentStateID = initialStateID;
            // Enter receives the initial ID as its previous state, since nothing preceded it.
            // previousStateID is left unchanged.
            this.CurrentState.Enter(initialStateID);
        }

        /// <summary>
        /// Initializes the State Machine with uninitialized states. Note that this will have
        /// numStates * numEnums Count, so if the Enum is very large in conjunction with a lot of state machines,
        /// there will be a lot of copied Enter and Update calls.
        /// </summary>
        private void Initialize(T initialStateID)
        {
            // Builds one empty State per enum value, so ChangeState works without any callbacks
            // configured.
            Array values = Enum.GetValues(typeof(T));
            int len = values.Length;
            State<T>[] states = new State<T>[len];

            for (int i = 0; i < len; ++i)
            {
                states[i] = new State<T>((T)values.GetValue(i));
            }
            Initialize(states, initialStateID);
        }

        /// <summary>
        /// Initializes the State Machine.
        /// </summary>
        private void Initialize(IState<T>[] states, T initialStateID, bool delayInitialEnter = false, State<T>.UpdateMethod updateMethod = null, State<T>.FixedUpdateMethod fixedUpdateMethod = null, OnChangeMethod onChange = null)
        {
            // Validation runs before the dictionary is filled. A bad set fails with an
            // ArgumentException listing the IDs, not at Dictionary.Add.
            VerifyTIsEnum();
            VerifyStatesRepresentAllEntriesOfT(states);

            // Add the states
            this.states = new Dictionary<T, IState<T>>();
            for (int i = 0; i < states.Length; ++i)
            {
                this.states.Add(states[i].ID, states[i]);
            }

            this.currentStateID = initialStateID;
            // The initial Enter happens before the callbacks below are assigned, and onChange is
            // never raised for the initial state.
            if (!delayInitialEnter)
            {
                this.CurrentState.Enter(initialStateID);
                isStarted = true;
            }

            this.updateMethod = updateMethod;
            this.fixedUpdateMethod = fixedUpdateMethod;
            this.onChange = onChange;
        }

        public bool IsNow(T state)
        {
            return currentStateID.Equals(state);
        }

        /// <summary>
        /// The generic constraint also admits non-enum structs such as int, so the enum requirement
        /// is enforced here at run time.
        /// </summary>
        private void VerifyTIsEnum()
        {
            if (!typeof(T).IsEnum)
            {
                throw new System.ArgumentException("StateMachine trying to initialize with an invalid generic type. Generic type (T) is not an Enum. Type: " + typeof(T).ToString());
            }
        }

        private void VerifyStatesRepresentAllEntriesOfT(IState<T>[] states)
        {
            VerifyStatesArentMissing(states);
            VerifyNoStatesAreDuplicates(states);
        }

        private void VerifyStatesArentMissing(IState<T>[] states)
        {
            // Verify that all of the states are represented
            T[] missingIDs = GetMissingIDs(states);
            if (missingIDs.Length > 0)
            {
                string idList = "StateMachine trying to initialize with an invalid set of states. Not enough states passed in. Missing states: ";

                foreach (T id in missingIDs)
                {
                    idList += id.ToString();
                    if (!id.Equals(missingIDs[missingIDs.Length - 1]))
                    {
                        idList += ", ";
                    }
                }
                throw new System.ArgumentException(idList);
            }
        }

        /// <summary>
        /// Returns the members of T that no state carries, in Enum.GetValues order.
        /// </summary>
        private static T[] GetMissingIDs(IState<T>[] states)
        {
            // Save IDs in a list
            List<T> stateIDs = new List<T>();
            foreach (IState<T> state in states)
            {
                stateIDs.Add(state.ID);
            }

            Array enumStates = Enum.GetValues(typeof(T));
            List<T> missingIDs = new List<T>();

            for (int i = 0; i < enumStates.Length; ++i)
            {
                T id = (T)enumStates.GetValue(i);

                if (!stateIDs.Contains(id))
                {
                    missingIDs.Add(id);
                }
            }
            return missingIDs.ToArray();
        }

        private void VerifyNoStatesAreDuplicates(IState<T>[] states)
        {
            T[] duplicateIDs = GetDuplicateIDs(states);
            if (duplicateIDs.Length > 0)
            {
                string idList = "StateMachine trying to initialize with an invalid set of states. Duplicate states passed in. Duplicate states: ";

                for (int i = 0; i < duplicateIDs.Length; ++i)
                {
                    idList += duplicateIDs[i].ToString();
                    if (i < duplicateIDs.Length - 1)
                    {
                        idList += ", ";
                    }
                }

                throw new System.ArgumentException(idList);
            }
        }

        /// <summary>
        /// Removing one occurrence per enum value leaves only the extras: states A, A, B, A leave
        /// [A, A]. An ID not defined in T also remains.
        /// </summary>
        private static T[] GetDuplicateIDs(IState<T>[] states)
        {
            // Save IDs in a list so we can remove them while iterating over the enum.
            List<T> stateIDs = new List<T>();
            foreach (IState<T> state in states)
            {
                stateIDs.Add(state.ID);
            }

            // Remove all Enums that are represented once; leftover are duplicates
            Array enumStates = Enum.GetValues(typeof(T));
            for (int i = 0; i < enumStates.Length; ++i)
            {
                T id = (T)enumStates.GetValue(i);
                // List.Remove drops only the first occurrence, which is what leaves the repeats
                // behind.
                if (stateIDs.Contains(id))
                {
                    stateIDs.Remove(id);
                }
            }

            return stateIDs.ToArray();
        }
    }
}
