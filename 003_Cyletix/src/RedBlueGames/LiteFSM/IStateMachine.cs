/*
 * Declares a state machine over an enum-like struct: read, change and test states.
 */
using System;

namespace RedBlueGames.LiteFSM
{
    public interface IStateMachine<T> where T : struct, IConvertible, IComparable, IFormattable
    {
        T CurrentStateID { get; }

        void ChangeState(T desiredStateID);
        bool IsNow(T state);
    }
}
