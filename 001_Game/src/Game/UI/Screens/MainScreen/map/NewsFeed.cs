/*
 * Opens the news feed popup from a button and keeps an unread counter in step with AppboyManager.
 * The counter listens to the UnreadNewsfeedsChanged event, which is subscribed in Start and
 * unsubscribed in OnDestroy.
 */
using Garvotor.Utils;
using Game.Appboy.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.Screens.MainScreen.map
{
    public class NewsFeed : MonoBehaviour
    {
        private static AppboyManager AppboyManager
        {
            get { return MonoBehaviourSingleton<AppboyManager>.Instance; }
        }

        public NotificationsCounter NewsfeedsNotis;
        public Button button;

        private void Awake()
        {
            // IsNewsFeedEnabled returns true, so the object always stays active here.
            gameObject.SetActive(IsNewsFeedEnabled());

            button.onClick.AddListener(ShowNewsFeedPopUp);
        }
        
        private void Start()
        {
            // The counter changes only when this event fires; Start does not set an initial value.
            AppboyManager.UnreadNewsfeedsChanged += RefreshUnreadsCount;
        }

        private bool IsNewsFeedEnabled()
        {
            return true;
        }

        private void OnDestroy()
        {
            AppboyManager.UnreadNewsfeedsChanged -= RefreshUnreadsCount;
        }

        private void ShowNewsFeedPopUp()
        {
            NewsfeedsPopup.Show(MonoBehaviourSingleton<AppboyManager>.Instance.Newsfeeds);
        }

        private void RefreshUnreadsCount()
        {
            // Passes force as true for every unread-count change.
            NewsfeedsNotis.SetValue(MonoBehaviourSingleton<AppboyManager>.Instance.UnreadNewsfeedsCount, true);
        }
    }
}
