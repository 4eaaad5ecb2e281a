/*
 * Builds the game's requests to its server: JSON bodies, the signed-up user's token (kept in the
 * device's storage by Player), and the client's clock (X-Client-Time, milliseconds), which the
 * server reads as "now".
 */
using System.Text;
using Game.Utils.Http.Unity;
using SimpleJSON;

namespace Game.Utils.Http
{
    public static class HttpRequestFactory
    {
        /// <summary>
        /// Set on every request that Create builds; a caller can still change Timeout on the
        /// returned request before sending it.
        /// </summary>
        private const int DefaultTimeout = 10000;

        /// <summary>
        /// Public and writable: assigning another IHttpClient changes where every later request is
        /// created.
        /// </summary>
        public static IHttpClient Client = new UnityHttpClient();

        public static IHttpRequest Get(string url)
        {
            return Create(url, "GET", null);
        }

        public static IHttpRequest Post(string url, JSONNode body)
        {
            return Create(url, "POST", body);
        }

        public static IHttpRequest Put(string url, JSONNode body)
        {
            return Create(url, "PUT", body);
        }

        public static IHttpRequest Delete(string url)
        {
            return Create(url, "DELETE", null);
        }

        private static IHttpRequest Create(string url, string method, JSONNode body)
        {
            // A null body, as from Get and Delete, sends no bytes; otherwise the JSON text is
            // encoded as UTF-8.
            var request = Client.CreateRequest(url, method, body == null ? null : Encoding.UTF8.GetBytes(body.ToString()));
            request.Timeout = DefaultTimeout;
            request.SetHeader("Content-Type", "application/json");
            request.SetHeader("Accept", "application/json");
            // The time is stamped when the request is built, not when Send is called.
            request.SetHeader("X-Client-Time", TimeHelper.GetTimestamp(TimeHelper.ServerTime).ToString());
            var token = GameInstances.storage.GetString("PLAYER_USERTOKEN", string.Empty);
            // A missing or empty token leaves the Authorization header off, so the request goes
            // out without a user.
            if (!string.IsNullOrEmpty(token))
            {
                request.SetHeader("Authorization", "Bearer " + token);
            }

            return request;
        }
    }
}
