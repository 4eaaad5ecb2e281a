/*
 * Sends an empty PUT to the user's model-replaced state endpoint. It has no validation and changes
 * no local state.
 */
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Base
{
    public class RegisterReplaceModelFirstTimeCommand : CommandVoid
    {
        public RegisterReplaceModelFirstTimeCommand()
        {}

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("users/{userId}/state/model-replaced");
            return HttpRequestFactory.Put(url, new JSONClass());
        }
    }
}
