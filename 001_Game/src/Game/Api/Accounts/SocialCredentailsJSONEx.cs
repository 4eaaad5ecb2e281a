/*
 * Builds the JSON request body from social credentials; the social sign-up and link commands both
 * use it.
 */
using Functional.Maybe;
using Game.Social;
using SimpleJSON;

namespace Game.Api.Accounts
{
    public static class SocialCredentailsJSONEx
    {
        /// <summary>
        /// Produces a "network" entry holding the network id and a "data" object with "socialId"
        /// and, when present, "payload".
        /// </summary>
        public static JSONClass ToJson(this SocialCredentials socialCredentials)
        {
            var body = new JSONClass();
            body.Add("network", socialCredentials.Network.Id);
            body.Add("data", SocialData(socialCredentials));
            return body;
        }

        private static JSONClass SocialData(SocialCredentials socialCredentials)
        {
            var data = new JSONClass();
            data.Add("socialId", socialCredentials.SocialId);
            data.AddPayload("payload", socialCredentials.Payload);
            return data;
        }

        /// <summary>
        /// An empty Maybe adds nothing, so the server sees the key missing rather than set to a
        /// null value.
        /// </summary>
        private static void AddPayload(this JSONClass body, string key, Maybe<string> payload)
        {
            if (!payload.HasValue)
            {
                return;
            }
            body.Add(key, payload.Value);
        }
    }
}
