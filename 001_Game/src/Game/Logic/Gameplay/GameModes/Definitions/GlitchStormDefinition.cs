/*
 * Holds the Storm mode settings read from JSON. MinTime and MaxTime bound the random delay that
 * GlitchStormGameModeController waits between glitch voxels.
 */
using SimpleJSON;

namespace Game.Logic.Gameplay.GameModes.Definitions
{
    public class GlitchStormDefinition : IGameModeDefinition
    {
        public GlitchStormDefinition(float minTime, float maxTime, int extraTimePercent, int probability)
        {
            MinTime = minTime;
            MaxTime = maxTime;
            ExtraTimePercent = extraTimePercent;
            Probability = probability;
        }

        public GameModes Name
        {
            get { return GameModes.Storm; }
        }

        /// <summary>
        /// Probability is this mode's weight when GameModeFactory picks a random mode, and
        /// ExtraTimePercent is exposed through GameModeControllerBase.
        /// </summary>
        public int Probability { get; private set; }
        public int ExtraTimePercent { get; private set; }
        public float MinTime { get; private set; }

        public float MaxTime { get; private set; }

        /// <summary>
        /// The keys read are minTime, maxTime, extraTimePercent and probability.
        /// </summary>
        public static IGameModeDefinition Create(JSONNode properties)
        {
            return new GlitchStormDefinition(properties["minTime"].AsFloat,
                properties["maxTime"].AsFloat, properties["extraTimePercent"].AsInt,
                properties["probability"].AsInt);
        }
    }
}
