/*
 * Holds the Leak mode settings read from JSON. LeakTime is the wait between leak rolls, Quantity
 * is how many recent outer voxels may leak at once, and LeakProbability is the percent chance per
 * roll; CubeLeakGameModeController and LeakController consume them.
 */
using SimpleJSON;

namespace Game.Logic.Gameplay.GameModes.Definitions
{
    public class CubeLeakDefinition : IGameModeDefinition
    {
        public CubeLeakDefinition(float leakTime, int quantity, float leakProbability, int extraTimePercent,
            int probability)
        {
            LeakTime = leakTime;
            Quantity = quantity;
            LeakProbability = leakProbability;
            ExtraTimePercent = extraTimePercent;
            Probability = probability;
        }

        public GameModes Name
        {
            get { return GameModes.Leak; }
        }

        public int Probability { get; private set; }
        public int ExtraTimePercent { get; private set; }

        public float LeakTime { get; private set; }

        public int Quantity { get; private set; }

        public float LeakProbability { get; private set; }

        public static IGameModeDefinition Create(JSONNode properties)
        {
            // LeakTime comes from the "time" key. Probability is the mode's selection weight and
            // is separate from LeakProbability.
            return new CubeLeakDefinition(properties["time"].AsFloat, properties["quantity"].AsInt,
                properties["leakProbability"].AsFloat, properties["extraTimePercent"].AsInt,
                properties["probability"].AsInt);
        }
    }
}
