/*
 * Holds only the two values every mode shares: the extra-time percent and the random-selection
 * weight. GameModeFactory also builds one with 0 and 100 as its fallback definition.
 */
using SimpleJSON;

namespace Game.Logic.Gameplay.GameModes.Definitions
{
    public class NormalGameDefinition : IGameModeDefinition
    {
        public NormalGameDefinition(int extraTimePercent, int probability)
        {
            ExtraTimePercent = extraTimePercent;
            Probability = probability;
        }

        public GameModes Name
        {
            get { return GameModes.Normal; }
        }

        public int ExtraTimePercent { get; private set; }

        public int Probability { get; private set; }

        /// <summary>
        /// Reads the extraTimePercent and probability keys.
        /// </summary>
        public static IGameModeDefinition Create(JSONNode properties)
        {
            return new NormalGameDefinition(properties["extraTimePercent"].AsInt, properties["probability"].AsInt);
        }
    }
}
