/*
 * An analytics adapter: it receives the shared user property keys, then subscribes itself to a
 * provider's events, revenue and user updates.
 */
using Garvotor.Analytics.User;

namespace Garvotor.Analytics.Taggers.Design
{
    public interface IAnalyticsTagger
    {
        void SetUserAnalyticsPropertyKeys(IUserPropertyKeys userPropertyKeys);

        void AddEventProvider(IEventProvider eventProvider);
    }
}
