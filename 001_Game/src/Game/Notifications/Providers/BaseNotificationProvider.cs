/*
 * Builds the game's gameplay and production reminders. GetNotifications yields nothing until the
 * tutorial is complete. After that it yields at most one soft-currency reminder, one hard-currency
 * reminder and one gameplay reminder, based on the current spots, inventory, map stage and wallet.
 * Capped reminders are LimitedLocalNotification whose Id equals the metrics event name in the
 * payload, so the manager's daily counters are keyed by that name. The constructor hooks inventory
 * changes, waiting for player initialization if needed.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Garvotor.LocalNotifications;
using Garvotor.LocalNotifications.Providers;
using Garvotor.Utils;
using Game.Data.Player.Base;
using Game.Facades;
using Game.Localization;
using Game.Metrics;
using Game.PlayerData;
using Game.Trades;
using Newtonsoft.Json.Linq;

namespace Game.Notifications.Providers
{
    public class BaseNotificationProvider : ILocalNotificationProvider
    {
        #region Constants

        /// <summary>
        /// Minutes added after the last soft-currency spot finishes, before the reminder fires.
        /// </summary>
        private const int SOFT_WAIT_NOTIFICATION_TIME = 60; // Minutes
        /// <summary>
        /// Minutes added after the last hard-currency spot finishes; shorter than the soft delay.
        /// </summary>
        private const int HARD_WAIT_NOTIFICATION_TIME = 10; // Minutes
        /// <summary>
        /// Localization keys passed to getText; the app name key gives every title.
        /// </summary>
        private const string TID_APP_NAME = "TID_voxsy_app_name";
        private const string TID_LOCAL_SOFT = "TID_noti_prodcubos_message";
        private const string TID_LOCAL_HARD = "TID_noti_prodgemas_message";
        private const string TID_LOCAL_PLACE = "TID_noti_place_message";
        private const string TID_LOCAL_HYPERCUBE = "TID_noti_hipercube_message";

        #endregion

        public BaseNotificationProvider()
        {
            // If the player is not ready yet, listeners are attached from OnPlayerInitialized
            // instead, which then unsubscribes so they are attached once.
            if (Player.Instance.IsInitialized)
            {
                AttachBaseChangedEvents();
            }
            else
            {
                Player.Instance.PlayerInitialized += OnPlayerInitialized;
            }
        }

        /// <summary>
        /// Raised on each hypercube or personal item change, with this provider as sender and empty
        /// args.
        /// </summary>
        public event EventHandler<EventArgs> notificationChanged;

        private void AttachBaseChangedEvents()
        {
            AbstractFacade<InventoryFacade>.Instance.AddOnHypercubeItemsChangedListener(OnInventoryChanged);
            AbstractFacade<InventoryFacade>.Instance.AddOnPersonalItemsChangedListener(OnInventoryChanged);
        }

        private void OnInventoryChanged()
        {
            NotificationChanged();
        }

        private void NotificationChanged()
        {
            if (notificationChanged != null)
            {
                notificationChanged(this, EventArgs.Empty);
            }
        }

        private void OnPlayerInitialized(object sender, EventArgs args)
        {
            AttachBaseChangedEvents();
            Player.Instance.PlayerInitialized -= OnPlayerInitialized;
        }

        #region INotificationProvider implementation

        public IEnumerable<LocalNotification> GetNotifications()
        {
            if (!AbstractFacade<PlayerFacade>.Instance.HasCompletedTutorial())
            {
                yield break;
            }

            // Only spots that are productive and not yet ready count. This list is shared by the
            // soft and hard checks below.
            var producingSpots = AbstractFacade<BaseFacade>.Instance.GetSpots()
                .Where(delegate(Spot spot) { return spot.IsProductive && !spot.IsReady; }).ToList();

            foreach (var softCurrenyNotificaton in CalculateSoftCurrencyLocalNotification(producingSpots))
            {
                yield return softCurrenyNotificaton;
            }

            foreach (var hardCurrencyNotification in CalculateHardCurrencyLocalNotification(producingSpots))
            {
                yield return hardCurrencyNotification;
            }

            foreach (var localNotification in CalculateGameplayLocalNotifications())
            {
                yield return localNotification;
            }
        }

        private IEnumerable<LocalNotification> CalculateSoftCurrencyLocalNotification(List<Spot> producingSpots)
        {
            // Example: spots finishing in 5 and 20 minutes give a fire time of now plus 20 plus 60
            // minutes, i.e. 80 minutes out. RemainingTime must have a value for every spot here.
            var softProducingSpots = producingSpots.Where(spot => RewardHelper.GetScAmount(spot.Performance.Reward) > 0)
                .ToList();

            if (softProducingSpots.Count > 0)
            {
                var lastSoftRemainingTime =
                    softProducingSpots.Max(spot => spot.RemainingTime.Value.TotalMilliseconds);

                var date = DateTime.Now.AddMilliseconds(lastSoftRemainingTime)
                    .AddMinutes(SOFT_WAIT_NOTIFICATION_TIME);
                // Capped at twice a day through the Id-keyed counters in MyNotificationsManager.
                yield return CreateLimitedLocalNotification(date, MetricEvents.EVENT_LOCAL_SOFT, TID_LOCAL_SOFT, 2);
            }
        }

        private IEnumerable<LocalNotification> CalculateHardCurrencyLocalNotification(List<Spot> producingSpots)
        {
            var hardProducingSpots = producingSpots.Where(spot => RewardHelper.GetHcAmount(spot.Performance.Reward) > 0)
                .ToList();
            if (hardProducingSpots.Count > 0)
            {
                var lastHardRemainingTime =
                    hardProducingSpots.Max(spot => spot.RemainingTime.Value.TotalMilliseconds);
                var date = DateTime.Now.AddMilliseconds(lastHardRemainingTime)
                    .AddMinutes(HARD_WAIT_NOTIFICATION_TIME);
                // A plain LocalNotification, so the daily cap never applies to the hard-currency
                // reminder.
                yield return CreateLocalNotification(date, MetricEvents.EVENT_LOCAL_HARD, TID_LOCAL_HARD);
            }
        }

        private IEnumerable<LocalNotification> CalculateGameplayLocalNotifications()
        {
            // Gameplay reminders need at least one idle spot; with none, this yields nothing.
            var emptySpots = AbstractFacade<BaseFacade>.Instance.GetSpots().Where(spot => spot.IsIdle).ToList();
            if (emptySpots.Count > 0)
            {
                if (AbstractFacade<InventoryFacade>.Instance.GetInventoryItemsQuantity() > 0)
                {
                    // Items are waiting to be placed: remind in 10 minutes, at most once a day.
                    yield return CreateLimitedLocalNotification(DateTime.Now.AddMinutes(10),
                        MetricEvents.EVENT_LOCAL_PLACE,
                        TID_LOCAL_PLACE, 1);
                }
                else
                {
                    // No items: look up the highest reached stage; a null stage yields nothing.
                    var maxStageReached =
                        AbstractFacade<MapFacade>.Instance.GetStage(AbstractFacade<MapFacade>.Instance
                            .GetMaxStageReached());
                    if (maxStageReached != null)
                    {
                        var costMaxStageReached = CostHelper.GetScAmount(maxStageReached.Cost);
                        // Reminds only when soft currency is below that stage's soft cost, fired 3
                        // hours out, once a day.
                        if (AbstractFacade<WalletFacade>.Instance.GetSoftCurrency() < costMaxStageReached)
                        {
                            yield return CreateLimitedLocalNotification(DateTime.Now.AddHours(3),
                                MetricEvents.EVENT_LOCAL_HYPERCUBE,
                                TID_LOCAL_HYPERCUBE, 1);
                        }
                    }
                }
            }
        }

        #endregion

        private LocalNotification CreateLocalNotification(DateTime date, string notificationId, string messageTid)
        {
            var title = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText(TID_APP_NAME);
            var message = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText(messageTid);
            var payload = CreatePayload(notificationId);
            // Ticker, image and sound are null and the badge number is 1.
            return new LocalNotification(title, message, null, null, null, date, 1, payload);
        }

        private LocalNotification CreateLimitedLocalNotification(DateTime date, string notificationId,
            string messageTid, int maxPerDay)
        {
            var title = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText(TID_APP_NAME);
            var message = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText(messageTid);
            var payload = CreatePayload(notificationId);

            // notificationId serves both as the payload id and as the cap key, e.g.
            // EVENT_LOCAL_PLACE.
            return new LimitedLocalNotification(title, message, null, null, null, date, 1, payload, notificationId,
                maxPerDay);
        }

        private static JObject CreatePayload(string notificationId)
        {
            // The payload marks the notification as local; MyNotificationsManager reads the same
            // id and type fields when tracking a launch.
            var payload = new JObject();
            payload.Add("id", notificationId);
            payload.Add("type", "local");
            return payload;
        }
    }
}
