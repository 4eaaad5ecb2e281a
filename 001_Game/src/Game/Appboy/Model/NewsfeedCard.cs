/*
 * One news feed card as the game shows it: layout, texts, image address, creation date (UTC) and
 * whether the player has seen it.
 */
using System;

namespace Game.Appboy.Model
{
    public class NewsfeedCard
    {
        public NewsfeedCard(string id, CardType type, string title, string message, string imageUrl,
            DateTime creationDate, bool viewed)
        {
            Id = id;
            Type = type;
            Title = title;
            Message = message;
            ImageUrl = imageUrl;
            CreationDate = creationDate;
            Viewed = viewed;
        }

        public string Id { get; private set; }
        public CardType Type { get; private set; }
        public string Title { get; private set; }
        public string Message { get; private set; }
        public string ImageUrl { get; private set; }
        public DateTime CreationDate { get; private set; }
        public bool Viewed { get; internal set; }

        /// <summary>Whole calendar days from the card's creation to the given date (never below 0).</summary>
        public int GetDaysOld(DateTime now)
        {
            var days = (int)(now.ToUniversalTime().Date - CreationDate.ToUniversalTime().Date).TotalDays;
            return Math.Max(0, days);
        }
    }
}
