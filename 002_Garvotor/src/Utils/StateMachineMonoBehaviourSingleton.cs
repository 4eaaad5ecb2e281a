/*
 * A singleton that is always in one of its states. Each state's logic is created once by
 * OnSetupStates and kept, so it remembers what it did on an earlier visit. The default state is
 * entered on Start; SwitchToState exits the current logic and enters the new one, and every frame
 * updates the current one.
 */
using System.Collections.Generic;

namespace Garvotor.Utils
{
    public abstract class StateMachineMonoBehaviourSingleton<TSelf, TState, TLogic> : MonoBehaviourSingleton<TSelf>
        where TSelf : UnityEngine.MonoBehaviour
        where TLogic : StateLogic<TState, TLogic>
    {
        private readonly Dictionary<TState, TLogic> states = new Dictionary<TState, TLogic>();

        public TLogic StateLogic { get; private set; }

        public TState State { get; private set; }

        protected abstract TState GetDefaultState();

        protected abstract void OnSetupStates();

        protected void AddState<T>(TState state) where T : TLogic, new()
        {
            states[state] = new T();
        }

        protected override void Initialize()
        {
            OnSetupStates();
        }

        protected virtual void Start()
        {
            SwitchToState(GetDefaultState());
        }

        protected virtual void Update()
        {
            if (StateLogic != null)
            {
                StateLogic.UpdateState();
            }
        }

        public void SwitchToState(TState newState)
        {
            if (StateLogic != null)
            {
                StateLogic.ExitState();
            }

            State = newState;
            StateLogic = states[newState];
            StateLogic.EnterState();
        }
    }
}
