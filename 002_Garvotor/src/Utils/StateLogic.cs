/*
 * The logic of one state of a StateMachineMonoBehaviourSingleton. stateUpdatesCount restarts at 0
 * on every entry and is 1 during the first update after it.
 */
namespace Garvotor.Utils
{
    public abstract class StateLogic<TState, TLogic> where TLogic : StateLogic<TState, TLogic>
    {
        protected int stateUpdatesCount;

        internal void EnterState()
        {
            stateUpdatesCount = 0;
            OnEnterState();
        }

        internal void UpdateState()
        {
            stateUpdatesCount++;
            OnUpdateState();
        }

        internal void ExitState()
        {
            OnExitState();
        }

        protected virtual void OnEnterState()
        {
        }

        protected virtual void OnUpdateState()
        {
        }

        protected virtual void OnExitState()
        {
        }
    }
}
