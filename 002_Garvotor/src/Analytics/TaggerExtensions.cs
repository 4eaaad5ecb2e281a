/*
 * Turns tagger lists into single multicast delegates, so one call reaches every selected receiver
 * in registration order.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Analytics.Data;
using Garvotor.Analytics.TagRules;
using Garvotor.Analytics.Taggers.Design;

namespace Garvotor.Analytics
{
    internal static class TaggerExtensions
    {
        /// <summary>
        /// These no-op seeds for Aggregate mean an empty or fully filtered list still yields a
        /// callable delegate rather than null.
        /// </summary>
        private static readonly TagEvent EmptyTagEvent = (key, props) => { };
        private static readonly RevenueEvent EmptyRevenueEvent = (props) => { };

        private static TagEvent GetTagEvent(ITagEvent tagger)
        {
            return tagger.TagEvent;
        }

        private static RevenueEvent GetRevenueEvent(IRevenueEvent tagger)
        {
            return tagger.RevenueTagEvent;
        }

        public static RevenueEvent AllEvents(this IEnumerable<IRevenueEvent> revenueTaggers)
        {
            // Revenue taggers are combined without any rule check.
            return revenueTaggers.Select(GetRevenueEvent)
                .Aggregate(EmptyRevenueEvent, (current, tagEvent) => current + tagEvent);
        }

        /// <summary>
        /// A tagger is kept only when every rule stored for its Id accepts the key; with
        /// AcceptOnly("login") as its only rule, only login events reach it.
        /// </summary>
        public static TagEvent FilterWith(this IEnumerable<ITagEvent> taggers, string eventKey, IRuleSet rules)
        {
            //para cada uno de nuestros taggers, obtiene un TagEvent (un delegate que se aplica con los params de TagEvent)
            var tags = taggers.Where(a => rules.RulesFor(a).ShouldTag(eventKey)).Select(GetTagEvent);

            //arma un TagEvent que se ejecuta con todos los tags, encadenados
            return tags.Aggregate(EmptyTagEvent, (current, tagEvent) => current + tagEvent);
        }
    }
}
