/*
 * A story stage built again (rebuild from the win popup or the stage preview): the same challenge
 * as the stage, at the given blueprint version, and never a first time.
 */
using Game.PlayerData;

namespace Game.GameData
{
    public class ReplayStageChallengeDefinition : StageChallengeDefinition
    {
        public ReplayStageChallengeDefinition(Stage stage, int blueprintVersion)
            : base(stage, blueprintVersion, false)
        {
        }
    }
}
