/*
 * Lets a caller-supplied predicate decide for each event key, for cases the fixed-list rules
 * cannot express; the predicate runs on every check of every event.
 */
using System.Collections.Generic;

namespace Garvotor.Analytics.TagRules
{
    public class CustomRule : ITagRule
    {
        public delegate bool ShouldTagEvent(string eventKey);

        private readonly ShouldTagEvent _shouldTagEvent;

        public CustomRule(ShouldTagEvent shouldTag)
        {
            _shouldTagEvent = shouldTag;
        }

        public List<string> Tags { get; set; }

        public bool ShouldTag(string eventKey)
        {
            return _shouldTagEvent.Invoke(eventKey);
        }
    }
}
