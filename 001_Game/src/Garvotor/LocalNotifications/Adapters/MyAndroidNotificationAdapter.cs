/*
 * Android notification adapter that receives the Firebase token. At construction it forwards any
 * token FirebaseManager already holds, then passes every later TokenChanged to OnTokenReceived.
 */
using Garvotor.LocalNotifications.Adapters;
using Garvotor.Utils;
using Game.Notifications;
using UnityEngine;

namespace Garvotor.LocalNotifications.Adapters
{
    public class MyAndroidNotificationAdapter : AndroidNotificationAdapter
    {
        public MyAndroidNotificationAdapter()
        {
            var firebaseManager = MonoBehaviourSingleton<FirebaseManager>.Instance;
            if (firebaseManager.IsTokenAvailable)
            {
                OnTokenReceived(firebaseManager.Token);
            }

            firebaseManager.TokenChanged += OnTokenReceived;
        }
    }
}
