/*
 * Holds the Tornado mode settings read from JSON: a rotation speed range, two integer rotation
 * values, and the shared extra-time and weight values.
 */
using SimpleJSON;

namespace Game.Logic.Gameplay.GameModes.Definitions
{
    public class TwisterFlowDefinition : IGameModeDefinition
    {
        /// <summary>
        /// These are public readonly fields rather than properties, so they cannot change after
        /// construction.
        /// </summary>
        public readonly float MaxSpeedRotation;
        public readonly float MinSpeedRotation;
        public readonly int ChangeRotationSteps;
        public readonly int MaxChangeChooseAngular;

        public TwisterFlowDefinition(float minSpeedRotation, float maxSpeedRotation, int changeRotationSteps,
            int maxChangeChooseAngular, int extraTimePercent, int probability)
        {
            MaxSpeedRotation = maxSpeedRotation;
            MinSpeedRotation = minSpeedRotation;
            ChangeRotationSteps = changeRotationSteps;
            MaxChangeChooseAngular = maxChangeChooseAngular;
            ExtraTimePercent = extraTimePercent;
            Probability = probability;
        }

        public int Probability { get; private set; }
        public int ExtraTimePercent { get; private set; }

        public GameModes Name
        {
            get { return GameModes.Tornado; }
        }

        public static IGameModeDefinition Create(JSONNode properties)
        {
            // Create fills ChangeRotationSteps from the "maxChangeRotationSpeed" key and always
            // passes 0 for MaxChangeChooseAngular; only a direct constructor call can set another
            // value there.
            return new TwisterFlowDefinition(properties["minSpeedRotation"].AsFloat,
                properties["maxSpeedRotation"].AsFloat, properties["maxChangeRotationSpeed"].AsInt, 0,
                properties["extraTimePercent"].AsInt,
                properties["probability"].AsInt);
        }
    }
}
