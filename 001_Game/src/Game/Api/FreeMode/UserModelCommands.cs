/*
 * The player's own models: saving a new one (the server gives its id; the free mode puts it in
 * the inventory), saving an edit (the server gives the new version), renaming and removing one.
 */
using Game.Facades;
using Game.GameData;
using Game.PlayerData;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.FreeMode
{
    /// <summary>
    /// SaveNewUserModelCommand posts the whole blueprint JSON to the player's blueprint collection
    /// and gives back the id the server assigns. It has no Validate, PreProcess or PostProcess, so
    /// the local model does not change here.
    /// </summary>
    public class SaveNewUserModelCommand : Command<string>
    {
        private readonly BlueprintDefinition blueprint;

        public SaveNewUserModelCommand(BlueprintDefinition blueprint)
        {
            this.blueprint = blueprint;
        }

        public override IHttpRequest CreateRequest()
        {
            return HttpRequestFactory.Post(GetUrl("users/{userId}/blueprint"), blueprint.ToJson());
        }

        protected override string MapResponse(JSONNode response)
        {
            return response["id"].Value;
        }
    }

    /// <summary>
    /// EditUserModelCommand is refused with ItemNotFound unless the inventory already holds an item
    /// with the blueprint's id. It then sends the full blueprint with PUT to that blueprint's own
    /// address.
    /// </summary>
    public class EditUserModelCommand : Command<string>
    {
        private readonly BlueprintDefinition blueprint;

        public EditUserModelCommand(BlueprintDefinition blueprint)
        {
            this.blueprint = blueprint;
        }

        protected override Validation Validate()
        {
            return InventoryFacade.Instance.GetItemByBlueprintId(blueprint.Id) == null ? new Validation(RejectCause.ItemNotFound) : Validation.Ok;
        }

        public override IHttpRequest CreateRequest()
        {
            return HttpRequestFactory.Put(GetUrl("users/{userId}/blueprint/{0}", blueprint.Id), blueprint.ToJson());
        }

        protected override string MapResponse(JSONNode response)
        {
            return response["version"].Value;
        }

        /// <summary>
        /// The version from the answer is not used here. The inventory is only told which blueprint
        /// id was edited.
        /// </summary>
        protected override void PostProcess(string version)
        {
            Player.Instance.Inventory.EditItem(blueprint.Id);
        }
    }

    /// <summary>
    /// RenameUserModelCommand uses the same ItemNotFound check as the edit. It writes the new name
    /// into the inventory in PreProcess rather than PostProcess, and it sends only the name in the
    /// body.
    /// </summary>
    public class RenameUserModelCommand : Command<string>
    {
        private readonly string blueprintId;
        private readonly string name;

        public RenameUserModelCommand(string blueprintId, string name)
        {
            this.blueprintId = blueprintId;
            this.name = name;
        }

        protected override Validation Validate()
        {
            return InventoryFacade.Instance.GetItemByBlueprintId(blueprintId) == null ? new Validation(RejectCause.ItemNotFound) : Validation.Ok;
        }

        protected override void PreProcess()
        {
            Player.Instance.Inventory.RenamePersonalItem(blueprintId, name);
        }

        public override IHttpRequest CreateRequest()
        {
            return HttpRequestFactory.Put(GetUrl("users/{userId}/blueprint/{0}/name", blueprintId), new JSONClass { { "name", name } });
        }

        /// <summary>
        /// The result is the "version" string from the answer. The local rename does not read it.
        /// </summary>
        protected override string MapResponse(JSONNode response)
        {
            return response["version"].Value;
        }
    }

    /// <summary>
    /// RemoveUserModelCommand has the same ItemNotFound check. PreProcess looks the item up again
    /// by blueprint id, removes it from the personal items and lowers the personal model count.
    /// </summary>
    public class RemoveUserModelCommand : CommandVoid
    {
        private readonly string blueprintId;

        public RemoveUserModelCommand(string blueprintId)
        {
            this.blueprintId = blueprintId;
        }

        protected override Validation Validate()
        {
            return InventoryFacade.Instance.GetItemByBlueprintId(blueprintId) == null ? new Validation(RejectCause.ItemNotFound) : Validation.Ok;
        }

        protected override void PreProcess()
        {
            Player.Instance.Inventory.RemovePersonalItem(InventoryFacade.Instance.GetItemByBlueprintId(blueprintId));
            // The count is lowered once for each item removed. Removing the item without this line
            // would leave the count one too high.
            playerFacade.DecrementPersonalModelsCount();
        }

        public override IHttpRequest CreateRequest()
        {
            return HttpRequestFactory.Delete(GetUrl("users/{userId}/blueprint/{0}", blueprintId));
        }
    }
}
