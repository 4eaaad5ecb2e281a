/*
 * Takes the model out of a spot that is not idle and puts it back into the inventory, then sends
 * an empty PUT to the spot's stop endpoint.
 */
using Game.Api.Effects;
using Game.Data.Player.Base;
using Game.Facades;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Base
{
    public class StopSpotCommand : CommandVoid
    {
        private string spotId;

        public StopSpotCommand(string spotId)
        {
            this.spotId = spotId;
        }

        private InventoryFacade InventoryFacade
        {
            get { return InventoryFacade.Instance; }
        }

        protected override Validation Validate()
        {
            var spot = BaseFacade.Instance.GetSpot(spotId);
            if (spot == null)
            {
                return new Validation(RejectCause.ItemNotFound);
            }
            // A missing spot gives ItemNotFound and an idle one InvalidState; every other state is
            // accepted.
            if (spot.State == SpotState.Idle)
            {
                return new Validation(RejectCause.InvalidState);
            }
            return Validation.Ok;
        }

        protected override void PreProcess()
        {
            var spot = BaseFacade.Instance.GetSpot(spotId);
            // Unlike StartSpotCommand, the occupant is returned without checking IsProductive. A
            // hypercube is rebuilt from the spot's blueprint id, display name, version and rarity
            // with quantity 1. The blueprint id fills both the first and the third constructor
            // argument.
            if (spot.Type == Data.Player.Inventory.ModelType.HYPERCUBE)
            {
                var itemStored = new PlayerData.HypercubeInventoryItem(spot.BlueprintId,
                                                                       spot.DisplayName,
                                                                       spot.BlueprintId,
                                                                       spot.BlueprintVersion,
                                                                       spot.Rarity, 1);
                InventoryFacade.AddItem(itemStored, true);
            }
            else
            {
                var item = InventoryFacade.GetItemByBlueprintId(spot.BlueprintId);
                // Other model types are copied from the inventory item that shares the spot's
                // blueprint id. If there is none, no item goes back to the inventory.
                if (item != null)
                {
                    InventoryFacade.AddItem(new PlayerData.PersonalInventoryItem(item.BlueprintId, item.BlueprintVersion, item.DisplayName, 1), true);
                }
            }
            // Runs last, after the spot's fields have been read to build the returned item.
            spot.RemoveItem();
        }

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("users/{userId}/spots/{0}/stop", spotId);
            return HttpRequestFactory.Put(url, new JSONClass());
        }
    }
}
