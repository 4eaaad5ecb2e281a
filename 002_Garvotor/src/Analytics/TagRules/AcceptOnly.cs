/*
 * Lets an event through only when its key is in the list given at construction; with no keys it
 * blocks everything.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Analytics.TagRules;

namespace Garvotor.Analytics.TagRules
{
    public class AcceptOnly : ITagRule
    {
        public AcceptOnly(params string[] tagsToAccept)
        {
            Tags = tagsToAccept.ToList();
        }

        public List<string> Tags { get; set; }

        public bool ShouldTag(string eventKey)
        {
            return Tags.Contains(eventKey);
        }
    }
}
