/*
 * Asks the server for the next page of the player's own models (GET users/{userId}/models, with
 * the token of the page to read when it is not the first). The answer is
 * { "models": [ { "blueprintId", "blueprintVersion", "displayName", "available" } ], "nextToken", "isLast" };
 * the page's models that the inventory does not hold yet join it, and the inventory keeps the
 * token for the next page.
 */
using System.Collections.Generic;
using Game.Facades;
using Game.Pagination;
using Game.PlayerData;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.FreeMode
{
    public class GetUserModelsCommand : Command<Page<PersonalInventoryItem>>
    {
        private readonly string pageToken;

        public GetUserModelsCommand(string pageToken)
        {
            this.pageToken = pageToken;
        }

        /// <summary>
        /// Pages load while the player scrolls: no wait blocker, and a lost connection ends the
        /// load (the inventory tab offers to try again).
        /// </summary>
        public override bool WaitForResponse
        {
            get { return false; }
        }

        public override bool FailFast
        {
            get { return true; }
        }

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("users/{userId}/models");
            if (!string.IsNullOrEmpty(pageToken))
            {
                url = HttpUtils.AddQueryParameter(url, "token", pageToken);
            }
            return HttpRequestFactory.Get(url);
        }

        protected override Page<PersonalInventoryItem> MapResponse(JSONNode response)
        {
            var items = new List<PersonalInventoryItem>();
            var models = response == null ? null : response["models"].AsArray;
            if (models != null)
            {
                foreach (JSONNode model in models)
                {
                    var item = new PersonalInventoryItem(model);
                    item.DisplayName = model["displayName"].Value;
                    items.Add(item);
                }
            }
            var nextToken = response == null ? null : response["nextToken"].Value;
            var isLast = response == null || response["isLast"].AsBool || string.IsNullOrEmpty(nextToken);
            return new Page<PersonalInventoryItem>(items, nextToken, isLast);
        }

        protected override void PostProcess(Page<PersonalInventoryItem> page)
        {
            var inventory = Player.Instance.Inventory;
            var newItems = new List<PersonalInventoryItem>();
            foreach (var item in page.Items)
            {
                if (InventoryFacade.Instance.GetItemByModelId(item.ModelId) == null)
                {
                    newItems.Add(item);
                }
            }
            inventory.AddLoadedPersonalItems(newItems);
            inventory.SetPaginationCurrentPage(page);
        }
    }
}
