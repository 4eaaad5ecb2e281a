/*
 * What the game needs from its analytics: send a named event, with or without data.
 * AnalyticsManager passes them on to the analytics services through the taggers.
 */
using System.Collections.Generic;

namespace Game.Metrics
{
    public interface IAnalyticsManager
    {
        void SendEvent(string eventName);

        void SendEvent(string eventName, Dictionary<string, object> data);
    }
}
