/*
 * Sends an empty PUT to the user's model-removed state endpoint. It has no validation and changes
 * no local state.
 */
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Base
{
    public class RegisterRemoveModelFirstTimeCommand : CommandVoid
    {
        public RegisterRemoveModelFirstTimeCommand()
        {}

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("users/{userId}/state/model-removed");
            return HttpRequestFactory.Put(url, new JSONClass());
        }
    }
}
