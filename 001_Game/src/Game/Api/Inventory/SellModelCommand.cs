/*
 * Sells one copy of a model from the inventory for the coins its rarity is worth.
 */
using Game.Facades;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Inventory
{
    /// <summary>
    /// SellModelCommand needs at least one copy of the item in the inventory. The request is a PUT
    /// with an empty JSON object as its body.
    /// </summary>
    public class SellModelCommand : CommandVoid
    {
        private readonly string modelId;

        public SellModelCommand(string modelId)
        {
            this.modelId = modelId;
        }

        protected override Validation Validate()
        {
            var item = InventoryFacade.Instance.GetItemByModelId(modelId);
            return item == null || item.Quantity < 1 ? new Validation(RejectCause.ItemNotFound) : Validation.Ok;
        }

        protected override void PreProcess()
        {
            var item = InventoryFacade.Instance.GetItemByModelId(modelId);
            // The reward is looked up from the rarity before the copy is taken. When a rarity has
            // no reward, the copy is still taken and nothing is paid.
            var reward = InventoryFacade.Instance.GetItemSellReward(item.Rarity);
            InventoryFacade.Instance.TakeItem(item);
            if (reward != null)
            {
                reward.Apply();
            }

        }

        public override IHttpRequest CreateRequest()
        {
            return HttpRequestFactory.Put(GetUrl("users/{userId}/inventory/{0}/sell", modelId), new JSONClass());
        }
    }
}
