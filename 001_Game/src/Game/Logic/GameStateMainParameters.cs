/*
 * Values passed to GameStateMain on entry; any of the three may be null, and a null challenge or
 * free mode result means that result is absent. BaseBuilding also receives it, carrying only a
 * model id.
 */
using Game.Data.FreeMode;
using Game.GameData;

namespace Game.Logic
{
    public class GameStateMainParameters : IGameStateParameter
    {
        public readonly ChallengeResult ChallengeResult;
        public readonly FreeModeResult FreeModeResult;
        public readonly string ModelToPlaceId;

        public GameStateMainParameters(ChallengeResult challengeResult, FreeModeResult freeModeResult = null, string modelToPlaceId = null)
        {
            ChallengeResult = challengeResult;
            FreeModeResult = freeModeResult;
            ModelToPlaceId = modelToPlaceId;
        }
    }
}
