/*
 * Opens when the player has reached a level; the "level" checker decides it.
 */
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Garvotor.Locks.Definitions;
using Game.Facades;

namespace Game.Locks.Definitions
{
    /// <summary>
    /// A lock that opens once the player reaches a set level: the definition, named "level", holds
    /// that level, and LevelUnlockChecker compares it with the player's current level.
    /// </summary>
    public class LevelUnlockDefinition : IUnlockDefinition
    {
        public LevelUnlockDefinition(int level)
        {
            Level = level;
        }

        public string Name => "level";

        public int Level { get; private set; }

        public string ParamsStr => $"Level {Level}";
    }

    public class LevelUnlockChecker : UnlockChecker<LevelUnlockDefinition>
    {
        protected override bool CheckCondition(LevelUnlockDefinition definition, IOperationContext context)
        {
            // The check is inclusive: a lock at level 5 opens for a player at level 5 or above and
            // stays shut at level 4.
            return PlayerFacade.Instance.GetUserLevel() >= definition.Level;
        }
    }
}
