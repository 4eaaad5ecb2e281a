/*
 * Stores rule collections by tagger Id, so taggers that share an Id also share rules.
 */
using System.Collections.Generic;
using Garvotor.Analytics.TagRules;
using Garvotor.Analytics.Taggers.Design;

namespace Garvotor.Analytics.TagRules
{
    public class DefaultRuleSet:IRuleSet
    {
        readonly Dictionary<string,TagRules> rules = new Dictionary<string, TagRules>();

        public DefaultRuleSet()
        {

        }

        public TagRules RulesFor(ITagEvent tagger)
        {
            string id = tagger.Id;
            // An unknown Id gets a new empty collection, which accepts everything and is not
            // stored.
            return rules.ContainsKey(id) ? rules[id] : TagRules.None();
        }

        public void AddRule(ITagRule rule, ITagEvent tagger)
        {
            string id = tagger.Id;
            // The first rule added for an Id creates its stored collection.
            if (!rules.ContainsKey(id))
            {
                rules[id] = TagRules.None();
            }
            
            rules[id].Add(rule);
        }
    }
}
