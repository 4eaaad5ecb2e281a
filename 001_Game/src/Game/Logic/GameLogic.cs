/*
 * Top-level game state machine built on a generic singleton base. It registers five states keyed
 * by GameState and starts in Loading. The typed getters cast the current StateLogic and return
 * null when a different state is active. The switch methods change state first and then pass
 * parameters to the new state's logic, so that logic exists before it receives them. RestartApp
 * shuts down popups, triggers, tasks and time state before it returns to Loading.
 */
using Garvotor.TaskTriggers;
using Garvotor.Utils;
using Game.Logic.Gameplay.Levels;
using Game.Logic.Narrative;
using Garvotor.Tasks;
using Game.Utils;
using UnityEngine;
using Garvotor.UI;
using Game.Logic.LiveOps.Actions;
using Game.Monetization;

namespace Game.Logic
{
    public class GameLogic : StateMachineMonoBehaviourSingleton<GameLogic, GameState, GameStateLogic>
    {
        protected override GameState GetDefaultState()
        {
            return GameState.Loading;
        }

        protected override void OnSetupStates()
        {
            AddState<GameStateLoading>(GameState.Loading);
            AddState<GameStateMain>(GameState.Main);
            AddState<GameStateGamePlay>(GameState.GamePlay);
            AddState<GameStateFreeMode>(GameState.FreeMode);
            AddState<GameStateBaseBuilding>(GameState.BaseBuilding);
        }

        public GameStateLoading GetGameStateLoading()
        {
            return MonoBehaviourSingleton<GameLogic>.Instance.StateLogic as GameStateLoading;
        }

        public GameStateGamePlay GetGameStateGamePlay()
        {
            return MonoBehaviourSingleton<GameLogic>.Instance.StateLogic as GameStateGamePlay;
        }

        public GameStateMain GetGameStateMain()
        {
            return MonoBehaviourSingleton<GameLogic>.Instance.StateLogic as GameStateMain;
        }

        public GameStateFreeMode GetGameStateFreeMode()
        {
            return MonoBehaviourSingleton<GameLogic>.Instance.StateLogic as GameStateFreeMode;
        }

        public GameStateBaseBuilding GetGameStateBaseBuilding()
        {
            return MonoBehaviourSingleton<GameLogic>.Instance.StateLogic as GameStateBaseBuilding;
        }

        /// <summary>
        /// Precondition: the logic of the target state must implement IGameStateParametrizable,
        /// because the as-cast result is used directly.
        /// </summary>
        public void SwitchToState(GameState newState, IGameStateParameter parameters)
        {
            base.SwitchToState(newState);
            (MonoBehaviourSingleton<GameLogic>.Instance.StateLogic as IGameStateParametrizable).SetGameStateParameters(parameters);
        }

        public void SwitchToStateWithLoader(GameState newState, IGameStateParameter parameters = null)
        {
            // The loader screen is shown before the switch, so it is already up while the new
            // state starts; parameters default to null and are passed on as given.
            MonoBehaviourSingleton<UIManager>.Instance.ShowScreen("LoaderScreen");
            base.SwitchToState(newState);
            (MonoBehaviourSingleton<GameLogic>.Instance.StateLogic as IGameStateParametrizable).SetGameStateParameters(parameters);
        }

        public void RestartApp()
        {
            // Popups are closed, trigger checks paused, queued tasks cleared and the time helper
            // reset before re-entering Loading, so nothing from the running session carries into
            // the restart.
            MonoBehaviourSingleton<UIManager>.Instance.CloseAllPopups();
            TaskTriggersService.Instance.Pause();
            MonoBehaviourSingleton<TaskManager>.Instance.ClearAllTasks();
            TimeHelper.Reset();
            base.SwitchToState(GameState.Loading);
        }
    }
}
