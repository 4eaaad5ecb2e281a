/*
 * Accepts only listed event keys and holds the caller's list itself, so later edits to that list
 * change what passes.
 */
using System.Collections.Generic;

namespace Garvotor.Analytics.TagRules
{
    public class AcceptRule : ITagRule
    {
        public AcceptRule(List<string> tagsToAccept)
        {
            Tags = tagsToAccept;
        }

        public List<string> Tags { get; set; }

        public bool ShouldTag(string eventKey)
        {
            return Tags.Contains(eventKey);
        }
    }
}
