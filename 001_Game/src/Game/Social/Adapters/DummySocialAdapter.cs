/*
 * Social adapter with no network behind it: Login returns a "not.supported" failure and Logout
 * does nothing.
 */
using Game.Utils;

namespace Game.Social.Adapters
{
    public class DummySocialAdapter : ISocialAdapter
    {
        public AsyncResult<SocialCredentials> Login()
        {
            return new AsyncResult<SocialCredentials>("not.supported", "Cannot login with dummy social network");
        }

        public void Logout()
        {
        }
    }
}
