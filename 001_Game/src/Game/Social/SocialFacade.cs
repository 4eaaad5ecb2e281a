using Game.Facades;
using Game.Social.Adapters;
using Game.Utils;

namespace Game.Social
{
    public class SocialFacade : AbstractFacade<SocialFacade>
    {
        private SocialService networkService;
        
        public SocialFacade()
        {
            networkService = new SocialService(SocialAdapter());
        }

        public AsyncResult<SocialCredentials> Login()
        {
            return networkService.Login();
        }
        
        public void Logout()
        {
            networkService.Logout();
        }

        public ISocialAdapter SocialAdapter()
        {
#if PLAY_GAMES
            return new PlayGamesAdapter();
#else
            return new DummySocialAdapter();
#endif
        }
    }
}
