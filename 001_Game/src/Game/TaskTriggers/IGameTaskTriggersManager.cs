/*
 * What the game asks of its task triggers manager: run the triggers that are due.
 */
namespace Game.TaskTriggers
{
    public interface IGameTaskTriggersManager
    {
        void CheckTriggers();
    }
}
