/*
 * The game's way to the platform's notifications: it creates the platform adapter (subclasses pick
 * their own in CreateNotificationAdapter) and passes on scheduling, cancelling, the launch payload
 * and the push token.
 */
using System;
using Garvotor.LocalNotifications.Adapters;
using Garvotor.LocalNotifications.Events;
using Newtonsoft.Json.Linq;

namespace Garvotor.LocalNotifications
{
    public class NotificationService
    {
        protected INotificationAdapter adapter;

        private bool initialized;

        public NotificationService()
        {
            CreateNotificationAdapter();
        }

        public event EventHandler<ReceiveTokenEventArgs> TokenReceived;

        protected virtual void CreateNotificationAdapter()
        {
            adapter = new AndroidNotificationAdapter();
        }

        /// <summary>
        /// Starts listening to the adapter; a token the adapter already had is passed on at once.
        /// </summary>
        public void Initialize()
        {
            if (initialized || adapter == null)
            {
                return;
            }

            initialized = true;
            adapter.TokenReceived += OnAdapterTokenReceived;
            if (!string.IsNullOrEmpty(adapter.Token))
            {
                RaiseTokenReceived(adapter.Token);
            }
        }

        public bool AreNotificationsEnabled()
        {
            return adapter != null && adapter.AreNotificationsEnabled();
        }

        public void ScheduleNotification(LocalNotification notification)
        {
            if (adapter != null)
            {
                adapter.Schedule(notification);
            }
        }

        public void CancelAllNotifications()
        {
            if (adapter != null)
            {
                adapter.CancelAll();
            }
        }

        public JObject TakeLaunchPayload()
        {
            return adapter != null ? adapter.TakeLaunchPayload() : null;
        }

        private void OnAdapterTokenReceived(object sender, ReceiveTokenEventArgs args)
        {
            RaiseTokenReceived(args.Token);
        }

        private void RaiseTokenReceived(string token)
        {
            var handler = TokenReceived;
            if (handler != null)
            {
                handler(this, new ReceiveTokenEventArgs(token));
            }
        }
    }
}
