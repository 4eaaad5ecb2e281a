/*
 * The game's side of the Braze (Appboy) news feed: asks the SDK for the feed, keeps its cards as
 * NewsfeedCards, counts the unread ones (raising UnreadNewsfeedsChanged when that may change) and
 * tells the SDK when the feed and each card are shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Utils;
using UnityEngine;
using SdkBinding = Appboy.AppboyBinding;
using SdkCard = Appboy.Models.Cards.Card;
using SdkCardType = Appboy.Models.Cards.CardType;
using SdkFeed = Appboy.Models.Feed;

namespace Game.Appboy.Model
{
    /// <summary>
    /// AppboyManager subscribes to FeedUpdated in Initialize and unsubscribes in OnDestroy.
    /// RefreshNewsfeeds only asks the SDK for the feed; the cards arrive later through
    /// OnFeedUpdated.
    /// </summary>
    public class AppboyManager : MonoBehaviourSingleton<AppboyManager>
    {
        /// <summary>
        /// card.Created is a count of seconds from this UTC epoch. For example, 86400 gives 2
        /// January 1970, 00:00 UTC.
        /// </summary>
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// The list is replaced on each feed update. A Viewed flag set locally survives only if the
        /// SDK's new card reports it too.
        /// </summary>
        private List<NewsfeedCard> newsfeeds = new List<NewsfeedCard>();
        /// <summary>
        /// The flag makes OnDestroy unsubscribe only when Initialize has subscribed.
        /// </summary>
        private bool subscribed;

        public event Action UnreadNewsfeedsChanged;

        /// <summary>The cards of the last feed received (a copy).</summary>
        public List<NewsfeedCard> Newsfeeds
        {
            // Callers get their own list, but the cards in it are shared, so a Viewed change made
            // through RegisterNewsfeedViewed shows in every copy.
            get { return new List<NewsfeedCard>(newsfeeds); }
        }

        public int UnreadNewsfeedsCount
        {
            // The count is worked out on each read by counting the cards not yet viewed.
            get { return newsfeeds.Count(card => !card.Viewed); }
        }

        protected override void Initialize()
        {
            SdkBinding.FeedUpdated += OnFeedUpdated;
            subscribed = true;
        }

        private void OnDestroy()
        {
            if (subscribed)
            {
                SdkBinding.FeedUpdated -= OnFeedUpdated;
                subscribed = false;
            }
        }

        public void RefreshNewsfeeds()
        {
            // An exception from the SDK is logged and not passed on, and the current cards stay as
            // they are.
            try
            {
                SdkBinding.RequestFeedRefresh();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public void RegisterNewsfeedViewed(NewsfeedCard newsfeed)
        {
            // A null card, or one already viewed, returns early. This logs the impression and
            // raises the event at most once per card object.
            if (newsfeed == null || newsfeed.Viewed)
            {
                return;
            }

            newsfeed.Viewed = true;
            SdkBinding.LogFeedCardImpression(newsfeed.Id);
            RaiseUnreadNewsfeedsChanged();
        }

        public void RegisterFeedDisplayed()
        {
            SdkBinding.LogFeedDisplayed();
        }

        private void OnFeedUpdated(SdkFeed feed)
        {
            // A null feed or a null card list clears the cards. Null entries are dropped from the
            // list.
            var cards = feed != null && feed.Cards != null ? feed.Cards : new List<SdkCard>();
            newsfeeds = cards.Where(card => card != null).Select(ToNewsfeedCard).ToList();
            // The event is raised on every update, even when the unread count stays the same.
            RaiseUnreadNewsfeedsChanged();
        }

        private static NewsfeedCard ToNewsfeedCard(SdkCard card)
        {
            return new NewsfeedCard(card.ID, ToCardType(card.Type), card.Title, card.Description, card.ImageUrl,
                Epoch.AddSeconds(card.Created), card.Viewed);
        }

        /// <summary>
        /// Any SDK card type other than these three is shown as Classic.
        /// </summary>
        private static CardType ToCardType(SdkCardType type)
        {
            switch (type)
            {
                case SdkCardType.BannerImage:
                    return CardType.Banner;
                case SdkCardType.CaptionedImage:
                    return CardType.CaptionedImage;
                case SdkCardType.TextAnnouncement:
                    return CardType.TextAnnouncement;
                default:
                    return CardType.Classic;
            }
        }

        private void RaiseUnreadNewsfeedsChanged()
        {
            // The handler is copied to a local first, so a listener removed between the null check
            // and the call cannot leave it null.
            var handler = UnreadNewsfeedsChanged;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
