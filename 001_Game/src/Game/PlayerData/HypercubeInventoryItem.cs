/*
 * An inventory item for a hypercube model, filled either from a JSON node or from explicit values.
 */
using SimpleJSON;
using Game.Data.Player.Inventory;
using Game.Utils.Collections;

namespace Game.PlayerData
{
    public class HypercubeInventoryItem : InventoryItem
    {
        public HypercubeInventoryItem(JSONNode data)
        {
            _modelId = data["id"].Value;
            _displayName = data["displayName"].Value;
            _blueprintId = data["blueprintId"].Value;
            _blueprintVersion = data["blueprintVersion"].AsInt;
            _rarity = EnumUtils.Parse<ModelRarity>(data["rarity"].Value);
            _quantity = data["quantity"].AsInt;
        }

        /// <summary>
        /// This constructor sets the type to HYPERCUBE. All other fields are copied as given.
        /// </summary>
        public HypercubeInventoryItem(string modelId, string displayName, string blueprintId, int blueprintVersion, ModelRarity rarity, int quantity)
        {
            _modelId = modelId;
            _displayName = displayName;
            _blueprintId = blueprintId;
            _blueprintVersion = blueprintVersion;
            _rarity = rarity;
            _quantity = quantity;
            _type = ModelType.HYPERCUBE;
        }
    }
}
