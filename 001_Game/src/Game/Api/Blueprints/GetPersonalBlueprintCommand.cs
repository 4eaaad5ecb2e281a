/*
 * Fetches a single blueprint by id from the user's personal blueprint endpoint and builds the
 * definition from the whole response body. It differs from GetBlueprintCommand only in the URL.
 */
using Game.GameData;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Blueprints
{
    public class GetPersonalBlueprintCommand : Command<BlueprintDefinition>
    {
        private readonly string blueprintId;

        public GetPersonalBlueprintCommand(string blueprintId)
        {
            this.blueprintId = blueprintId;
        }

        public override bool WaitForResponse { get { return false; } }

        public override IHttpRequest CreateRequest()
        {
            string url = GetUrl("users/{userId}/blueprint/{0}", blueprintId);
            return HttpRequestFactory.Get(url);
        }

        protected override BlueprintDefinition MapResponse(JSONNode response)
        {
            return new BlueprintDefinition(response);
        }
    }
}
