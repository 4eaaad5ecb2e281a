/*
 * Keeps one of the player's preferences (such as a task trigger's counter) on the server too.
 */
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Accounts
{
    /// <summary>
    /// The key and value are kept as given; PreProcess writes them to the local preferences and
    /// CreateRequest sends the same pair, so both sides receive identical strings.
    /// </summary>
    public class SetPreferenceCommand : CommandVoid
    {
        private readonly string key;
        private readonly string value;

        public SetPreferenceCommand(string key, string value)
        {
            this.key = key;
            this.value = value;
        }

        /// <summary>
        /// False, so Command.Send shows no wait blocker and the player keeps playing while the
        /// preference travels.
        /// </summary>
        public override bool WaitForResponse
        {
            get { return false; }
        }

        /// <summary>
        /// Runs before the request is sent, so the local value is already set even if the server
        /// later fails.
        /// </summary>
        protected override void PreProcess()
        {
            playerFacade.GetPreferences().Set(key, value);
        }

        public override IHttpRequest CreateRequest()
        {
            return HttpRequestFactory.Put(GetUrl("users/{userId}/preferences"), new JSONClass { { "key", key }, { "value", value } });
        }
    }
}
