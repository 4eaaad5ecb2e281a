// Stand-in for the Appboy (Braze) SDK (stubs/Plugins/Appboy): it logs the user, attributes, events and
// purchases it is given; the news feed it answers with holds the cards set in StandInFeed (none unless
// set), delivered to FeedUpdated when a refresh is requested, as the SDK's feed listener would be.
using System;
using System.Collections.Generic;
using Appboy.Models;
using Appboy.Models.Cards;
using UnityEngine;

namespace Appboy
{
    public static class AppboyBinding
    {
        static readonly List<Card> standInFeed = new List<Card>();

        /// <summary>Raised with the whole news feed after RequestFeedRefresh.</summary>
        public static event Action<Feed> FeedUpdated;

        /// <summary>The cards the stand-in service has for this user (empty: no campaign is running).</summary>
        public static List<Card> StandInFeed
        {
            get { return standInFeed; }
        }

        public static void ChangeUser(string userId)
        {
            Debug.Log("Appboy: change user " + userId);
        }

        public static void SetUserEmail(string email)
        {
            Debug.Log("Appboy: user email " + email);
        }

        public static void SetCustomUserAttribute(string key, bool value)
        {
            LogAttribute(key, value);
        }

        public static void SetCustomUserAttribute(string key, int value)
        {
            LogAttribute(key, value);
        }

        public static void SetCustomUserAttribute(string key, float value)
        {
            LogAttribute(key, value);
        }

        public static void SetCustomUserAttribute(string key, string value)
        {
            LogAttribute(key, value);
        }

        public static void LogCustomEvent(string eventName, Dictionary<string, object> properties)
        {
            Debug.Log("Appboy: custom event " + eventName + " " + Describe(properties));
        }

        public static void LogPurchase(string productId, string currencyCode, decimal price, int quantity,
            Dictionary<string, object> properties)
        {
            Debug.Log("Appboy: purchase " + productId + " x" + quantity + " at " + price + " " + currencyCode + " " + Describe(properties));
        }

        public static void RequestFeedRefresh()
        {
            var feed = new Feed(new List<Card>(standInFeed));
            Debug.Log("Appboy: news feed refreshed, " + feed.Cards.Count + " cards");
            if (FeedUpdated != null)
            {
                FeedUpdated(feed);
            }
        }

        public static void LogFeedDisplayed()
        {
            Debug.Log("Appboy: news feed displayed");
        }

        public static void LogFeedCardImpression(string cardId)
        {
            Debug.Log("Appboy: card impression " + cardId);
            Card card = standInFeed.Find(c => c.ID == cardId);
            if (card != null)
            {
                card.Viewed = true;
            }
        }

        public static void LogFeedCardClick(string cardId)
        {
            Debug.Log("Appboy: card click " + cardId);
        }

        static void LogAttribute(string key, object value)
        {
            Debug.Log("Appboy: user attribute " + key + "=" + value);
        }

        static string Describe(Dictionary<string, object> properties)
        {
            if (properties == null)
            {
                return "{}";
            }
            var parts = new List<string>();
            foreach (var pair in properties)
            {
                parts.Add(pair.Key + "=" + pair.Value);
            }
            return "{" + string.Join(", ", parts.ToArray()) + "}";
        }
    }
}

namespace Appboy.Models
{
    /// <summary>The news feed as the SDK hands it over.</summary>
    public class Feed
    {
        public Feed(List<Card> cards)
        {
            Cards = cards;
        }

        public List<Card> Cards { get; private set; }
    }
}

namespace Appboy.Models.Cards
{
    public enum CardType { BannerImage, CaptionedImage, ClassicCard, TextAnnouncement }

    /// <summary>One news feed card; Created is in seconds since 1970 (UTC).</summary>
    public class Card
    {
        public string ID { get; set; }

        public CardType Type { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string ImageUrl { get; set; }

        public string Url { get; set; }

        public long Created { get; set; }

        public bool Viewed { get; set; }

        public Dictionary<string, string> Extras { get; set; }
    }
}
