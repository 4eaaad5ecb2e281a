/*
 * Base for social adapters built on Unity's Social API. Login returns credentials at once when the
 * local user is already authenticated and the subclass can build them; otherwise it calls the
 * subclass's Authenticate. Subclasses can pass their platform callback to OnAuthenticate, which
 * turns the outcome into a filled or failed result.
 */
using Game.Utils;
using UnityEngine;

namespace Game.Social.Adapters
{
    public abstract class UnitySocialAdapter : ISocialAdapter
    {
        public abstract SocialNetwork Network { get; }
        
        protected abstract AsyncResult<SocialCredentials> Authenticate();

        protected abstract SocialCredentials GetCredentials(string socialId);

        public abstract void Logout();

        protected bool IsAuthenticated()
        {
            return UnityEngine.Social.localUser.authenticated;
        }
		
        public AsyncResult<SocialCredentials> Login()
        {
            if (IsAuthenticated())
            {
                // If the credentials come back null, the code falls through and authenticates
                // again.
                var credentials = GetCredentials(SocialId());
                if (credentials != null)
                {
                    return new AsyncResult<SocialCredentials>(credentials);
                }
            }

            return Authenticate();
        }
        
        private static string SocialId()
        {
            return UnityEngine.Social.localUser.id;
        }

        /// <summary>
        /// A failed sign-in and missing credentials both give the code "failure"; only the message
        /// differs.
        /// </summary>
        protected void OnAuthenticate(bool success, string message, AsyncResult<SocialCredentials> result) 
        {
            Debug.Log("OnAuthenticate");
            if (success)
            {
                var credentials = GetCredentials(SocialId());
                if (credentials != null)
                {
                    result.FillData(credentials);
                }
                else
                {
                    result.SetError("failure", "Could not get " + Network + " credentials");
                }
            } 
            else
            {
                result.SetError("failure", message);
            }
        }
    }
}
