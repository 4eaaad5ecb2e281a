/*
 * Checks that EventTagger sends each event only to the taggers whose rules accept it, using
 * recording taggers that log every event key they receive. Each recorder hooks itself in when
 * EventTagger hands it a provider, and the rule set is attached before any event is tagged.
 */
using System.Collections.Generic;
using Garvotor.Analytics;
using Garvotor.Analytics.Data;
using Garvotor.Analytics.TagRules;
using Garvotor.Analytics.Taggers.Design;
using Garvotor.Analytics.User;
using Xunit;

namespace Game.Tests
{
    public class AnalyticsTests
    {
        class RecordingTagger : IAnalyticsTagger, ITagEvent
        {
            public readonly List<string> Events = new List<string>();

            public RecordingTagger(string id) { Id = id; }

            public string Id { get; }

            public void SetUserAnalyticsPropertyKeys(IUserPropertyKeys keys) { }

            public void AddEventProvider(IEventProvider provider)
            {
                // The recorder hooks itself in through the provider it is handed, so it receives
                // events only after EventTagger has called this method.
                provider.RegisterTagger(this);
            }

            /// <summary>
            /// Only the key is kept, so the assertions compare event order and membership, not
            /// properties.
            /// </summary>
            public void TagEvent(string eventKey, Properties properties) => Events.Add(eventKey);
        }

        [Fact]
        public void AnEventReachesEachTaggerWhoseRulesAcceptIt()
        {
            var onlyLogin = new RecordingTagger("amplitude");
            var noPurchases = new RecordingTagger("braze");
            var everything = new RecordingTagger("unity");
            // The third tagger gets no rule below, so it serves as the control that receives every
            // event.
            var tagger = EventTagger.With(onlyLogin, noPurchases, everything);
            var rules = new DefaultRuleSet();
            rules.AddRule(new AcceptOnly("login"), onlyLogin);
            rules.AddRule(new RejectOnly("purchase"), noPurchases);
            // Rules are attached before the first event, so the rule set applies to both events
            // tagged here.
            tagger.Rules = rules;

            tagger.TagEvent("login");
            tagger.TagEvent("purchase", new Properties { { "gems", 10 } });

            Assert.Equal(new[] { "login" }, onlyLogin.Events);
            Assert.Equal(new[] { "login" }, noPurchases.Events);
            Assert.Equal(new[] { "login", "purchase" }, everything.Events);
            // xUnit's Assert.Throws matches the exact type, so a subclass of System.Exception
            // thrown here would fail the test.
            Assert.Throws<System.Exception>(() => tagger.TagEvent("login", null));
        }
    }
}
