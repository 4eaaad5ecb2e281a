// Stand-in for the Appboy (Braze) SDK (stubs/Plugins/Appboy): it logs the user, attributes, events and
// purchases it is given; a news feed refresh reads the cards of NewsFeed.json beside this file and hands
// them to FeedUpdated, as the SDK's feed listener would, with card images on CardImageHost and the cards
// the user has seen (impressions, kept per user in PlayerPrefs) marked viewed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Appboy.Models;
using Appboy.Models.Cards;
using UnityEngine;
using UnityEngine.StandIn;

namespace Appboy
{
    public static class AppboyBinding
    {
        const string ViewedKey = "Appboy.ViewedCards.";
        static string userId = "";

        /// <summary>Raised with the whole news feed after RequestFeedRefresh.</summary>
        public static event Action<Feed> FeedUpdated;

        /// <summary>The data file the feed is read from (stubs/Plugins/Appboy/NewsFeed.json of the project).</summary>
        public static string FeedFile
        {
            get { return Path.GetFullPath(Path.Combine(Engine.ResourcesRoot, "..", "..", "stubs", "Plugins", "Appboy", "NewsFeed.json")); }
        }

        public static void ChangeUser(string userId)
        {
            AppboyBinding.userId = userId ?? "";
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

        /// <summary>
        /// Reads the cards from FeedFile and raises FeedUpdated before this returns, on the
        /// caller's thread, where the Braze SDK fetches the feed from its servers and reports it
        /// later.
        /// </summary>
        public static void RequestFeedRefresh()
        {
            var feed = new Feed(ReadFeed());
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

        /// <summary>
        /// The impression is only logged and kept in PlayerPrefs under ViewedKey plus the current
        /// user id, where the SDK reports it to Braze; ReadFeed marks these ids viewed on the next
        /// refresh, so a ChangeUser call switches which stored set applies.
        /// </summary>
        public static void LogFeedCardImpression(string cardId)
        {
            Debug.Log("Appboy: card impression " + cardId);
            var viewed = ViewedCards();
            if (!viewed.Contains(cardId))
            {
                viewed.Add(cardId);
                PlayerPrefs.SetString(ViewedKey + userId, string.Join(",", viewed));
                PlayerPrefs.Save();
            }
        }

        public static void LogFeedCardClick(string cardId)
        {
            Debug.Log("Appboy: card click " + cardId);
        }

        static List<string> ViewedCards()
        {
            return PlayerPrefs.GetString(ViewedKey + userId, "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>The cards of the data file (none when it is missing), with this user's seen ones marked viewed.</summary>
        static List<Card> ReadFeed()
        {
            var cards = new List<Card>();
            if (!File.Exists(FeedFile))
            {
                return cards;
            }
            var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            var viewed = ViewedCards();
            using (var doc = JsonDocument.Parse(File.ReadAllText(FeedFile), options))
            {
                foreach (var c in doc.RootElement.GetProperty("cards").EnumerateArray())
                {
                    var id = c.GetProperty("id").GetString();
                    cards.Add(new Card
                    {
                        ID = id,
                        Type = (CardType)Enum.Parse(typeof(CardType), c.GetProperty("type").GetString()),
                        Title = Text(c, "title"),
                        Description = Text(c, "description"),
                        ImageUrl = Text(c, "image") == null ? null : CardImageHost.UrlFor(Text(c, "image")),
                        Url = Text(c, "url"),
                        Created = DateTimeOffset.UtcNow.AddDays(-c.GetProperty("daysOld").GetInt32()).ToUnixTimeSeconds(),
                        Viewed = viewed.Contains(id),
                        Extras = new Dictionary<string, string>()
                    });
                }
            }
            return cards;
        }

        static string Text(JsonElement card, string name)
        {
            JsonElement value;
            return card.TryGetProperty(name, out value) ? value.GetString() : null;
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
