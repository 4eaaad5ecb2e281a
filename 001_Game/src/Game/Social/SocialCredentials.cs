/*
 * Pairs a social network with a user's details and reads the id and payload through them. A null
 * payload becomes an empty Maybe, so callers test for presence instead of null.
 */
using Functional.Maybe;

namespace Game.Social
{
    public class SocialCredentials
    {
        private SocialNetwork _network;
        private SocialDetails _socialDetails;

        public SocialCredentials(SocialNetwork network, SocialDetails socialDetails)
        {
            _network = network;
            _socialDetails = socialDetails;
        }

        public SocialNetwork Network
        {
            get { return _network; }
        }

        public string SocialId
        {
            get { return _socialDetails.SocialId; }
        }

        public Maybe<string> Payload
        {
            get { return _socialDetails.Payload.ToMaybe(); }
        }
    }
}
