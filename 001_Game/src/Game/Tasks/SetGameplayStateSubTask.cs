/*
 * Resumes or stops the gameplay constructor according to the "state" parameter, logging which one
 * happened.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Logic;
using UnityEngine;

namespace Game.Tasks
{
    public class SetGameplayStateSubTask : AbstractSubTask
    {
        public SetGameplayStateSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            // Lower-casing makes the match case-insensitive, so "Paused" and "PAUSED" both stop
            // the game.
            var state = GetParameterValue<string>("state").ToLower();
            // Values other than playing and paused fall through the switch and change nothing.
            switch (state)
            {
                case "playing":
                    MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateGamePlay().Constructor.ResumeGame();
                    Debug.Log("Resume game from task");
                    break;
                case "paused":
                    MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateGamePlay().Constructor.StopGame();
                    Debug.Log("Stop game from task");
                    break;
            }

            yield return null;
        }
    }
}
