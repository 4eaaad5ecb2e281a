/*
 * The game's read-and-change surface over the player model: each facade is one shared instance
 * (X.Instance or AbstractFacade<X>.Instance) that answers from Player.Instance and forwards change
 * listeners to the model's events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Data.Player;
using Game.Data.Player.Base;
using Game.Data.Player.Inventory;
using Game.Base;
using Game.GameData;
using Game.Logic;
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.PlayerData;
using Game.Social;
using Game.Trades;
using Game.Utils;
using Garvotor.Game.Ranking;
using Garvotor.TaskTriggers;
using Garvotor.Utils;
using UnityEngine;

namespace Game.Facades
{
    /// <summary>
    /// Each T gets its own static instance field, because static fields belong to each closed
    /// generic type, so PlayerFacade and WalletFacade never share an object.
    /// </summary>
    public abstract class AbstractFacade<T> where T : new()
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                // The facade is created on the first read of Instance rather than at type load,
                // and later reads return that same object.
                if (instance == null)
                {
                    instance = new T();
                }

                return instance;
            }
        }

        /// <summary>
        /// Every facade call reads Player.Instance at call time, so the facades keep no player data
        /// of their own and always see the current player object.
        /// </summary>
        protected Player Player
        {
            get { return Player.Instance; }
        }
    }

    public class PlayerFacade : AbstractFacade<PlayerFacade>
    {
        /// <summary>
        /// The task trigger that ends the tutorial; once it has run, the tutorial is completed.
        /// </summary>
        public const string TutorialEndTrigger = "tutorialEnd";

        public bool IsSignedUp() { return Player.IsSignedUp(); }

        public void SignUp(string userId, string accessToken, SocialNetwork socialNetwork) { Player.SignUp(userId, accessToken, socialNetwork); }

        public string GetUserId() { return Player.UserId; }

        public string GetAccessToken() { return Player.UserToken; }

        public SocialNetwork GetSocialNetwork() { return Player.SocialNetwork; }

        public PlayerProfile GetProfile() { return Player.UserProfile; }

        /// <summary>
        /// A profile counts as set only when it exists and reports IsSet; a missing profile gives
        /// false rather than throwing.
        /// </summary>
        public bool HasSetProfile() { return Player.UserProfile != null && Player.UserProfile.IsSet(); }

        public PlayerStats GetStats() { return Player.Stats; }

        public PlayerPreferences GetPreferences() { return Player.Preferences; }

        public int GetUserXp() { return Player.UserXP; }

        public int GetUserLevel() { return Player.UserLevel; }

        public int GetLevelMaxXp() { return Player.LevelMaxXp; }

        public float GetUserLevelPercent() { return Player.UserLevelPercent; }

        public string GetCampaignTag() { return Player.CampaignTag; }

        public string GetSegment() { return Player.Segment; }

        public bool IsLegacyUser() { return Player.IsLegacyUser; }

        /// <summary>
        /// Whole days since the account was created, measured against server time and truncated, so
        /// 1.9 days gives 1. Without stats the result is 0.
        /// </summary>
        public int GetDaysSinceJoin() { return Player.Stats == null ? 0 : (int)(TimeHelper.ServerTime - Player.Stats.CreationDate).TotalDays; }

        public bool HasCompletedTutorial()
        {
            var preferences = Player.Preferences;
            // Completion is read from the preferences key "taskTrigger-tutorialEnd". A missing
            // value counts as 0, so only a stored value above zero means done, and missing
            // preferences mean not completed.
            return preferences != null && (preferences.GetInt("taskTrigger-" + TutorialEndTrigger) ?? 0) > 0;
        }

        public bool IsPlayerInTutorial() { return !HasCompletedTutorial(); }

        /// <summary>
        /// True only while exactly one random play is counted: zero plays gives false, and so does
        /// a second play.
        /// </summary>
        public bool IsFirstHypercubePlayed() { return Player.Stats != null && Player.Stats.PlayedRandomCount == 1; }

        /// <summary>
        /// These counters go through Stats without a null check, so the stats must be loaded before
        /// they are called.
        /// </summary>
        public void IncrementPersonalModelsCount() { Player.Stats.IncrementPersonalModelsCount(); }

        public void DecrementPersonalModelsCount() { Player.Stats.DecrementPersonalModelsCount(); }

        public void CheckPlayerState() { Player.CheckPlayerState(); }

        /// <summary>
        /// A random challenge is available exactly while NextRandomChallenge is set;
        /// SetNextRandomChallenge(null) has the same effect as RemoveNextRandomChallenge.
        /// </summary>
        public bool RandomChallengeAvailable() { return Player.NextRandomChallenge != null; }

        public ChallengeDefinition GetRandomChallenge() { return Player.NextRandomChallenge; }

        public void SetNextRandomChallenge(ChallengeDefinition challenge) { Player.NextRandomChallenge = challenge; }

        public void RemoveNextRandomChallenge() { Player.NextRandomChallenge = null; }

        public List<IGameModeDefinition> GetGameModeDefinitions() { return Player.GameModeDefinitions; }

        public void AddPlayerInitializedListener(EventHandler<EventArgs> listener) { Player.PlayerInitialized += listener; }

        public void AddXPChangedListener(Player.XPChangedEventHandler listener) { Player.XPChanged += listener; }

        public void RemoveXPChangedListener(Player.XPChangedEventHandler listener) { Player.XPChanged -= listener; }

        /// <summary>
        /// The listener is bound to the profile object that exists at the time of the call, so
        /// UserProfile must already be set.
        /// </summary>
        public void AddUserProfileChangedListener(PlayerProfile.ChangedEventHandler listener) { Player.UserProfile.Changed += listener; }

        public void RemoveUserProfileChangedListener(PlayerProfile.ChangedEventHandler listener) { Player.UserProfile.Changed -= listener; }
    }

    /// <summary>
    /// Currency updates take a signed delta and pass it straight to the wallet; the change
    /// listeners subscribe to events that the wallet itself owns.
    /// </summary>
    public class WalletFacade : AbstractFacade<WalletFacade>
    {
        public int GetSoftCurrency() { return Player.Wallet.SoftCurrency; }

        public int GetHardCurrency() { return Player.Wallet.HardCurrency; }

        public void UpdateSoftCurrency(int delta) { Player.Wallet.UpdateSoftCurrency(delta); }

        public void UpdateHardCurrency(int delta) { Player.Wallet.UpdateHardCurrency(delta); }

        public void AddWalletChangedListener(PlayerWallet.ChangedEventHandler listener) { Player.Wallet.Changed += listener; }

        public void AddSoftCurrencyChangedListener(PlayerWallet.ChangedEventHandler listener) { Player.Wallet.SoftCurrencyChanged += listener; }

        public void RemoveSoftCurrencyChangedListener(PlayerWallet.ChangedEventHandler listener) { Player.Wallet.SoftCurrencyChanged -= listener; }

        public void AddHardCurrencyChangedListener(PlayerWallet.ChangedEventHandler listener) { Player.Wallet.HardCurrencyChanged += listener; }

        public void RemoveHardCurrencyChangedListener(PlayerWallet.ChangedEventHandler listener) { Player.Wallet.HardCurrencyChanged -= listener; }
    }

    public class InventoryFacade : AbstractFacade<InventoryFacade>
    {
        /// <summary>
        /// Read again on every call, so the facade follows whatever inventory the current player
        /// holds.
        /// </summary>
        private PlayerInventory Inventory
        {
            get { return Player.Inventory; }
        }

        public List<InventoryItem> GetItems() { return Inventory.Items; }

        public InventoryItem GetItemByModelId(string modelId) { return Inventory.GetItemByModelId(modelId); }

        public InventoryItem GetItemByBlueprintId(string blueprintId) { return Inventory.GetItemByBlueprintId(blueprintId); }

        /// <summary>
        /// A blueprint counts as owned when any inventory item carries that blueprint id, whatever
        /// its quantity.
        /// </summary>
        public bool IsModelAlreadyOnInventory(string blueprintId) { return Inventory.GetItemByBlueprintId(blueprintId) != null; }

        public Reward GetItemSellReward(ModelRarity rarity) { return Inventory.GetItemSellReward(rarity); }

        public void AddItem(HypercubeInventoryItem item, bool isUnseen) { Inventory.AddItem(item, isUnseen); }

        public void AddItem(PersonalInventoryItem item, bool isUnseen) { Inventory.AddItem(item, isUnseen); }

        public void TakeItem(InventoryItem item)
        {
            // Only PERSONAL items take the personal removal path; HYPERCUBE, BASE and every other
            // type go through the hypercube path.
            if (item.Type == ModelType.PERSONAL)
            {
                Inventory.TakePersonalItem(item);
            }
            else
            {
                Inventory.TakeHypercubeItem(item);
            }
        }

        /// <summary>
        /// How many models the player holds, counting every copy.
        /// </summary>
        public int GetInventoryItemsQuantity() { return Inventory.Items.Sum(item => item.Quantity); }

        /// <summary>
        /// Gives the same total as GetInventoryItemsQuantity: items with quantities 2 and 3 give 5,
        /// and an empty inventory gives 0.
        /// </summary>
        public int GetInventoryCount() { return GetInventoryItemsQuantity(); }

        public int GetHypercubeModels() { return Inventory.HypercubeModelsInInventory; }

        /// <summary>
        /// A personal model counts as placed when some productive spot in the base carries its
        /// blueprint id; spots that are not productive are ignored.
        /// </summary>
        public bool IsPersonalItemPlaced(string blueprintId) { return Player.Base.GetSpots().Any(spot => spot.IsProductive && spot.BlueprintId == blueprintId); }

        public void MoveItemAsFirst(string modelId) { Inventory.MoveItemAsFirst(modelId); }

        public bool IsLastPage() { return Inventory.IsLastPage(); }

        public List<InventoryItem> GetOrderedInventoryItemList(ModelRarity rarity) { return Inventory.GetOrderedInventoryItemList(rarity); }

        public List<InventoryItem> GetOrderedPersonalInventoryItemList() { return Inventory.GetOrderedPersonalInventoryItemList(); }

        public bool IsItemUnseen(InventoryItem item) { return Inventory.IsItemUnseen(item); }

        public void ModelsRaritiesSeen(ModelRarity rarity) { Inventory.ModelsRaritiesSeen(rarity); }

        public void CalculateUnseenItems() { Inventory.CalculateUnseenItems(); }

        public int GetUnseenItemsCount() { return Inventory.UnseenItemsCount; }

        /// <summary>
        /// Overwrites the unseen count directly, without going through CalculateUnseenItems.
        /// </summary>
        public void SetUnseenItems(int count) { Inventory.UnseenItemsCount = count; }

        public void RemoveFromUnseenItems(InventoryItem item) { Inventory.RemoveFromUnseenItems(item); }

        public void AddOnHypercubeItemsChangedListener(PlayerInventory.ChangedEventHandler listener) { Inventory.HypercubeItemsChanged += listener; }

        public void RemoveOnHypercubeItemsChangedListener(PlayerInventory.ChangedEventHandler listener) { Inventory.HypercubeItemsChanged -= listener; }

        public void AddOnPersonalItemsChangedListener(PlayerInventory.ChangedEventHandler listener) { Inventory.PersonalItemsChanged += listener; }

        public void RemoveOnPersonalItemsChangedListener(PlayerInventory.ChangedEventHandler listener) { Inventory.PersonalItemsChanged -= listener; }

        public void AddUnseenItemsListener(PlayerInventory.UnseenInventoryEventHandler listener) { Inventory.UnseenInventoryChanged += listener; }

        public void RemoveUnseenItemsListener(PlayerInventory.UnseenInventoryEventHandler listener) { Inventory.UnseenInventoryChanged -= listener; }
    }

    public class MapFacade : AbstractFacade<MapFacade>
    {
        public PlayerMap GetMap() { return Player.Map; }

        public IEnumerable<Island> GetIslands() { return Player.Map.Islands; }

        public Island GetIsland(int islandNumber) { return Player.Map.GetIsland(islandNumber); }

        public Stage GetStage(string stageId) { return Player.Map.GetStage(stageId); }

        public int GetMaxIslandReached() { return Player.Map.MaxIslandReached; }

        public string GetMaxStageReached() { return Player.Map.MaxStageReached; }

        public int GetCompletedStages() { return Player.Map.StagesCompleted; }

        /// <summary>
        /// Same value as GetCompletedStages.
        /// </summary>
        public int GetCompletedStagesCount() { return GetCompletedStages(); }

        public void LoadFakeRankingPlayers() { Player.Map.LoadFakeRankingPlayers(); }

        /// <summary>
        /// Calls LoadFakeRankingPlayers every time before it reads FakeRanking, so each returned
        /// ranking comes after a fresh load.
        /// </summary>
        public IRanking GetFakeRanking()
        {
            Player.Map.LoadFakeRankingPlayers();
            return Player.Map.FakeRanking;
        }

        public void AddStageActivatedListener(EventHandler<Data.Player.World.Events.ActivateStageEventArgs> listener) { Player.Map.stageActivated += listener; }

        public void RemoveStageActivatedListener(EventHandler<Data.Player.World.Events.ActivateStageEventArgs> listener) { Player.Map.stageActivated -= listener; }

        public void AddStageCompletedListener(EventHandler<Data.Player.World.Events.CompleteStageEventArgs> listener) { Player.Map.stageCompleted += listener; }

        public void RemoveStageCompletedListener(EventHandler<Data.Player.World.Events.CompleteStageEventArgs> listener) { Player.Map.stageCompleted -= listener; }
    }

    public class BaseFacade : AbstractFacade<BaseFacade>
    {
        private PlayerBase Base
        {
            get { return Player.Base; }
        }

        public Spot GetSpot(string spotId) { return Base.GetSpot(spotId); }

        public List<Spot> GetSpots() { return Base.GetSpots(); }

        /// <summary>
        /// Returns the first productive spot holding the blueprint, in GetSpots order, or null when
        /// there is none; it uses the same match as InventoryFacade.IsPersonalItemPlaced.
        /// </summary>
        public Spot GetSpotWithBlueprint(string blueprintId) { return Base.GetSpots().FirstOrDefault(spot => spot.IsProductive && spot.BlueprintId == blueprintId); }

        public Lot GetLot(string lotId) { return Base.GetLot(lotId); }

        /// <summary>
        /// GetLot's result is used without a null check, so the id must name an existing lot.
        /// Activating only flips the lot's state and raises no event.
        /// </summary>
        public void ActivateLot(string lotId) { Base.GetLot(lotId).Activate(); }

        public int GetLotRequieredLevel(string lotId) { return Base.GetLot(lotId).RequiredLevel; }

        public Patch GetPatch(string patchId) { return Base.GetPatch(patchId); }

        public List<Patch> GetPatches() { return Base.GetPatches(); }

        public int GetPlacedModelsCount() { return Base.PlacedModelsCount; }

        public int GetActiveExtraPatchesCount() { return Base.ActiveExtraPatchesCount; }

        public bool HasProducingSpots() { return Base.HasProducingSpots(); }

        public void AccelerateSpots() { Base.AccelerateSpots(); }

        public bool IsTimeSkipperEnabled() { return Base.IsTimeSkipperEnabled(); }

        public float GetTimeSkipperAccelerationTime() { return Base.GetTimeSkipperAccelerationTime(); }

        public void AddPlacedModelsChangedListener(PlayerBase.ChangedEventHandler listener) { Base.PlacedModelsChanged += listener; }

        /// <summary>
        /// The base screen's map, while the base is shown (null otherwise).
        /// </summary>
        private BaseBuildingMapController MapController
        {
            get
            {
                // Either a missing GameLogic singleton or a missing base-building state gives
                // null, which is the signal the other members use to tell that the base is not
                // showing.
                var state = MonoBehaviourSingleton<GameLogic>.Instance == null ? null : MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding();
                return state == null ? null : state.MapController;
            }
        }

        /// <summary>
        /// Maps a data spot to its on-screen controller by walking the lot, patch and spot
        /// controllers, using the ids from the spot's parent chain. Returns null when the spot id
        /// is unknown or the base map is not showing.
        /// </summary>
        public BaseSpotController GetSpotController(string spotId)
        {
            var spot = GetSpot(spotId);
            var map = MapController;
            if (spot == null || map == null)
            {
                return null;
            }

            // Only the patch controller lookup is null-checked here; the lot controller is
            // expected to exist for any spot that has data.
            var patch = map.GetLotController(spot.Patch.Lot.Id).GetPatchController(spot.Patch.Id);
            return patch == null ? null : patch.GetSpotController(spotId);
        }

        public List<BaseSpotController> GetSpotsControllers(Func<Spot, bool> filter)
        {
            // Filters the data spots first and then drops any spot without a controller, so the
            // result can be shorter than the filtered set and is empty whenever the base is not
            // showing.
            return GetSpots().Where(filter).Select(spot => GetSpotController(spot.Id)).Where(controller => controller != null).ToList();
        }

        /// <summary>
        /// False whenever the base is not showing; each read of MapController repeats the GameLogic
        /// lookup.
        /// </summary>
        public bool AreTooltipsEnabled() { return MapController != null && MapController.TooltipsEnabled; }

        /// <summary>
        /// Call this only while the base screen is showing, because MapController is used without a
        /// null check; the same holds for MapFocus.
        /// </summary>
        public void ScrollToSpot(string lotId, string patchId, string spotId, Action onScrollFinish, float duration)
        {
            MapController.ScrollToSpot(lotId, patchId, spotId, onScrollFinish, duration);
        }

        public void MapFocus(Vector2 target, float duration, Action onFinish) { MapController.FocusTo(target, duration, onFinish); }

        /// <summary>
        /// How many spots are collecting their reward right now (the collect-all button waits for them).
        /// </summary>
        public int CollectingSpotsCount { get; private set; }

        /// <summary>
        /// Call this once before each spot starts collecting and call SubstractCollectingSpot when
        /// it finishes. The count lives on the shared facade instance, so it outlives any single
        /// screen.
        /// </summary>
        public void SumCollectingSpot() { CollectingSpotsCount++; }

        /// <summary>
        /// Clamped at zero, so an extra subtraction at 0 leaves 0 instead of going negative.
        /// </summary>
        public void SubstractCollectingSpot() { CollectingSpotsCount = Math.Max(0, CollectingSpotsCount - 1); }

        public void ResetCollectedSpots() { CollectingSpotsCount = 0; }

        public void AddPatchActivatedListener(PlayerBase.PatchActivatedEventHandler listener) { Base.PatchActivated += listener; }
    }

    public class TriggersFacade : AbstractFacade<TriggersFacade>
    {
        public void CheckTriggers()
        {
            // Does nothing when no TaskTriggersManager singleton exists, so it can be called
            // before the manager is created.
            var manager = MonoBehaviourSingleton<TaskTriggersManager>.Instance;
            if (manager != null)
            {
                manager.CheckTriggers();
            }
        }
    }
}

namespace Game.Utils
{
    /// <summary>
    /// The features the server has switched on for this player (loaded at start).
    /// </summary>
    public class FeatureService : Game.Facades.AbstractFacade<FeatureService>
    {
        /// <summary>
        /// Feature names are stored once each, even when the same name is passed twice.
        /// </summary>
        private readonly HashSet<string> features = new HashSet<string>();

        public void SetFeatures(IEnumerable<string> enabled)
        {
            // Clears the set before adding, so any feature missing from the new list is switched
            // off.
            features.Clear();
            features.UnionWith(enabled);
        }

        /// <summary>
        /// Exact, case-sensitive match against the last list set. Before any SetFeatures call,
        /// every feature reads as off.
        /// </summary>
        public bool IsFeatureEnable(string feature)
        {
            return features.Contains(feature);
        }
    }
}

namespace Game.Utils.FeatureFlag
{
}
