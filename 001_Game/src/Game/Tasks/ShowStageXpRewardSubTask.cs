/*
 * A post-challenge step on the world map: the HUD's experience rises from what the player had
 * before the stage to what they have now (GameStateMain.ShowStageXpRewardWithLastStageWon); the
 * step ends with the animation.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Logic;
using Game.UI;

namespace Game.Tasks
{
    public class ShowStageXpRewardSubTask : AbstractSubTask
    {
        public ShowStageXpRewardSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override IEnumerator Update()
        {
            MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain().ShowStageXpRewardWithLastStageWon();
            var mainScreen = MonoBehaviourSingleton<UIManager>.Instance.GetActiveScreen<MainScreen>(MainScreen.SCREEN_NAME);
            while (mainScreen != null && mainScreen.IsAnimatingXP())
            {
                yield return null;
            }
        }
    }
}
