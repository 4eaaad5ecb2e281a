/*
 * A command that only tells the server something or asks it for data: its request and how its
 * answer is read, with an optional local change made first.
 */
using System;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api
{
    /// <summary>
    /// ServerCommand&lt;T&gt; is a command built entirely from constructor arguments. It does not
    /// override Validate, so nothing is checked locally before it runs.
    /// </summary>
    public class ServerCommand<T> : Command<T>
    {
        private readonly string method;
        private readonly string path;
        private readonly object[] pathArgs;
        private readonly JSONNode body;
        private readonly Func<JSONNode, T> map;
        private readonly Action localChange;
        private readonly bool waitForResponse;

        /// <summary>
        /// pathArgs is the last parameter, a params array, so localChange and waitForResponse must
        /// be given before any path arguments. For example: new ServerCommand&lt;string&gt;("PUT",
        /// "users/{userId}/stages/{0}", body, map, null, false, stageId).
        /// </summary>
        public ServerCommand(string method, string path, JSONNode body, Func<JSONNode, T> map, Action localChange = null, bool waitForResponse = false, params object[] pathArgs)
        {
            this.method = method;
            this.path = path;
            this.pathArgs = pathArgs;
            this.body = body;
            this.map = map;
            this.localChange = localChange;
            this.waitForResponse = waitForResponse;
        }

        public override bool WaitForResponse
        {
            get { return waitForResponse; }
        }

        protected override void PreProcess()
        {
            if (localChange != null)
            {
                localChange();
            }
        }

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl(path, pathArgs);
            // method is matched case-sensitively. Anything other than "GET", "POST" or "DELETE",
            // including "put" or null, sends a PUT. POST and PUT get an empty JSON object when
            // body is null; GET and DELETE ignore body.
            switch (method)
            {
                case "GET": return HttpRequestFactory.Get(url);
                case "POST": return HttpRequestFactory.Post(url, body ?? new JSONClass());
                case "DELETE": return HttpRequestFactory.Delete(url);
                default: return HttpRequestFactory.Put(url, body ?? new JSONClass());
            }
        }

        protected override T MapResponse(JSONNode response)
        {
            // Without a map the result is default(T), for example null for a string result.
            return map == null ? default(T) : map(response);
        }
    }
}
