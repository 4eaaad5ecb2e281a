/*
 * Puts an inventory model into a spot. Validate needs at least one inventory item for the model
 * and an existing, unlocked spot. PreProcess takes that item from the inventory, returns the model
 * already producing in the spot, and places the new item at executionTime. CreateRequest sends an
 * empty PUT with spot id, model type and model id in the URL.
 */
using Game.Api.Effects;
using Game.Data.Player.Base;
using Game.Data.Player.Inventory;
using Game.Facades;
using Game.PlayerData;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Base
{
    public class StartSpotCommand : CommandVoid
    {
        private string spotId;
        private string modelId;
        private ModelType modelType;

        public StartSpotCommand(string spotId, string modelId, ModelType modelType)
        {
            this.spotId = spotId;
            this.modelId = modelId;
            this.modelType = modelType;
        }

        /// <summary>
        /// The property has the same name as its type; C# resolves BaseFacade.Instance here to the
        /// type's static member.
        /// </summary>
        private BaseFacade BaseFacade
        {
            get { return BaseFacade.Instance; }
        }

        private InventoryFacade InventoryFacade
        {
            get { return InventoryFacade.Instance; }
        }

        protected override Validation Validate()
        {
            var itemForStart = InventoryFacade.GetItemByModelId(modelId);
            // A missing item and a quantity below 1 are both reported as ItemNotFound, the same
            // cause as a missing spot.
            if (itemForStart == null || itemForStart.Quantity < 1)
            {
                return new Validation(RejectCause.ItemNotFound);
            }
            var spot = BaseFacade.GetSpot(spotId);
            if (spot == null)
            {
                return new Validation(RejectCause.ItemNotFound);
            }
            if (spot.IsLocked)
            {
                return new Validation(RejectCause.Locked);
            }
            return Validation.Ok;
        }

        protected override void PreProcess()
        {
            var itemForStart = InventoryFacade.GetItemByModelId(modelId);
            InventoryFacade.TakeItem(itemForStart);
            var spot = BaseFacade.GetSpot(spotId);

            // The current occupant is returned before PlaceItem, while the spot still describes
            // it. A hypercube is rebuilt from the spot's own blueprint fields with quantity 1; any
            // other type is copied from the inventory item with the same blueprint id.
            if (spot.IsProductive)
            {
                if (spot.Type == ModelType.HYPERCUBE)
                {
                    var itemStored = new HypercubeInventoryItem(spot.BlueprintId,
                                                                spot.DisplayName,
                                                                spot.BlueprintId,
                                                                spot.BlueprintVersion,
                                                                spot.Rarity, 1);
                    InventoryFacade.AddItem(itemStored, true);
                }
                else
                {
                    var item = InventoryFacade.GetItemByBlueprintId(spot.BlueprintId);
                    // If no inventory item shares the spot's blueprint id, nothing is returned to
                    // the inventory.
                    if (item != null)
                    {
                        InventoryFacade.AddItem(
                            new PersonalInventoryItem(item.BlueprintId, item.BlueprintVersion, item.DisplayName, 1), true);
                    }
                }
            }
            spot.PlaceItem(itemForStart, executionTime);
        }

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("users/{userId}/spots/{0}/start/{1}/{2}", spotId, modelType, modelId);
            return HttpRequestFactory.Put(url, new JSONClass());
        }
    }
}
