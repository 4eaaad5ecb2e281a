/*
 * Stand-in for the Android notification system (local notifications and the launch intent). The
 * scheduled notifications are kept in a list and logged; nothing is shown. The launch intent is a
 * file in the device's storage, launch-notification.json, holding the payload of the notification
 * the player opened ({"id": "place", "type": "local"}, maybe with "deepLink"); it is handed on
 * once and removed. The push token comes from subclasses through OnTokenReceived.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Garvotor.LocalNotifications.Events;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Garvotor.LocalNotifications.Adapters
{
    public class AndroidNotificationAdapter : INotificationAdapter
    {
        private const string LaunchPayloadFile = "launch-notification.json";

        private readonly List<LocalNotification> scheduled = new List<LocalNotification>();

        public event EventHandler<ReceiveTokenEventArgs> TokenReceived;

        public string Token { get; private set; }

        public bool AreNotificationsEnabled()
        {
            return true;
        }

        public void Schedule(LocalNotification notification)
        {
            scheduled.Add(notification);
            Debug.LogFormat("[Notifications] scheduled {0}", notification);
        }

        public void CancelAll()
        {
            if (scheduled.Count > 0)
            {
                Debug.LogFormat("[Notifications] cancelled {0} scheduled notification(s)", scheduled.Count);
            }

            scheduled.Clear();
        }

        public JObject TakeLaunchPayload()
        {
            var path = Path.Combine(Application.persistentDataPath, LaunchPayloadFile);
            if (!File.Exists(path))
            {
                return null;
            }

            var text = File.ReadAllText(path);
            File.Delete(path);
            return JObject.Parse(text);
        }

        protected void OnTokenReceived(string token)
        {
            if (string.IsNullOrEmpty(token) || token == Token)
            {
                return;
            }

            Token = token;
            var handler = TokenReceived;
            if (handler != null)
            {
                handler(this, new ReceiveTokenEventArgs(token));
            }
        }
    }
}
