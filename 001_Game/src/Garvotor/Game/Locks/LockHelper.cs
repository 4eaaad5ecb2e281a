/*
 * Builds a Lock from its data: { "id": 3, "conditions": [ { "name": "taskTriggerId", "id": "intro",
 * "equals": 1 }, { "name": "sessionFlags", "key": "K", "value": true }, { "name": "device",
 * "systemMemory": 2048 }, { "name": "level", "level": 3 } ] }. A condition's name is the checker it
 * goes to (LockService registers the framework's, this class the game's "level"); no data means no
 * lock.
 */
using Game.Locks.Definitions;
using Garvotor.Locks;
using Garvotor.Locks.Definitions;
using Newtonsoft.Json.Linq;
using SimpleJSON;

namespace Garvotor.Game.Locks
{
    public static class LockHelper
    {
        static LockHelper()
        {
            LockService.Instance.AddChecker("level", new LevelUnlockChecker());
        }

        public static Lock GetLock(JSONNode data)
        {
            return data == null ? null : GetLock(JToken.Parse(data.ToString()));
        }

        public static Lock GetLock(JToken data)
        {
            if (data == null || data.Type == JTokenType.Null)
            {
                return null;
            }

            var result = new Lock(data.Value<int?>("id") ?? Lock.PublicId);
            foreach (var condition in data["conditions"] ?? new JArray())
            {
                result.AddUnlockCondition(GetDefinition(condition));
            }

            return result;
        }

        private static IUnlockDefinition GetDefinition(JToken c)
        {
            var name = c.Value<string>("name");
            switch (name)
            {
                case "device":
                    return new DeviceUnlockDefinition(c.Value<int?>("systemMemory"), c.Value<int?>("graphicsMemory"), c.Value<int?>("maxTextureSize"), c.Value<int?>("processorCount"), c.Value<int?>("processorFrequency"));
                case "sessionFlags":
                    return new SessionFlagsUnlockDefinition(c.Value<string>("key"), c.Value<bool>("value"));
                case "taskTriggerId":
                    return new TaskTriggerIdUnlockDefinition(c.Value<string>("id"), c.Value<int?>("equals"));
                case "level":
                    return new LevelUnlockDefinition(c.Value<int>("level"));
                default:
                    throw new System.ArgumentException("Unknown unlock condition " + name);
            }
        }
    }
}
