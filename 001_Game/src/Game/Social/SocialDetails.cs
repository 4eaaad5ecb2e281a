/*
 * Keeps a social user's id and optional payload in a string-keyed map.
 */
using System.Collections.Generic;
using Garvotor.Xml.Utils.Collections;

namespace Game.Social
{
    public class SocialDetails
    {
        private readonly IDictionary<string, object> details = new Dictionary<string, object>();

        public SocialDetails(string socialId)
        {
            details.Add("socialId", socialId);
        }

        public string SocialId
        {
            get { return details["socialId"].ToString(); }
        }

        public string Payload
        {
            // A value that is not a string reads as null.
            get { return details.GetValueOrDefault("payload") as string; }
        }

        public SocialDetails WithPayload(string payload)
        {
            // Uses Add, so a second call on the same instance throws instead of replacing the
            // payload; it returns the same instance for chaining.
            details.Add("payload", payload);
            return this;
        }
    }
}
