/*
 * Forwards login and logout to the social adapter given at construction and returns the adapter's
 * login result unchanged.
 */
using Game.Social.Adapters;
using Game.Utils;

namespace Game.Social
{
    public class SocialService
    {
        private ISocialAdapter adapter;
        
        public SocialService(ISocialAdapter socialAdapter)
        {
            adapter = socialAdapter;
        }

        public AsyncResult<SocialCredentials> Login()
        {
            return adapter.Login();
        }

        public void Logout()
        {
            adapter.Logout();
        }
    }
}
