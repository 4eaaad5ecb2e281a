/*
 * Small types the server's answers and requests carry: the signed-up user's credentials, a raw
 * answer, and the player's opinion of a model.
 */
using SimpleJSON;

namespace Game.Api
{
    public class ApiResponse
    {
        public ApiResponse(JSONNode data)
        {
            Data = data;
        }

        public JSONNode Data { get; private set; }
    }
}

namespace Game.Api.Models
{
    public enum Valuation
    {
        Like,
        Dislike,
        Skip
    }
}

namespace Game.Api.Accounts
{
    public class Credentials
    {
        public Credentials(string userId, string accessToken)
        {
            UserId = userId;
            AccessToken = accessToken;
        }

        public string UserId { get; private set; }

        public string AccessToken { get; private set; }
    }
}
