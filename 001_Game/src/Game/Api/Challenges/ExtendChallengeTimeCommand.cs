/*
 * Buys extra challenge time. Validate checks the extension and its cost, PreProcess pays the cost
 * locally, and an empty POST goes to the challenge's extendTime endpoint.
 */
using Game.Facades;
using Game.Logic.Gameplay.GameRules;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Challenges
{
    public class ExtendChallengeTimeCommand : CommandVoid
    {
        private TimeExtension extension;

        public ExtendChallengeTimeCommand(TimeExtension extension)
        {
            this.extension = extension;
        }

        protected override Validation Validate()
        {
            // A null extension is refused with NotAllowed before any cost is looked at.
            if (extension == null)
            {
                return new Validation(RejectCause.NotAllowed);
            }
            if (extension.Cost != null && !extension.Cost.CanAfford())
            {
                return new Validation(RejectCause.CantAfford);
            }
            return Validation.Ok;
        }

        protected override void PreProcess()
        {
            // A null Cost is treated as free, as in Validate, so nothing is charged.
            if (extension.Cost != null)
            {
                extension.Cost.Apply();
            }
        }

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("users/{userId}/challenge/extendTime");
            return HttpRequestFactory.Post(url, new JSONClass());
        }
    }
}
