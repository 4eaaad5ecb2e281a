/*
 * The tutorial level: the level challenge (tutorial mode, complete model to win, no server
 * wait) with the grade and stats of the build, which the stage win popup it opens shows.
 */
using Game.UI;

namespace Game.GameData
{
    public class TutorialChallengeDefinition : LevelChallengeDefinition
    {
        public TutorialChallengeDefinition(string displayName, string blueprintId, int blueprintVersion)
            : base(displayName, blueprintId, blueprintVersion)
        {
        }

        public override void ShowWinPopup(WinPopupParameters parameters)
        {
            parameters.StageCompletedData = StageChallengeDefinition.CreateCompletedData(BlueprintId, _gameplayData, 1);
            base.ShowWinPopup(parameters);
        }
    }
}
