/*
 * Keeps the player's inventory of models, their sell rewards per rarity, and which received models
 * the player has not viewed yet. Items arrive from server JSON, from paged loads of personal
 * models, or one at a time through AddItem. AddItem merges a model the player already has into the
 * existing entry and records it as a repeat; otherwise it stores the item and records it as new.
 * Both unseen lists are kept per rarity, saved to device storage as comma-joined blueprint ids,
 * and reloaded by both constructors. Change events tell listeners when hypercube or personal items
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Data.Player.Inventory;
using Game.Facades;
using Game.Pagination;
using Game.Settings;
using Game.Trades;
using Game.Utils;
using Game.Utils.Collections;
using SimpleJSON;
using UnityEngine;

namespace Game.PlayerData
{
    public class PlayerInventory
    {
        /// <summary>
        /// Sell reward for each rarity: passed to the first constructor, built from the JSON
        /// "rewards" node in the second, and shared by reference by CopyDataFrom.
        /// </summary>
        Dictionary<ModelRarity, Reward> rewards;
        
        /// <summary>
        /// HypercubeItemsChanged fires on hypercube adds and takes. PersonalItemsChanged fires on
        /// personal adds, takes, removals and renames.
        /// </summary>
        public delegate void ChangedEventHandler();
        public event ChangedEventHandler HypercubeItemsChanged;
        public event ChangedEventHandler PersonalItemsChanged;
        /// <summary>
        /// Raised only by the UnseenItemsCount setter, never by the methods that add to or clear
        /// the unseen lists.
        /// </summary>
        public delegate void UnseenInventoryEventHandler();
        public event UnseenInventoryEventHandler UnseenInventoryChanged;
        
        /// <summary>
        /// Returns null when no reward was configured for the rarity.
        /// </summary>
        public Reward GetItemSellReward(ModelRarity rarity)
        {
            Reward ret;
            if (rewards.TryGetValue(rarity, out ret)) return ret;
            else return null;
        }

        /// <summary>
        /// Cached total from CalculateUnseenItems; it may be stale between recalculations.
        /// </summary>
        private int _unseenItems;

        /// <summary>
        /// The getter always recalculates from the unseen lists, so a value written through the
        /// setter lasts only until the next read; the setter's real effect is raising
        /// UnseenInventoryChanged.
        /// </summary>
        public int UnseenItemsCount
        {
            get
            {
                CalculateUnseenItems();
                return _unseenItems;
            }
            set
            {
                _unseenItems = value;
                if (UnseenInventoryChanged != null) UnseenInventoryChanged();
            }
        }
        
        /// <summary>
        /// All loaded items of every rarity, in insertion order except where MoveItemAsFirst
        /// reorders them.
        /// </summary>
        private List<InventoryItem> _items;
        
        /// <summary>
        /// Blueprint ids of newly received models per rarity. The constructors always fill all four
        /// rarity keys, so lookups by any of the four never miss.
        /// </summary>
        private Dictionary<ModelRarity,List<string>> _unseenInventoryItems;
        /// <summary>
        /// Blueprint ids of models received again while already owned. The same id can appear more
        /// than once, and each occurrence counts toward the unseen total.
        /// </summary>
        private Dictionary<ModelRarity,List<string>> _unseenRepeatedInventoryItems;
        /// <summary>
        /// These storage keys must equal "UNSEEN_REPEATED_" or "UNSEEN_" plus the rarity's enum
        /// name, because the persist and ModelsRaritiesSeen methods build the same keys by
        /// interpolation.
        /// </summary>
        private string UNSEEN_REPEATED_INVENTORY_ITEMS_COMMON = "UNSEEN_REPEATED_COMMON";
        private string UNSEEN_REPEATED_INVENTORY_ITEMS_RARE = "UNSEEN_REPEATED_RARE";
        private string UNSEEN_REPEATED_INVENTORY_ITEMS_EXCEPTIONAL = "UNSEEN_REPEATED_EXCEPTIONAL";
        private string UNSEEN_REPEATED_INVENTORY_ITEMS_PERSONAL = "UNSEEN_REPEATED_PERSONAL";
        private string UNSEEN_INVENTORY_ITEMS_COMMON = "UNSEEN_COMMON";
        private string UNSEEN_INVENTORY_ITEMS_RARE = "UNSEEN_RARE";
        private string UNSEEN_INVENTORY_ITEMS_EXCEPTIONAL = "UNSEEN_EXCEPTIONAL";
        private string UNSEEN_INVENTORY_ITEMS_PERSONAL = "UNSEEN_PERSONAL";
        public List<InventoryItem> Items
        {
            get { return _items; }
        }

        public Dictionary<ModelRarity, List<string>> UnseenInventoryItems
        {
            get { return _unseenInventoryItems; }
        }

        public Dictionary<ModelRarity,List<string>> UnseenRepeatedInventoryItems
        {
            get { return _unseenRepeatedInventoryItems; }
        }

        /// <summary>
        /// Running sum of hypercube quantities, changed only by the JSON constructor, AddItem for
        /// hypercube items, TakeHypercubeItem and CopyDataFrom.
        /// </summary>
        private int _hypercubeModelsInInventory;
        public int HypercubeModelsInInventory
        {
            get
            {
                return _hypercubeModelsInInventory;
            }
        }

        /// <summary>
        /// Holds the next-page token and last-page flag for personal models; ClearAll replaces it
        /// with a fresh controller.
        /// </summary>
        private PaginationController _paginationController;
        

        public PlayerInventory(Dictionary<ModelRarity, Reward> rewards)
        {
            this.rewards = rewards;

            _hypercubeModelsInInventory = 0;
            _items = new List<InventoryItem>();
            _paginationController = new PaginationController();
            // Loads the unseen lists from storage before any item is added, so AddItem calls never
            // hit a missing rarity key.
            InitUnseenInventoryItems();
        }

        public PlayerInventory(JSONNode data)
        {
            _hypercubeModelsInInventory = 0;
            _items = new List<InventoryItem>();
            _paginationController = new PaginationController();
            InitUnseenInventoryItems();
            // In debug builds, a non-empty "cheat.inventory" local property replaces the server's
            // models entirely. For example "a,b" yields two COMMON items of quantity 1, using each
            // id for all three string arguments.
            string cheat = LocalProperties.GetString("cheat.inventory");
            if (Debug.isDebugBuild && !string.IsNullOrEmpty(cheat))
            {
                string[] cheatModelIds = cheat.Split(',');
                foreach (string modelId in cheatModelIds)
                {
                    HypercubeInventoryItem item = new HypercubeInventoryItem(modelId, modelId, modelId, 1, ModelRarity.COMMON, 1);
                    _items.Add(item);
                    _hypercubeModelsInInventory += item.Quantity;
                }
                
            }
            else
            {
                foreach(JSONNode itemNode in data["models"].AsArray)
                {
                    HypercubeInventoryItem item = new HypercubeInventoryItem(itemNode);
                    _items.Add(item);
                    _hypercubeModelsInInventory += item.Quantity;
                }    
            }
            
            // Each key of the rewards node is parsed as a rarity name, so a key must match a
            // ModelRarity member.
            rewards = new Dictionary<ModelRarity, Reward>();
            JSONNode rewardsNode = data["rewards"];
            foreach (string key in rewardsNode.Keys)
            {
                ModelRarity rarity = EnumUtils.Parse<ModelRarity>(key);
                rewards[rarity] = RewardHelper.GetReward(rewardsNode[key]);
            }

            CalculateUnseenItems();
        }

        /// <summary>
        /// Takes over the other inventory's item list and rewards by reference, so later changes to
        /// either inventory's list show in both. The unseen lists and pagination state are not
        /// copied. Reading other.UnseenItemsCount recomputes the other's count first.
        /// </summary>
        public void CopyDataFrom(PlayerInventory other)
        {
            _unseenItems = other.UnseenItemsCount;
            _hypercubeModelsInInventory = other.HypercubeModelsInInventory;
            rewards = other.rewards;
            _items = other.Items;
        }
        
        /// <summary>
        /// The personal-model counter on PlayerFacade goes up by one per call, whatever the item's
        /// quantity and whether or not the model was merged.
        /// </summary>
        public void AddItem(PersonalInventoryItem item, bool isUnseen = true)
        {
            PersistItem(item, isUnseen);
            AbstractFacade<PlayerFacade>.Instance.IncrementPersonalModelsCount();
            if (PersonalItemsChanged != null) PersonalItemsChanged();
        }

        /// <summary>
        /// Appends a page of personal items as given, with no merging by model id, no unseen
        /// tracking and no facade count change.
        /// </summary>
        public void AddLoadedPersonalItems(List<PersonalInventoryItem> currentPageItems)
        {
            currentPageItems.ForEach(item => { this._items.Add(item); });
        }
        
        /// <summary>
        /// The hypercube total grows by item.Quantity even when the quantity is merged into an
        /// existing entry, so the total stays the sum of all quantities.
        /// </summary>
        public void AddItem(HypercubeInventoryItem item, bool isUnseen = true)
        {
            PersistItem(item, isUnseen);
            _hypercubeModelsInInventory += item.Quantity;
            if (HypercubeItemsChanged != null) HypercubeItemsChanged();
        }

        /// <summary>
        /// Items are matched by ModelId. For example, an owned model with quantity 2 receiving
        /// quantity 3 becomes 5, the passed item is discarded, and its blueprint id joins the
        /// repeated list. An unknown model is added as is and joins the new list. With isUnseen
        /// false, neither unseen list changes.
        /// </summary>
        private void PersistItem(InventoryItem item, bool isUnseen)
        {
            InventoryItem persistedItem = GetItemByModelId(item.ModelId);
            if (persistedItem != null)
            {
                persistedItem.Quantity += item.Quantity;
                if (isUnseen) PersistRepeatedItemByModelRarity(item);
            }
            else
            {
                _items.Add(item);
                if (isUnseen) PersistItemByModelRarity(item);
            }
        }

        /// <summary>
        /// Lowers quantity and the hypercube total by exactly one. The entry stays in the list even
        /// at zero.
        /// </summary>
        public void TakeHypercubeItem(InventoryItem item)
        {
            item.Quantity -= 1;
            _hypercubeModelsInInventory -= 1;
            if (HypercubeItemsChanged != null) HypercubeItemsChanged();
        }

        public void TakePersonalItem(InventoryItem item)
        {
            item.Quantity -= 1;
            AbstractFacade<PlayerFacade>.Instance.DecrementPersonalModelsCount();
            if (PersonalItemsChanged != null) PersonalItemsChanged();
        }
        
        /// <summary>
        /// Drops the entry whatever its quantity and lowers the facade count by one.
        /// </summary>
        public void RemovePersonalItem(InventoryItem item)
        {
            _items.Remove(item);
            AbstractFacade<PlayerFacade>.Instance.DecrementPersonalModelsCount();
            if (PersonalItemsChanged != null) PersonalItemsChanged();
        }
        
        /// <summary>
        /// The model id must be in the inventory, since the lookup result is used without a null
        /// check.
        /// </summary>
        public void EditItem(string modelId)
        {
            InventoryItem item = GetItemByModelId(modelId);
            item.IncrementVersion();
        }

        /// <summary>
        /// Returns the first match in list order, or null when none matches.
        /// </summary>
        public InventoryItem GetItemByModelId(string modelId)
        {
            return _items.FirstOrDefault(item => item.ModelId == modelId);
        }

        public InventoryItem GetItemByBlueprintId(string blueprintId)
        {
            return _items.FirstOrDefault(item => item.BlueprintId == blueprintId);
        }


        public void RenamePersonalItem(string blueprintId, string displayName)
        {
            InventoryItem item = GetItemByModelId(blueprintId);
            item.DisplayName = displayName;
            if (PersonalItemsChanged != null) PersonalItemsChanged();
        }

        /// <summary>
        /// Empties items and unseen lists in memory and in storage, and discards the stored page
        /// token and last-page flag.
        /// </summary>
        public void ClearAll()
        {
            _unseenItems = 0;
            _items.Clear();
            _paginationController = new PaginationController();
            ClearUnseenInventoryItems();
        }

        public void SetPaginationCurrentPage(Page<PersonalInventoryItem> currentPage)
        {
            _paginationController.NextToken = currentPage.NextToken;
            _paginationController.IsLast = currentPage.IsLast;
        }

        public string GetUserModelsNextToken()
        {
            return _paginationController.NextToken;
        }

        public bool IsLastPage()
        {
            return _paginationController.IsLast;
        }
        
        /// <summary>
        /// Returns an empty list when the unseen dictionary is missing or has no keys. Otherwise
        /// the items of that rarity are sorted by a bool key, and false sorts before true, so seen
        /// items come first and unseen ones last. Each group keeps its list order because OrderBy
        /// is stable. Only the new list is checked here, not the repeated one.
        /// </summary>
        public List<InventoryItem> GetOrderedInventoryItemList(ModelRarity rarity)
        {
            List<InventoryItem> orderedInventoryItems = new List<InventoryItem>();
            if (_unseenInventoryItems == null || _unseenInventoryItems.Count==0)
            {
                return orderedInventoryItems;
            }
            orderedInventoryItems = _items.FindAll(item => item.Rarity.Equals(rarity))
                .OrderBy(item => _unseenInventoryItems[rarity].Contains(item.BlueprintId)).ToList();
            return orderedInventoryItems;
        }
        
        /// <summary>
        /// Unseen personal items, in either list, come first in reverse order, then seen ones in
        /// list order. For example, items A, B, C with A and C unseen give C, A, B.
        /// </summary>
        public List<InventoryItem> GetOrderedPersonalInventoryItemList()
        {
            List<InventoryItem> listaNueva = new List<InventoryItem>();
            if (_unseenInventoryItems == null || _unseenInventoryItems.Count == 0)
            {
                return listaNueva;
            }
            List<InventoryItem> personalModelsList = _items.FindAll(item => item.Rarity.Equals(ModelRarity.PERSONAL));
            IEnumerable<InventoryItem> unSeenItemsInReverse =
                personalModelsList.Where(IsItemUnseen).Reverse();
            IEnumerable<InventoryItem> seenItems =
                personalModelsList.Where(item => !IsItemUnseen(item));
            listaNueva = unSeenItemsInReverse.Concat(seenItems).ToList();

            return listaNueva;
        }

        /// <summary>
        /// Matches by BlueprintId. An index of zero needs no move, and any negative result leaves
        /// the list untouched.
        /// </summary>
        public void MoveItemAsFirst(string modelId)
        {
            int index = _items.IndexOf(item => item.BlueprintId == modelId);
            if (index > 0)
            {
                InventoryItem item = _items[index];
                _items.RemoveAt(index);
                _items.Insert(0, item);
            }
        }

        /// <summary>
        /// Checks both lists by blueprint id. The item's rarity must be one of the four keys filled
        /// by the init methods.
        /// </summary>
        public bool IsItemUnseen(InventoryItem inventoryItem)
        {
            return _unseenInventoryItems[inventoryItem.Rarity].Any(item => item.Equals(inventoryItem.BlueprintId)) ||
                   _unseenRepeatedInventoryItems[inventoryItem.Rarity].Any(item => item.Equals(inventoryItem.BlueprintId));
        }

        /// <summary>
        /// Marks a whole rarity as viewed: both lists are emptied and both stored keys deleted. The
        /// interpolated keys equal the constants because the enum name is the suffix.
        /// </summary>
        public void ModelsRaritiesSeen(ModelRarity rarity)
        {
            if (_unseenInventoryItems.ContainsKey(rarity))
            {
                _unseenInventoryItems[rarity].Clear();
                GameInstances.storage.DeleteKey($"UNSEEN_{rarity}");
            }

            if (_unseenRepeatedInventoryItems.ContainsKey(rarity))
            {
                _unseenRepeatedInventoryItems[rarity].Clear();
                GameInstances.storage.DeleteKey($"UNSEEN_REPEATED_{rarity}");
            }
        }

        /// <summary>
        /// Rewrites the whole list for the rarity after each add. For example, ids ["a","b"] are
        /// stored as "a,b", which InitNewUnseenItems splits back on commas.
        /// </summary>
        private void PersistItemByModelRarity(InventoryItem item)
        {
            ModelRarity rarity = !String.IsNullOrEmpty(item.Rarity.ToString()) ? item.Rarity : ModelRarity.COMMON;
            _unseenInventoryItems[rarity].Add(item.BlueprintId);
            string value = string.Join(",", _unseenInventoryItems[item.Rarity].ToArray());
            GameInstances.storage.SetString($"UNSEEN_{item.Rarity.ToString()}", value);
        }
        
        /// <summary>
        /// Same scheme as the new list, under the "UNSEEN_REPEATED_" key prefix.
        /// </summary>
        private void PersistRepeatedItemByModelRarity(InventoryItem item)
        {
            ModelRarity rarity = !String.IsNullOrEmpty(item.Rarity.ToString()) ? item.Rarity : ModelRarity.COMMON;
            _unseenRepeatedInventoryItems[rarity].Add(item.BlueprintId);
            string value = string.Join(",", _unseenRepeatedInventoryItems[item.Rarity].ToArray());
            GameInstances.storage.SetString($"UNSEEN_REPEATED_{item.Rarity.ToString()}", value);
        }

        /// <summary>
        /// Both null checks guard calls made before the init methods have run.
        /// </summary>
        private void ClearUnseenInventoryItems()
        {
            if (_unseenInventoryItems != null)
            {
                _unseenInventoryItems[ModelRarity.COMMON].Clear();
                _unseenInventoryItems[ModelRarity.RARE].Clear();
                _unseenInventoryItems[ModelRarity.EXCEPTIONAL].Clear();
                _unseenInventoryItems[ModelRarity.PERSONAL].Clear();
                GameInstances.storage.DeleteKey(UNSEEN_INVENTORY_ITEMS_COMMON);
                GameInstances.storage.DeleteKey(UNSEEN_INVENTORY_ITEMS_RARE);
                GameInstances.storage.DeleteKey(UNSEEN_INVENTORY_ITEMS_EXCEPTIONAL);
                GameInstances.storage.DeleteKey(UNSEEN_INVENTORY_ITEMS_PERSONAL);
            }

            if (_unseenRepeatedInventoryItems != null)
            {
                _unseenRepeatedInventoryItems[ModelRarity.COMMON].Clear();
                _unseenRepeatedInventoryItems[ModelRarity.RARE].Clear();
                _unseenRepeatedInventoryItems[ModelRarity.EXCEPTIONAL].Clear();
                _unseenRepeatedInventoryItems[ModelRarity.PERSONAL].Clear();
                GameInstances.storage.DeleteKey(UNSEEN_REPEATED_INVENTORY_ITEMS_COMMON);
                GameInstances.storage.DeleteKey(UNSEEN_REPEATED_INVENTORY_ITEMS_RARE);
                GameInstances.storage.DeleteKey(UNSEEN_REPEATED_INVENTORY_ITEMS_EXCEPTIONAL);
                GameInstances.storage.DeleteKey(UNSEEN_REPEATED_INVENTORY_ITEMS_PERSONAL);
            }
        }

        private void InitUnseenInventoryItems()
        {
            InitNewUnseenItems();
            
            InitRepeatedInventoryItems();
        }

        /// <summary>
        /// Every rarity starts with an empty list, so lookups never miss. A stored string replaces
        /// that list only when it is non-empty, because splitting an empty string would yield one
        /// blank entry that would be counted as unseen.
        /// </summary>
        private void InitRepeatedInventoryItems()
        {
            _unseenRepeatedInventoryItems = new Dictionary<ModelRarity, List<string>>
            {
                {ModelRarity.COMMON, new List<string>()}, {ModelRarity.RARE, new List<string>()},
                {ModelRarity.EXCEPTIONAL, new List<string>()}, {ModelRarity.PERSONAL,new List<string>()}
            };

            var unSeenRepeatedCommonString = GameInstances.storage.GetString(UNSEEN_REPEATED_INVENTORY_ITEMS_COMMON, string.Empty);
            if (unSeenRepeatedCommonString != null && unSeenRepeatedCommonString != string.Empty)
            {
                _unseenRepeatedInventoryItems[ModelRarity.COMMON] = unSeenRepeatedCommonString
                    .Split(new char[] {','}).ToList();
            }

            var unSeenRepeatedRareString = GameInstances.storage.GetString(UNSEEN_REPEATED_INVENTORY_ITEMS_RARE, string.Empty);
            if (unSeenRepeatedRareString != null && unSeenRepeatedRareString != string.Empty)
            {
                _unseenRepeatedInventoryItems[ModelRarity.RARE] = unSeenRepeatedRareString.Split(new char[] {','})
                    .ToList();
            }

            var unSeenRepeatedExceptionalString = GameInstances.storage.GetString(UNSEEN_REPEATED_INVENTORY_ITEMS_EXCEPTIONAL, string.Empty);
            if (unSeenRepeatedExceptionalString != null && unSeenRepeatedExceptionalString != string.Empty)
            {
                _unseenRepeatedInventoryItems[ModelRarity.EXCEPTIONAL] = unSeenRepeatedExceptionalString
                    .Split(new char[] {','}).ToList();
            }

            var unSeenRepeatedPersonalString = GameInstances.storage.GetString(UNSEEN_REPEATED_INVENTORY_ITEMS_PERSONAL, string.Empty);
            if (unSeenRepeatedPersonalString != null && unSeenRepeatedPersonalString != string.Empty)
            {
                _unseenRepeatedInventoryItems[ModelRarity.PERSONAL] = unSeenRepeatedPersonalString
                    .Split(new char[] {','}).ToList();
            }
        }

        /// <summary>
        /// Mirrors InitRepeatedInventoryItems for newly received items, reading the "UNSEEN_" keys.
        /// </summary>
        private void InitNewUnseenItems()
        {
            _unseenInventoryItems = new Dictionary<ModelRarity, List<string>>
            {
                {ModelRarity.COMMON, new List<string>()}, {ModelRarity.RARE, new List<string>()},
                {ModelRarity.EXCEPTIONAL, new List<string>()}, {ModelRarity.PERSONAL,new List<string>()}
            };

            var unSeenCommonString = GameInstances.storage.GetString(UNSEEN_INVENTORY_ITEMS_COMMON, string.Empty);
            if (unSeenCommonString != null && unSeenCommonString != string.Empty)
            {
                _unseenInventoryItems[ModelRarity.COMMON] = unSeenCommonString.Split(new char[] {','}).ToList();
            }

            var unSeenRareString = GameInstances.storage.GetString(UNSEEN_INVENTORY_ITEMS_RARE, string.Empty);
            if (unSeenRareString != null && unSeenRareString != string.Empty)
            {
                _unseenInventoryItems[ModelRarity.RARE] = unSeenRareString.Split(new char[] {','}).ToList();
            }

            var unSeenExceptionalString = GameInstances.storage.GetString(UNSEEN_INVENTORY_ITEMS_EXCEPTIONAL, string.Empty);
            if (unSeenExceptionalString != null && unSeenExceptionalString != string.Empty)
            {
                _unseenInventoryItems[ModelRarity.EXCEPTIONAL] = unSeenExceptionalString.Split(new char[] {','})
                    .ToList();
            }

            var unSeenPersonalString = GameInstances.storage.GetString(UNSEEN_INVENTORY_ITEMS_PERSONAL, string.Empty);
            if (unSeenPersonalString != null && unSeenPersonalString != string.Empty)
            {
                _unseenInventoryItems[ModelRarity.PERSONAL] = unSeenPersonalString.Split(new char[] {','}).ToList();
            }
        }

        /// <summary>
        /// Sums all eight lists, so repeats count once per occurrence. For example, two new COMMON
        /// ids plus one repeated RARE id give 3. Raises no event.
        /// </summary>
        public void CalculateUnseenItems()
        {
            _unseenItems =
                _unseenInventoryItems[ModelRarity.COMMON].Count + _unseenRepeatedInventoryItems[ModelRarity.COMMON].Count +
                _unseenInventoryItems[ModelRarity.RARE].Count + _unseenRepeatedInventoryItems[ModelRarity.RARE].Count +
                _unseenInventoryItems[ModelRarity.EXCEPTIONAL].Count + _unseenRepeatedInventoryItems[ModelRarity.EXCEPTIONAL].Count +
                _unseenInventoryItems[ModelRarity.PERSONAL].Count + _unseenRepeatedInventoryItems[ModelRarity.PERSONAL].Count;
        }

        /// <summary>
        /// Removes every occurrence of the blueprint id from both lists of the item's rarity. Only
        /// memory changes. Storage keeps the old string until the next persist for that rarity
        /// rewrites it or ModelsRaritiesSeen deletes it.
        /// </summary>
        public void RemoveFromUnseenItems(InventoryItem item)
        {
            if (IsItemUnseen(item))
            {
                _unseenInventoryItems[item.Rarity].RemoveAll(i => i.Equals(item.BlueprintId));
                _unseenRepeatedInventoryItems[item.Rarity].RemoveAll(i => i.Equals(item.BlueprintId));
            }
        }
    }

}
