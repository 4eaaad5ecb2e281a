/*
 * Forwards game state to a set of analytics taggers through one EventTagger as user properties,
 * named events and revenue. Initialize builds the key set and the tagger list, sends the
 * properties known at startup, then registers two player-initialized handlers. The first handler
 * subscribes to wallet, inventory, base, map, XP, stats and language changes. The second sends the
 * user ID and a full property snapshot. After that, each change handler re-reads only the values
 * it concerns from the facades and sends them as a partial update, and the two currency handlers
 * also emit an out-of-resources event when a balance reaches zero.
 */
using Garvotor.Analytics;
using Garvotor.Analytics.Data;
using Garvotor.Analytics.Taggers;
using Garvotor.Analytics.User;
using Garvotor.Localization;
using Garvotor.Utils;
using Game.Data.Map;
using Game.Data.Map.Model;
using Game.Data.Player;
using Game.Facades;
using Game.Localization;
using Game.Metrics.Taggers;
using Game.Networking.Attributions;
using Game.Networking.Profile;
using Game.PlayerData;
using Game.PlayerData.Valuables;
using Game.Purchasing;
using Game.Purchasing.Decorators;
using Game.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace Game.Metrics
{
    /// <summary>
    /// Singleton through MonoBehaviourSingleton; all analytics traffic from this class goes through
    /// the single eventTagger field.
    /// </summary>
    public class AnalyticsManager : MonoBehaviourSingleton<AnalyticsManager>, IAnalyticsManager
    {
        /// <summary>
        /// Key names for the properties not taken from MetricEvents; Initialize creates it first
        /// because the tagger and every property dictionary depend on it.
        /// </summary>
        private IUserPropertyKeys userPropertyKeys;
        /// <summary>
        /// Passes each event and property update to every tagger from GetTaggers; it is null until
        /// Initialize runs, so SendEvent or SendRevenue called earlier would find no tagger.
        /// </summary>
        private EventTagger eventTagger;

        /// <summary>
        /// Each facade property reads the singleton's Instance on every access instead of caching
        /// it, so handlers use whichever instance is current at that moment.
        /// </summary>
        private WalletFacade WalletFacade { get { return WalletFacade.Instance; } }

        private MapFacade MapFacade { get { return MapFacade.Instance; } }

        private BaseFacade BaseFacade { get { return BaseFacade.Instance; } }

        private PlayerFacade PlayerFacade { get { return PlayerFacade.Instance; } }

        private InventoryFacade InventoryFacade { get { return InventoryFacade.Instance; } }

        /// <summary>
        /// Order matters: the keys must exist before EventTagger.With, and the tagger must exist
        /// before SetInitialProperties and before any player listener can fire.
        /// </summary>
        protected override void Initialize()
        {
            userPropertyKeys = new ValdelinUserPropertyKeys();

            // ToArray runs the GetTaggers iterator once, so the tagger objects are created here
            // and the build-type check inside it is made a single time.
            eventTagger = EventTagger.With(userPropertyKeys, GetTaggers().ToArray());

            SetInitialProperties();

            // Both handlers are registered for the same player-initialized notification; only
            // OnFirstPlayerInitialized detaches itself, so OnPlayerInitialized runs on every
            // initialization.
            PlayerFacade.AddPlayerInitializedListener(OnFirstPlayerInitialized);
            PlayerFacade.AddPlayerInitializedListener(OnPlayerInitialized);
        }

        /// <summary>
        /// Lazy iterator: debug builds yield three taggers and other builds five, because the last
        /// two are added only when Debug.isDebugBuild is false.
        /// </summary>
        private IEnumerable<IAnalyticsTagger> GetTaggers()
        {
            // Debug builds pass the development key and all other builds the production key.
            yield return new AmplitudeTagger(Debug.isDebugBuild ? "YOUR_AMPLITUDE_DEVELOPMENT_API_KEY" : "YOUR_AMPLITUDE_PRODUCTION_API_KEY");
            yield return new UnityTagger();
            yield return new BrazeTagger();

            if (!Debug.isDebugBuild)
            {
                yield return AppsFlyerTagger.ForAllPlatformsWith("YOUR_APPSFLYER_DEV_KEY", "YOUR_APPLE_APP_ID", "com.example.app");
                yield return new CustomFirebaseTagger();
            }
        }

        /// <summary>
        /// Sends the properties known before any player exists: platform, app and device language,
        /// and build version. They go out without a user ID, which OnPlayerInitialized sets later.
        /// </summary>
        private void SetInitialProperties()
        {
            Dictionary<string, object> data = new Dictionary<string, object>
            {
                { MetricEvents.USER_PROPERTY_PLATFORM, EnvironmentUtils.MainPlatform() },
                { userPropertyKeys.LANGUAGE_APP, GameLocalizationManager.Instance.UserLanguage },
                { userPropertyKeys.LANGUAGE_DEVICE, LocalizationManager.Instance.GetSystemLanguage() },
                { MetricEvents.USER_PROPERTY_VERSION, new Garvotor.VersionName().Get }
            };

            eventTagger.SetUserProperties(new Garvotor.Analytics.Data.Properties(data));
        }

        public void SendEvent(string eventName)
        {
            eventTagger.TagEvent(eventName);
        }

        /// <summary>
        /// Wraps the caller's dictionary in Properties; its keys become the property names attached
        /// to the event.
        /// </summary>
        public void SendEvent(string eventName, Dictionary<string, object> data)
        {
            eventTagger.TagEvent(eventName, new Garvotor.Analytics.Data.Properties(data));
        }

        /// <summary>
        /// RevenueProperties receives the product ID, quantity, amount, receipt and receipt
        /// signature; receiptsign defaults to null when the caller has none.
        /// </summary>
        public void SendRevenue(string productId, int quantity, decimal totalAmount, string receipt, string currency, string receiptsign = null)
        {
            // The decimal amount is converted to double; a price such as 4.99 becomes the nearest
            // double, but very large or very precise values can lose digits.
            RevenueProperties revenueProperties = RevenueProperties.With(productId, quantity, (double)totalAmount, receipt, receiptsign);
            eventTagger.TagRevenueEvent(revenueProperties);
        }

        /// <summary>
        /// Maps the enum to the string sent as the gender property: MALE to "male", FEMALE to
        /// "female", and every other value, NONE included, to "other".
        /// </summary>
        private string GetGenderFrom(UserGender gender)
        {
            switch (gender)
            {
                case UserGender.MALE:
                    return "male";
                case UserGender.FEMALE:
                    return "female";
                default:
                    return "other";
            }
        }

        /// <summary>
        /// Runs on the first player initialization and wires one handler per tracked change, so
        /// later updates send only the properties each source affects.
        /// </summary>
        private void OnFirstPlayerInitialized(object sender, EventArgs eventArgs)
        {
            InventoryFacade.AddOnHypercubeItemsChangedListener(OnInventoryChanged);
            BaseFacade.AddPlacedModelsChangedListener(OnSpotsChanged);
            BaseFacade.AddPatchActivatedListener(OnPatchActivated);
            WalletFacade.AddWalletChangedListener(OnWalletChanged);
            WalletFacade.AddHardCurrencyChangedListener(OnGemsChanged);
            WalletFacade.AddSoftCurrencyChangedListener(OnCoinsChanged);
            // Player, map and stats changes use plain event subscriptions rather than facade
            // listener calls; the map watched is the one GetMap returns at this moment.
            Player.Instance.XPChanged += OnXPChanged;
            MapFacade.GetMap().Changed += OnMapChanged;
            PlayerFacade.GetStats().BecameBuyer += OnBecameBuyer;
            PlayerFacade.GetStats().PlayedRandomChanged += OnPlayedRandomChanged;
            LocalizationManager.Instance.LanguageChanged += OnLocalizationChanged;

            // Detaches this handler from Player.Instance.PlayerInitialized; if it ran again, every
            // subscription above would be added a second time and each change would send duplicate
            // updates.
            Player.Instance.PlayerInitialized -= OnFirstPlayerInitialized;

        }

        /// <summary>
        /// Sends the user ID and every tracked property on each player initialization, not just the
        /// first.
        /// </summary>
        private void OnPlayerInitialized(object sender, EventArgs eventArgs)
        {
            // The collection initializer calls Add for each entry, so two keys with the same
            // string, whether from MetricEvents or userPropertyKeys, would throw
            // ArgumentException. Without a social network the alias is "no" and IS_SOCIAL is
            // false. IS_BUYER is true once ProfitablePurchasesCount exceeds 0, and a null campaign
            // tag becomes an empty string.
            Dictionary<string, object> data = new Dictionary<string, object>
            {
                { MetricEvents.USER_PROPERTY_ID, PlayerFacade.GetUserId() },
                { userPropertyKeys.USERNAME, PlayerFacade.GetProfile().Name },
                { userPropertyKeys.AGE, PlayerFacade.GetProfile().Age },
                { MetricEvents.USER_PROPERTY_SOCIAL_NETWORK, PlayerFacade.GetSocialNetwork() != null ? PlayerFacade.GetSocialNetwork().Alias : "no" },
                { userPropertyKeys.IS_SOCIAL, PlayerFacade.GetSocialNetwork() != null},
                { userPropertyKeys.COINS_BALANCE, WalletFacade.GetSoftCurrency() },
                { userPropertyKeys.GEMS_BALANCE, WalletFacade.GetHardCurrency() },
                { userPropertyKeys.LEVEL, PlayerFacade.GetUserLevel() },
                { userPropertyKeys.IS_BUYER, PlayerFacade.GetStats().ProfitablePurchasesCount > 0},
                { userPropertyKeys.JOIN_DATE, TimeHelper.ToString(PlayerFacade.GetStats().CreationDate) },
                { userPropertyKeys.DAYS_SINCE_JOIN, PlayerFacade.GetDaysSinceJoin() },
                { userPropertyKeys.AB_TEST_GROUP, PlayerFacade.GetCampaignTag() ?? string.Empty},
                { MetricEvents.USER_PROPERTY_AVATARID, PlayerFacade.GetProfile().AvatarId },
                { MetricEvents.USER_PROPERTY_XP, PlayerFacade.GetUserXp() },
                { MetricEvents.USER_PROPERTY_MODELS_IN_INVENTORY, InventoryFacade.GetHypercubeModels() },
                { MetricEvents.USER_PROPERTY_STAGES_COMPLETED, MapFacade.GetCompletedStagesCount() },
                { MetricEvents.MAX_ISLAND_REACHED, MapFacade.GetMaxIslandReached() },
                { MetricEvents.USER_PROPERTY_CUMULATIVE_LOGIN_DAYS, PlayerFacade.GetStats().CumulativeLoginDays },
                { MetricEvents.USER_PROPERTY_CUMULATIVE_PENDENT_ADS, PlayerFacade.GetStats().CumulativePendingAds },
                { MetricEvents.USER_PROPERTY_RANDOMS_PLAYED, PlayerFacade.GetStats().PlayedRandomCount },
                { MetricEvents.USER_PROPERTY_RANDOMS_WON, PlayerFacade.GetStats().WonRandomCount },
                { MetricEvents.USER_PROPERTY_RANDOMS_LOST, PlayerFacade.GetStats().LostRandomCount },
                { MetricEvents.USER_PROPERTY_RANDOMS_QUIT, PlayerFacade.GetStats().QuitRandomCount },
                { MetricEvents.USER_PROPERTY_PERSONAL_MODELS, PlayerFacade.GetStats().PersonalModelsCount },
                { MetricEvents.USER_PROPERTY_PLACED_MODELS, BaseFacade.Instance.GetPlacedModelsCount() },
                { MetricEvents.USER_PROPERTY_EXTRA_PATCHES_BOUGHT, BaseFacade.Instance.GetActiveExtraPatchesCount() },
                { MetricEvents.USER_PROPERTY_IS_LEGACY, PlayerFacade.IsLegacyUser()}
            };

            // Gender is added only when it is set; with NONE the property is left out, whereas
            // OnUserProfileUpdated always sends it and so reports NONE as "other".
            if (PlayerFacade.GetProfile().Gender != UserGender.NONE)
            {
                data.Add(userPropertyKeys.GENDER, GetGenderFrom(PlayerFacade.GetProfile().Gender));
            }

            // The user ID is passed before the snapshot, so the property call comes after the
            // tagger has been given the user.
            eventTagger.SetUserId(PlayerFacade.GetUserId());
            eventTagger.SetUserProperties(new Garvotor.Analytics.Data.Properties(data));
        }

        /// <summary>
        /// The change handlers from here on each send a small dictionary holding just the affected
        /// keys, read fresh from the facades at the moment of the change.
        /// </summary>
        private void OnSpotsChanged()
        {
            Dictionary<string, object> data = new Dictionary<string, object>
            {
                { MetricEvents.USER_PROPERTY_PLACED_MODELS, BaseFacade.Instance.GetPlacedModelsCount() },
            };

            eventTagger.SetUserProperties(new Garvotor.Analytics.Data.Properties(data));
        }

        private void OnPatchActivated()
        {
            Dictionary<string, object> data = new Dictionary<string, object>
            {
                { MetricEvents.USER_PROPERTY_EXTRA_PATCHES_BOUGHT, BaseFacade.Instance.GetActiveExtraPatchesCount() },
            };

            eventTagger.SetUserProperties(new Garvotor.Analytics.Data.Properties(data));
        }

        /// <summary>
        /// The four random-match counters are always reported as one batch, whichever of them
        /// changed.
        /// </summary>
        private void OnPlayedRandomChanged()
        {
            Dictionary<string, object> data = new Dictionary<string, object>
            {
                { MetricEvents.USER_PROPERTY_RANDOMS_PLAYED, PlayerFacade.GetStats().PlayedRandomCount },
                { MetricEvents.USER_PROPERTY_RANDOMS_WON, PlayerFacade.GetStats().WonRandomCount },
                { MetricEvents.USER_PROPERTY_RANDOMS_LOST, PlayerFacade.GetStats().LostRandomCount },
                { MetricEvents.USER_PROPERTY_RANDOMS_QUIT, PlayerFacade.GetStats().QuitRandomCount },
            };

            eventTagger.SetUserProperties(new Garvotor.Analytics.Data.Properties(data));
        }

        /// <summary>
        /// Public, unlike the other handlers: no profile-change listener is registered in this
        /// class, so profile values reach the taggers here only when a caller invokes this method.
        /// </summary>
        public void OnUserProfileUpdated()
        {
            Dictionary<string, object> data = new Dictionary<string, object>
            {
                { userPropertyKeys.USERNAME, PlayerFacade.GetProfile().Name },
                { userPropertyKeys.GENDER, GetGenderFrom(PlayerFacade.GetProfile().Gender) },
                { userPropertyKeys.AGE, PlayerFacade.GetProfile().Age },
                { MetricEvents.USER_PROPERTY_AVATARID, PlayerFacade.GetProfile().AvatarId }
            };

            eventTagger.SetUserProperties(new Garvotor.Analytics.Data.Properties(data));
        }

        /// <summary>
        /// Reports the inventory value and the personal models stat together on every hypercube
        /// item change.
        /// </summary>
        private void OnInventoryChanged()
        {
            Dictionary<string, object> data = new Dictionary<string, object>
            {
                {MetricEvents.USER_PROPERTY_MODELS_IN_INVENTORY, InventoryFacade.GetHypercubeModels()},
                {MetricEvents.USER_PROPERTY_PERSONAL_MODELS, PlayerFacade.GetStats().PersonalModelsCount}
            };

            eventTagger.SetUserProperties(new Garvotor.Analytics.Data.Properties(data));
        }

        /// <summary>
        /// Refreshes both balances on any wallet change; the separate currency handlers below only
        /// check for a zero balance.
        /// </summary>
        private void OnWalletChanged()
        {
            Dictionary<string, object> data = new Dictionary<string, object>
            {
                { userPropertyKeys.COINS_BALANCE, WalletFacade.GetSoftCurrency() },
                { userPropertyKeys.GEMS_BALANCE, WalletFacade.GetHardCurrency() },

            };

            eventTagger.SetUserProperties(new Garvotor.Analytics.Data.Properties(data));
        }

        /// <summary>
        /// XP and level are sent as a pair, so a level change read at the same moment goes out in
        /// the same update.
        /// </summary>
        private void OnXPChanged()
        {
            Dictionary<string, object> data = new Dictionary<string, object>
            {
                { MetricEvents.USER_PROPERTY_XP, PlayerFacade.GetUserXp() },
                { userPropertyKeys.LEVEL, PlayerFacade.GetUserLevel()}
            };

            eventTagger.SetUserProperties(new Garvotor.Analytics.Data.Properties(data));
        }

        /// <summary>
        /// The stage count and maximum island are both re-read on every map change, whether or not
        /// either of them moved.
        /// </summary>
        private void OnMapChanged()
        {
            Dictionary<string, object> data = new Dictionary<string, object>
            {
                { MetricEvents.USER_PROPERTY_STAGES_COMPLETED, MapFacade.GetCompletedStagesCount() },
                { MetricEvents.MAX_ISLAND_REACHED, MapFacade.GetMaxIslandReached()}

            };

            eventTagger.SetUserProperties(new Garvotor.Analytics.Data.Properties(data));
        }

        /// <summary>
        /// Only ever sets IS_BUYER to true; apart from the snapshot in OnPlayerInitialized, nothing
        /// in this class sets it back to false.
        /// </summary>
        private void OnBecameBuyer(object sender, EventArgs args)
        {
            eventTagger.SetUserProperty(userPropertyKeys.IS_BUYER, true);
        }

        /// <summary>
        /// The event arguments are ignored; the new value is read from GameLocalizationManager, not
        /// from the LocalizationManager that raised the event.
        /// </summary>
        private void OnLocalizationChanged(object sender, LanguageChangedEventArgs args)
        {
            eventTagger.SetUserProperty(userPropertyKeys.LANGUAGE_APP, GameLocalizationManager.Instance.UserLanguage);
        }

        private void OnGemsChanged()
        {
            // Fires only when the balance is exactly 0 after a change: going from 5 to 0 sends one
            // "gem" event, going from 5 to 3 sends none, and each later notification that still
            // finds 0 sends another.
            if (WalletFacade.GetHardCurrency() == 0)
            {
                SendEventOutOfResources("gem");
            }
        }

        /// <summary>
        /// Applies the same zero check to coins and tags the event with type "coin".
        /// </summary>
        private void OnCoinsChanged()
        {
            if (WalletFacade.GetSoftCurrency() == 0)
            {
                SendEventOutOfResources("coin");
            }
        }

        /// <summary>
        /// Builds the payload from the current max island, both balances and the currency type,
        /// then sends it through the public SendEvent overload.
        /// </summary>
        private void SendEventOutOfResources(string type)
        {
            Dictionary<string, object> data = MetricsDataGenerator.DataForOutOfResources(MapFacade.GetMaxIslandReached(), WalletFacade.GetSoftCurrency(), WalletFacade.GetHardCurrency(), type);
            SendEvent(MetricEvents.EVENT_MONT_OUT_OF_RESOURCES, data);
        }
    }
}
