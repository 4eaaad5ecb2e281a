/*
 * Gameplay screen namespaces that files import but that hold nothing of their own in this code.
 */
namespace Game.UI.Screens.Gameplay
{
}

namespace Game.UI.Screens.Gameplay.RushMode
{
}
