/*
 * Automated task step that calls AddTime once on the ConstructorCheats of the current gameplay
 * state, when there is one, and then yields a single frame.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Logic;
using Game.Settings;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using UnityEngine;

namespace Game.Tasks.Auto
{
    public class AutoExtendChallengeSubTask : AutoAbtractSubTask
    {
        public AutoExtendChallengeSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) {}

        public override bool AtOnce()
        {
            return false;
        }

        protected override bool IsDebugBuild()
        {
            return Debug.isDebugBuild || (LocalProperties.GetBool("allowCheats") ?? false);
        }

        protected override bool AutoEnabled()
        {
            return CheatTool.Instance.AutoTutorial ?? false;
        }

        public override IEnumerator UpdateAuto()
        {
            GameStateGamePlay gamePlay = GameLogic.Instance.GetGameStateGamePlay();

            // When no gameplay state is returned, the step only yields.
            if (gamePlay != null)
            {
                gamePlay.ConstructorCheats.AddTime();
            }
            
            yield return null;
        }
    }
}
