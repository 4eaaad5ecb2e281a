/*
 * An inventory item for a personal model. Both its rarity and its type are PERSONAL, and the
 * blueprint Id doubles as its model Id.
 */
using SimpleJSON;
using Game.Data.Player.Inventory;
using Game.Utils.Collections;

namespace Game.PlayerData
{
    public class PersonalInventoryItem : InventoryItem
    {
        /// <summary>
        /// The available flag becomes a quantity of 1 when true and 0 when false. The display name
        /// starts empty.
        /// </summary>
        public PersonalInventoryItem(JSONNode data)
            : this(data["blueprintId"].Value, data["blueprintVersion"].AsInt, string.Empty, (data["available"].AsBool) ? 1 : 0)
        {
        }

        public PersonalInventoryItem(string blueprintId, int blueprintVersion, string displayName, int quantity)
        {
            _modelId = blueprintId;
            _blueprintId = blueprintId;
            _displayName = displayName;
            _blueprintVersion = blueprintVersion;
            _rarity = ModelRarity.PERSONAL;
            _quantity = quantity;
            _type = ModelType.PERSONAL;
        }
    }
}
