/*
 * Sends an empty PUT to the user's time-skipped state endpoint and overrides FailFast to false. It
 * has no validation and changes no local state.
 */
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Base
{
    public class RegisterTimeSkippedFirstTimeCommand : CommandVoid
    {
        public RegisterTimeSkippedFirstTimeCommand() { }

        public override bool FailFast
        {
            get { return false; }
        }

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("users/{userId}/state/time-skipped");
            return HttpRequestFactory.Put(url, new JSONClass());
        }
    }
}
