/*
 * What a tagger can receive: named events (filtered by rules under the tagger's Id), revenue
 * records and user updates. The delegates let EventTagger call many taggers as one.
 */
using Garvotor.Analytics.Data;
using Garvotor.Analytics.User;

namespace Garvotor.Analytics.Taggers.Design
{
    public delegate void TagEvent(string eventKey, Properties properties);

    public delegate void RevenueEvent(RevenueProperties revenueProperties);

    public interface ITagEvent
    {
        string Id { get; }

        void TagEvent(string eventKey, Properties properties);
    }

    public interface IRevenueEvent
    {
        void RevenueTagEvent(RevenueProperties revenueProperties);
    }

    public interface IUserUpdateEvent
    {
        void UpdateUserInfo(UserInfo userInfo);
    }
}
