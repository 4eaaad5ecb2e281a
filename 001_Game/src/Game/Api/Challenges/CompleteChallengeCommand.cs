/*
 * Reports the end of a challenge. PreProcess updates the local play statistics, and CreateRequest
 * PUTs success, seconds and quit to the challenge endpoint. GetEffects keeps the effects read from
 * the response in data so that MapResponse can return them.
 */
using System.Collections.Generic;
using Game.Api.Effects;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Challenges
{
    public class CompleteChallengeCommand : Command<List<IEffect>>
    {
        private bool success;
        private int seconds;
        private bool quit;
        /// <summary>
        /// Set only in GetEffects; until then it is null, and MapResponse returns whatever it
        /// holds.
        /// </summary>
        private List<IEffect> data;

        public CompleteChallengeCommand(bool success, int seconds, bool quit)
        {
            this.success = success;
            this.seconds = seconds;
            this.quit = quit;
        }

        /// <summary>
        /// Only a successful result sets WaitForResponse; a failure or a quit returns false.
        /// </summary>
        public override bool WaitForResponse { get { return success; } }

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("users/{userId}/challenge");
            var body = CreateRequestBody();
            return HttpRequestFactory.Put(url, body);
        }

        protected override void PreProcess()
        {
            playerFacade.GetStats().IncrementPlayedRandomCount();

            // The played count always goes up, then exactly one outcome count. Quit is checked
            // before success, so success true with quit true counts as a quit, not a win.
            if (quit)
            {
                playerFacade.GetStats().IncrementQuitRandomCount();
            }
            else if (success)
            {
                playerFacade.GetStats().IncrementWonRandomCount();
            }
            else
            {
                playerFacade.GetStats().IncrementLostRandomCount();
            }
        }

        public JSONClass CreateRequestBody()
        {
            var body = new JSONClass();
            body.Add("success", new JSONData(success));
            body.Add("seconds", new JSONData(seconds));
            body.Add("quit", new JSONData(quit));
            return body;
        }

        protected override List<IEffect> MapResponse(JSONNode response)
        {
            return data;
        }

        protected override IEnumerable<IEffect> GetEffects(JSONNode response)
        {
            // The base effects are copied into data, and the same sequence is returned unchanged.
            var effects = base.GetEffects(response);
            data = new List<IEffect>();
            foreach (var effect in effects)
            {
                data.Add(effect);
            }
            return effects;
        }
    }
}
