/*
 * Gameplay namespaces that files import but that hold nothing of their own in this code.
 */
namespace Game.Logic.Gameplay.ElementSpecifiers
{
}

namespace Game.Logic.Gameplay.GameInventory.Models
{
}

namespace Game.Logic.Gameplay.GameServer
{
}

namespace Game.Logic.Gameplay.Levels
{
}

namespace Game.Logic.Gameplay.GameRules.Spawn
{
}
