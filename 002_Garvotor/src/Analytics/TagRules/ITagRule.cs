/*
 * A rule deciding whether an event key reaches a tagger, and the set that keeps rules per tagger Id.
 */
using System.Collections.Generic;
using Garvotor.Analytics.Taggers.Design;

namespace Garvotor.Analytics.TagRules
{
    public interface ITagRule
    {
        List<string> Tags { get; set; }

        bool ShouldTag(string eventKey);
    }

    public interface IRuleSet
    {
        TagRules RulesFor(ITagEvent tagger);

        void AddRule(ITagRule rule, ITagEvent tagger);
    }
}
