/*
 * A rule a challenge is played under (time limit, optional voxels, disabled buttons, ...): whether
 * it decides the result, its check during play, its start and finish, and the screen module it
 * shows.
 */
namespace Game.Logic.Gameplay.GameRules
{
    public interface IGameRule
    {
        RuleType.Result GetRuleType();

        bool CheckCondition(GameplayData data);

        void GameStart(GameplayData data);

        bool GameFinish(GameplayData data);

        void SetEnabled(bool enabled);

        bool IsEnabled { get; }

        string GetScreenModuleName();
    }
}
