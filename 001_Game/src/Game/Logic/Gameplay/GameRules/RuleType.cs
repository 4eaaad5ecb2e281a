/*
 * Result kinds a rule can report, nested inside the RuleType class.
 */
namespace Game.Logic.Gameplay.GameRules
{
    public class RuleType
    {
        public enum Result
        {
            WIN,
            LOSE,
            NONE,
            RUSH_MODE,
            RESET
        }
    }
}
