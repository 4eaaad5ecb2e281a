/*
 * Fetches the player's next random challenge with a GET to the user's challenge endpoint and maps
 * the response into a RandomChallengeDefinition. PostProcess hands it to the player facade as the
 * next random challenge.
 */
using Game.GameData;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Challenges
{
    public class GetRandomChallengeCommand : Command<ChallengeDefinition>
    {
        public GetRandomChallengeCommand()
        {
        }

        public override bool WaitForResponse { get { return false; } }

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("users/{userId}/challenge");
            return HttpRequestFactory.Get(url);
        }

        protected override ChallengeDefinition MapResponse(JSONNode response)
        {
            return new RandomChallengeDefinition(response);
        }

        protected override void PostProcess(ChallengeDefinition challengeDefinition)
        {
            playerFacade.SetNextRandomChallenge(challengeDefinition);
        }
    }
}
