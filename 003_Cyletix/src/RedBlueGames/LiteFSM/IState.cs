using System;

namespace RedBlueGames.LiteFSM
{
    /// <summary>
    /// What a StateMachine calls on its states.
    /// </summary>
    public interface IState<T> where T : struct, IConvertible, IComparable, IFormattable
    {
        T ID { get; }

        void Enter(T prevState);
        void Exit(T nextState);
        void Update();
        void FixedUpdate();
        void LateUpdate();
    }
}
