/*
 * Text ids of a challenge's dialogues: random challenges share the "random" texts, any other
 * challenge (story stage, tutorial, sequence) has texts named after its blueprint, such as
 * "<blueprintId>_intro" and "<blueprintId>_ended".
 */
using Game.GameData;

namespace Game.Utils
{
    public static class DialoguesIdHelper
    {
        private const string RandomTextId = "random";

        /// <summary>
        /// The id the challenge's texts are named after.
        /// </summary>
        public static string GetChallengeTextId(ChallengeDefinition challengeDefinition)
        {
            if (challengeDefinition == null || challengeDefinition.ModelType == ChallengeDefinition.GameMode.RANDOM)
            {
                return RandomTextId;
            }
            return challengeDefinition.BlueprintId;
        }

        /// <summary>
        /// The challenge's text id put in a format, such as "{0}_intro".
        /// </summary>
        public static string GetFormattedTextId(ChallengeDefinition challengeDefinition, string format)
        {
            return string.Format(format, GetChallengeTextId(challengeDefinition));
        }
    }
}
