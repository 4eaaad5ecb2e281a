/*
 * The side that taggers subscribe to: EventTagger keeps the registered taggers and calls them.
 */
using Garvotor.Analytics.User;

namespace Garvotor.Analytics.Taggers.Design
{
    public interface IEventProvider
    {
        void RegisterTagger(ITagEvent tagger);

        void RegisterRevenueTagger(IRevenueEvent tagger);

        void OnUserInfoUpdate(UserUpdateEvent userInfoUpdateHandler);
    }
}
