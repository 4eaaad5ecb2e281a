/*
 * An analytics adapter: it receives the shared user property keys, then subscribes itself to a
 * provider's events, revenue and user updates. It sits in Garvotor.Analytics, the namespace every
 * user of it sees (the analytics manager does not import the tagger design namespace).
 */
using Garvotor.Analytics.Taggers.Design;
using Garvotor.Analytics.User;

namespace Garvotor.Analytics
{
    public interface IAnalyticsTagger
    {
        void SetUserAnalyticsPropertyKeys(IUserPropertyKeys userPropertyKeys);

        void AddEventProvider(IEventProvider eventProvider);
    }
}
