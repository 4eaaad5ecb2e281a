/*
 * Fetches several blueprint definitions in one GET to the blueprints endpoint, adding one id query
 * parameter for each requested id.
 */
using System.Collections.Generic;
using Game.GameData;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Blueprints
{
    public class GetBlueprintsCommand : Command<List<BlueprintDefinition>>
    {
        private readonly List<string> blueprintsIds;

        public GetBlueprintsCommand(List<string> blueprintsIds)
        {
            this.blueprintsIds = blueprintsIds;
        }

        public override bool WaitForResponse { get { return false; } }

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("blueprints");
            foreach (var blueprintId in blueprintsIds)
            {
                // The same "id" key is added once per entry, so an empty list sends the request
                // with no id parameters at all.
                url = HttpUtils.AddQueryParameter(url, "id", blueprintId);
            }
            return HttpRequestFactory.Get(url);
        }
        protected override List<BlueprintDefinition> MapResponse(JSONNode response)
        {
            var blueprintsDefinition = new List<BlueprintDefinition>();
            // The response must be a top-level JSON array. SimpleJSON's AsArray yields null for
            // anything else, and then an empty list is returned.
            var blueprints = response.AsArray;
            if (blueprints == null)
            {
                return blueprintsDefinition;
            }
            foreach (JSONNode blueprint in blueprints)
            {
                blueprintsDefinition.Add(new BlueprintDefinition(blueprint));
            }
            return blueprintsDefinition;
        }

    }
}
