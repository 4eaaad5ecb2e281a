/*
 * Holds the rules applied to one tagger and passes an event only when all of them agree.
 */
using System.Collections.Generic;
using System.Linq;

namespace Garvotor.Analytics.TagRules
{
    public class TagRules
    {
        readonly List<ITagRule> _rules = new List<ITagRule>();

        private TagRules(List<ITagRule> rules)
        {
            _rules = rules;
        }

        public static TagRules With(List<ITagRule> rules)
        {
            return new TagRules(rules);
        }

        public static TagRules None()
        {
            return new TagRules(new List<ITagRule>());
        }

        public void Add(ITagRule rule)
        {
            // The same rule instance is added only once.
            if (_rules.Contains(rule))
            {
                return;
            }
            _rules.Add(rule);
        }

        public bool ShouldTag(string eventKey)
        {
            // All is true on an empty list, so no rules means every event is tagged;
            // AcceptOnly("a") plus RejectOnly("b") passes only "a".
            return _rules.All(rule => rule.ShouldTag(eventKey));
        }
    }
}
