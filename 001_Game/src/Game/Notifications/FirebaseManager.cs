/*
 * Sets up Firebase Cloud Messaging as a singleton and republishes the device registration token.
 * Initialize checks Firebase dependencies and subscribes to the messaging token and message events
 * only when they report Available. Any failure is logged and leaves Token empty. OnTokenReceived
 * stores the token and raises TokenChanged only when it differs, so listeners such as the Android
 * notification adapter see each distinct token once.
 */
using System;
using Garvotor;
using Garvotor.Utils;
using Firebase;
using Firebase.Messaging;
using UnityEngine;

namespace Game.Notifications
{
    public class FirebaseManager : MonoBehaviourSingleton<FirebaseManager>
    {
        public event Action<string> TokenChanged;

        public string Token
        {
            get;
            private set;
        }

        public bool IsTokenAvailable
        {
            get { return !string.IsNullOrEmpty(Token); }
        }

        protected override void Initialize()
        {
            try
            {
                // CheckDependencies runs synchronously here. Any status other than Available skips
                // the subscriptions, so TokenReceived never fires and IsTokenAvailable stays
                // false.
                var dependencyStatus = FirebaseApp.CheckDependencies();
                if (dependencyStatus == DependencyStatus.Available)
                {
                    InitializeFirebase();
                }
                else
                {
                    Debug.LogErrorFormat("Skipping firebase initialization. Dependencies status: {0}", dependencyStatus);
                }
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("Skipping firebase initialization. Exception: {0}", e.Message);
                Debug.LogException(e);
            }
        }


        private void InitializeFirebase()
        {
            try
            {
                FirebaseMessaging.TokenReceived += OnTokenReceived;
                FirebaseMessaging.MessageReceived += OnMessageReceived;
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("Skipping firebase initialization. Exception: {0}", e.Message);
                Debug.LogException(e);
            }
        }


        private void OnTokenReceived(object sender, TokenReceivedEventArgs args)
        {
            UnityEngine.Debug.Log("FirebaseManager.OnTokenReceived(): Received Registration Token: " + args.Token);
            // Token is set before TokenChanged is raised, so handlers that read Token inside the
            // event see the new value.
            if (Token != args.Token)
            {
                Token = args.Token;
                if (TokenChanged != null)
                {
                    TokenChanged(args.Token);
                }
            }
        }

        private void OnMessageReceived(object sender, MessageReceivedEventArgs args)
        {
            UnityEngine.Debug.Log("FirebaseManager.OnMessageReceived(): Received a new message from: " +
                                  args.Message.From);
        }
    }
}
