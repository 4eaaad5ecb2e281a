/*
 * Holds the Lump mode settings read from JSON: how long LumpSlumpGameModeController keeps the
 * nodes shown (VisibleTime) and hidden (HiddenTime) in each cycle, plus the shared weight and
 * extra-time values.
 */
using SimpleJSON;

namespace Game.Logic.Gameplay.GameModes.Definitions
{
    public class LumpSlumpDefinition : IGameModeDefinition
    {
        public LumpSlumpDefinition(float visibleTime, float hiddenTime, int extraTimePercent, int probability)
        {
            VisibleTime = visibleTime;
            HiddenTime = hiddenTime;
            ExtraTimePercent = extraTimePercent;
            Probability = probability;
        }

        public GameModes Name
        {
            get { return GameModes.Lump; }
        }

        public int ExtraTimePercent { get; private set; }

        /// <summary>
        /// Probability is a relative weight, summed with the other definitions' weights in
        /// GameModeFactory.GetRandomGameModeDefinition, not a percent of its own.
        /// </summary>
        public int Probability { get; private set; }

        public float VisibleTime { get; private set; }

        public float HiddenTime { get; private set; }

        public static IGameModeDefinition Create(JSONNode properties)
        {
            return new LumpSlumpDefinition(properties["visibleTime"].AsFloat, properties["hiddenTime"].AsFloat,
                properties["extraTimePercent"].AsInt,
                properties["probability"].AsInt);
        }
    }
}
