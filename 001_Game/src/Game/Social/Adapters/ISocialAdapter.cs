/*
 * Signs the player in to and out of one social network; a sign-in gives the credentials the
 * server's social sign-up and link take.
 */
using Game.Utils;

namespace Game.Social.Adapters
{
    public interface ISocialAdapter
    {
        AsyncResult<SocialCredentials> Login();

        void Logout();
    }
}
