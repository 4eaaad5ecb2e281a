/*
 * Backs the task-trigger service's integer storage with player preferences. Reads come from
 * PlayerFacade and writes go as strings through the commands manager. The constructor makes this
 * object the service's static instance.
 */
using Garvotor.TaskTriggers;
using Game.Facades;
using Game.Utils;

namespace Game.TaskTriggers
{
    public class GameTaskTriggersService : TaskTriggersService
    {
        public GameTaskTriggersService()
        {
            TaskTriggersService.instance = this;
        }

        protected override int GetInt(string key, int defaultValue)
        {
            if (PlayerFacade.Instance.GetPreferences() == null) return defaultValue;

            int? saved = PlayerFacade.Instance.GetPreferences().GetInt(key);
            // Falls back to defaultValue when the key has no saved value.
            return saved ?? defaultValue;
        }

        protected override void SetInt(string key, int value)
        {
            GameInstances.commandsManager.SetPreference(key, value.ToString());
        }
    }
}
