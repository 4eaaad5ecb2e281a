/*
 * Base holder for an inventory model's data. Subclasses set the protected fields in their
 * constructors. ModelId, BlueprintId, BlueprintVersion, Rarity and Type are read-only from
 * outside, while DisplayName, Quantity and Index have public setters.
 */
using Game.Data.Player.Inventory;
using Game.Utils.Collections;
using SimpleJSON;

namespace Game.PlayerData
{
    public class InventoryItem
    {
        protected string _modelId;

        public string ModelId
        {
            get { return _modelId; }
        }

        protected string _displayName;

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        protected string _blueprintId;

        public string BlueprintId
        {
            get { return _blueprintId; }
        }

        protected int _blueprintVersion;

        public int BlueprintVersion
        {
            get { return _blueprintVersion; }
        }

        protected int _quantity;

        public int Quantity
        {
            get { return _quantity; }
            set { _quantity = value; }
        }

        /// <summary>
        /// Set only through the Index property. No constructor shown here assigns it.
        /// </summary>
        protected int _index;

        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        protected ModelRarity _rarity;

        public ModelRarity Rarity
        {
            get { return _rarity; }
        }

        protected ModelType _type;

        public ModelType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// Raises the version by one, for example from 3 to 4. It is the only public way to change
        /// BlueprintVersion after construction.
        /// </summary>
        public void IncrementVersion()
        {
            _blueprintVersion += 1;
        }

    }
}
