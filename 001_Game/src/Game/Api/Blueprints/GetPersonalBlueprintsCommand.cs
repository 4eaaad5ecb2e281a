/*
 * Fetches the player's personal blueprints for a list of ids in one GET to the user's blueprint
 * endpoint. The request goes through an IgnorableCommandHandler rather than the handler the base
 * class would supply.
 */
using System.Collections.Generic;
using Game.Api.FreeMode;
using Game.GameData;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Blueprints
{
    public class GetPersonalBlueprintsCommand : Command<List<BlueprintDefinition>>
    {
        private readonly List<string> blueprintsIds;

        public GetPersonalBlueprintsCommand(List<string> blueprintsIds)
        {
            this.blueprintsIds = blueprintsIds;
        }

        public override bool WaitForResponse { get { return false; } }

        protected override IRequestHandler<JSONNode> GetRequestHandler()
        {
            return new IgnorableCommandHandler<List<BlueprintDefinition>>(this);
        }

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("users/{userId}/blueprint");
            foreach (var blueprintId in blueprintsIds)
            {
                // One "id" parameter is appended per entry, so an empty list leaves the URL
                // without any.
                url = HttpUtils.AddQueryParameter(url, "id", blueprintId);
            }
            return HttpRequestFactory.Get(url);
        }

        protected override List<BlueprintDefinition> MapResponse(JSONNode response)
        {
            var blueprintsDefinition = new List<BlueprintDefinition>();
            // Unlike GetBlueprintsCommand, the array sits under the "blueprints" key. When that
            // value is not an array, the result is an empty list.
            var blueprints = response["blueprints"].AsArray;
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
