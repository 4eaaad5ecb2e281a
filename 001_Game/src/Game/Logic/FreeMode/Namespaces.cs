/*
 * Free-mode namespaces that the game's files import but that hold no class of their own.
 */
namespace Game.Logic.FreeMode.Constructor
{
}
