/*
 * Cheat command that asks the server to add one kind of funds in a given quantity. It is refused
 * when EnvironmentUtils reports the Prod profile, and it sets WaitForResponse to true. It uses
 * CheatCommandHandler, so server and connection errors abort the flow.
 */
using Garvotor.Utils;
using Game.Api.FreeMode;
using Game.Settings;
using Game.Utils;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Cheats
{
    public class AddFundsCommand : CommandVoid
    {
        private string type;
        private int quantity;
        public AddFundsCommand(string type, int quantity)
        {
            this.type = type;
            this.quantity = quantity;
        }

        public override bool WaitForResponse { get { return true; } }

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("users/{userId}/cheats/addFunds");
            var body = CreateRequestBody();
            return HttpRequestFactory.Post(url, body);
        }

        private JSONClass CreateRequestBody()
        {
            // The body wraps a single fund object, holding type and quantity, in a "funds" array.
            // For example, type "coins" and quantity 100 become the array's only element.
            var fund = new JSONClass();
            fund.Add("type", new JSONData(type));
            fund.Add("quantity", new JSONData(quantity));

            var funds = new JSONArray();
            funds.Add(fund);
            var body = new JSONClass();
            body.Add("funds", funds);

            return body;
        }

        protected override IRequestHandler<JSONNode> GetRequestHandler()
        {
            return new CheatCommandHandler<Void>(this);
        }

        protected override Validation Validate()
        {
            // CheckProfiles is given only the Prod profile name; when it matches, the cheat is
            // rejected with NotAllowed.
            if (EnvironmentUtils.CheckProfiles(new string[] { Profile.Prod.ToString() }))
            {
                return new Validation(RejectCause.NotAllowed);
            }
            return Validation.Ok;
        }
    }
}
