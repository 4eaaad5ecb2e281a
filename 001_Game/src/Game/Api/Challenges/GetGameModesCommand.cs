/*
 * Loads the game mode definitions with a GET to game-modes. Each element of the response's
 * "gameModes" array becomes a definition through GameModeFactory.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Logic.Gameplay.GameModes;
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Challenges
{
    public class GetGameModesCommand : Command<List<IGameModeDefinition>>
    {
        public GetGameModesCommand()
        {
        }

        public override bool WaitForResponse { get { return false; } }

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("game-modes");
            return HttpRequestFactory.Get(url);
        }

        protected override List<IGameModeDefinition> MapResponse(JSONNode response)
        {
            var gameModesDefinition = new List<IGameModeDefinition>();
            var gameModes = response["gameModes"].AsArray;
            var gameModeFactory = new GameModeFactory();
            // When "gameModes" is not an array, the list comes back empty. Otherwise one
            // definition is created per element, in array order.
            if (gameModes != null)
            {
                gameModesDefinition.AddRange(gameModes.Cast<JSONNode>().Select(jsonNode => gameModeFactory.CreateGameModeDefinition(jsonNode)));
            }
            return gameModesDefinition;
        }
    }
}
