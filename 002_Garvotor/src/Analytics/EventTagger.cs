/*
 * Routes named analytics events and purchase records to registered tagger objects and keeps the
 * player's identity and profile. Construction hands every adapter the shared property keys and
 * this instance, after which taggers join the two lists through the Register methods. Each
 * TagEvent call filters the event taggers by the current Rules and invokes the survivors as one
 * combined delegate, while revenue records go to every revenue tagger. User changes are stored in
 * one UserInfo whose update event is exposed through OnUserInfoUpdate.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Analytics.Data;
using Garvotor.Analytics.TagRules;
using Garvotor.Analytics.Taggers.Design;
using Garvotor.Analytics.User;

namespace Garvotor.Analytics
{
    public class EventTagger : IEventProvider
    {
        private readonly IUserPropertyKeys _userPropertyKeys;

        /// <summary>
        /// Receivers are kept in registration order, and nothing stops the same tagger from being
        /// added twice, in which case it is invoked twice per event.
        /// </summary>
        private readonly List<ITagEvent> _taggers = new List<ITagEvent>();
        private readonly List<IRevenueEvent> _revenueTaggers = new List<IRevenueEvent>();

        private EventTagger(IUserPropertyKeys userPropertyKeys, params IAnalyticsTagger[] adapters)
        {
            UserInfo = new UserInfo();
            _userPropertyKeys = userPropertyKeys;
            // A fresh DefaultRuleSet holds no rules, so every tagger receives every event until
            // rules are added or Rules is replaced.
            Rules = new DefaultRuleSet();

            // Adapters are set up in argument order, and each one receives the key set before it
            // is given this provider.
            adapters.ToList().ForEach(AddAdapter);
        }

        private UserInfo UserInfo { get; set; }
        public IRuleSet Rules { private get; set; }

        public static EventTagger With(params IAnalyticsTagger[] adapters)
        {
            return With(UserPropertyKeys.New(), adapters);
        }

        public static EventTagger With(IUserPropertyKeys userPropertyKeys, params IAnalyticsTagger[] adapters)
        {
            return new EventTagger(userPropertyKeys, adapters);
        }

        private void AddAdapter(IAnalyticsTagger adapter)
        {
            adapter.SetUserAnalyticsPropertyKeys(_userPropertyKeys);
            adapter.AddEventProvider(this);
        }

        public void RegisterRevenueTagger(IRevenueEvent tagger)
        {
            _revenueTaggers.Add(tagger);
        }

        public void RegisterTagger(ITagEvent tagger)
        {
            _taggers.Add(tagger);
        }

        public void OnUserInfoUpdate(UserUpdateEvent userInfoUpdateHandler)
        {
            UserInfo.OnUserInfoUpdated += userInfoUpdateHandler;
        }

        public string UserId => UserInfo.Id;

        public void SetUserId(string userId)
        {
            UserInfo.SetUserId(userId);
        }

        public void SetUserProperty(string key, object value)
        {
            UserInfo.UpdateProperty(key, value);
        }

        public void SetUserProperties(Properties properties)
        {
            UserInfo.UpdateProperties(properties);
        }

        public IUserPropertyKeys GetUserPropertyKeys()
        {
            return _userPropertyKeys;
        }

        public bool HasRevenueTagger(IRevenueEvent tagger)
        {
            return _revenueTaggers.Contains(tagger);
        }

        public bool HasTagger(ITagEvent tagger)
        {
            return _taggers.Contains(tagger);
        }

        public void TagEvent(string eventKey)
        {
            TagEvent(eventKey, Properties.Empty);
        }

        public void TagEvent(string eventKey, Properties properties)
        {
            // Null is rejected up front; callers with nothing to send use the one-argument
            // overload, which passes an empty set.
            if (properties == null)
            {
                throw new System.Exception("Properties cannot be null");
            }

            // Rules are checked at call time, so a rule change takes effect on the next event;
            // when no tagger matches, the result is a no-op delegate rather than null.
            var delegateToParse = _taggers.FilterWith(eventKey, Rules);
            delegateToParse.Invoke(eventKey, properties);
        }

        public void TagRevenueEvent(RevenueProperties revenueProperties)
        {
            if (revenueProperties == null)
            {
                throw new System.Exception("Revenue Properties cannot be null");
            }

            // Revenue records skip Rules entirely and reach every registered revenue tagger.
            var delegateToParse = _revenueTaggers.AllEvents();
            delegateToParse.Invoke(revenueProperties);
        }
    }
}
