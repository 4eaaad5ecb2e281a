/*
 * A popup that lists newsfeed cards, newest first. Show opens it through the UI manager with the
 * card list as its parameters. OnPopupInit sorts a copy of the list and, for each card,
 * instantiates a view under content from a prefab chosen by card type, then marks the card viewed
 * with the Appboy manager. Finally it reports the feed display to Appboy and analytics.
 */
using System.Collections.Generic;
using Game.Appboy.Model;
using Game.Metrics;
using Garvotor.Utils.Assets;
using UnityEngine;
using UnityEngine.UI;

using Garvotor.UI;
using Garvotor.Utils;
using TMPro;

using Object = UnityEngine.Object;

namespace Game.UI
{
    public class NewsfeedsPopup : UIPopup
    {
        public class NewsfeedsPopupParameters : UIPopupParameters
        {
            public NewsfeedsPopupParameters(List<NewsfeedCard> newsfeeds)
            {
                Newsfeeds = newsfeeds;
            }
            public List<NewsfeedCard> Newsfeeds { get; private set; }
        }

        public const string POPUP_NAME = "NewsfeedsPopup";

        public Transform content;

        public override Transform GetContainer()
        {
            return MonoBehaviourSingleton<UIManager>.Instance.frontContainer;
        }

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            base.OnPopupInit(parameters);

            // The parameters are expected to be NewsfeedsPopupParameters, which is what Show
            // passes.
            var popupParameters = parameters as NewsfeedsPopupParameters;

            List<NewsfeedCard> cards = SortByCreationDate(popupParameters.Newsfeeds);

            cards.ForEach(ShowNewsfeed);
            RegisterAnalytics();
        }

        private void ShowNewsfeed(NewsfeedCard newsfeed)
        {
            CreateNewsfeedView(newsfeed);
            MonoBehaviourSingleton<AppboyManager>.Instance.RegisterNewsfeedViewed(newsfeed);
        }

        private void CreateNewsfeedView(NewsfeedCard newsfeed)
        {
            // The prefab name is the card type's name plus "Card", so a type named X loads
            // "Prefabs/Popups/News/XCard".
            GameObject prefab = AssetsManager.LoadPrefab("Prefabs/Popups/News/" + GetPrefabName(newsfeed.Type));
            GameObject card = Object.Instantiate(prefab, content);
            // Forces a local scale of one under content, whatever scale the prefab had.
            card.transform.localScale = Vector3.one;

            NewsfeedView view = card.GetComponent<NewsfeedView>();
            view.Setup(newsfeed);
        }

        public override void OnAndroidBackKey()
        {
            // The Android back key closes the popup with the PREMIUM result, and any close
            // callback receives that result.
            ClosePopup(UIPopupResult.PREMIUM);
        }

        private static string GetPrefabName(CardType type)
        {
            return type + "Card";
        }

        private static void RegisterAnalytics()
        {
            MonoBehaviourSingleton<AppboyManager>.Instance.RegisterFeedDisplayed();
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_NAV_VIEW_NEWSFEEDS);
        }

        private static List<NewsfeedCard> SortByCreationDate(List<NewsfeedCard> newsfeeds)
        {
            // Sorting a copy leaves the caller's list untouched. The comparer reverses the date
            // order, so creation dates 3, 1, 2 come out as 3, 2, 1.
            var sortedNewsfeeds = new List<NewsfeedCard>(newsfeeds);
            sortedNewsfeeds.Sort((card1, card2) => card2.CreationDate.CompareTo(card1.CreationDate));
            return sortedNewsfeeds;
        }

        public static UIPopup Show(List<NewsfeedCard> cards, UIPopup.OnPopupClosedDelegate popupClosedCallback = null)
        {
            return MonoBehaviourSingleton<UIManager>.Instance.ShowPopup(POPUP_NAME,
                new NewsfeedsPopupParameters(cards), popupClosedCallback);
        }
    }
}
