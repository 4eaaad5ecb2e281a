/*
 * Holds the player's lifetime counters and flags, filled from constructor arguments or a JSON
 * node, then copied or reset in place by CopyDataFrom and ClearAll. Counters change only through
 * the Increment and Decrement methods. The four random-match counters raise PlayedRandomChanged
 * after each change, and the first profitable purchase invokes BecameBuyer. The pending-ads
 * methods only move their counter between zero and non-zero. The flags and LastPurchaseDate have
 * public setters and change without notification.
 */
using Game.GameData;
using Game.Logic;
using Game.Utils;
using System;
using UnityEngine;

namespace Game.Data.Player
{
    public class PlayerStats
    {
        /// <summary>
        /// A public delegate field rather than an event, so any holder can replace or invoke it; in
        /// this class it is invoked only from IncrementProfitablePurchases.
        /// </summary>
        public EventHandler<EventArgs> BecameBuyer;

        /// <summary>
        /// IsLegacyUser is not a parameter, so it stays false here until set from JSON,
        /// CopyDataFrom or its setter.
        /// </summary>
        public PlayerStats(DateTime creationDate, int profitablePurchasesCount, int purchasesCount,
            int soldModelsCount, int cumulativeLoginDays, int cumulativePendingAds, int playedRandomCount,
            int wonRandomCount, int lostRandomCount, int quitRandomCount, int personalModelsCount,
            bool hasEverPlayedFreeMode, DateTime lastPurchaseDate, bool hasEverReplacedModel=false, bool hasEverRemovedModel=false, bool hasEverTimeSkipped=false)
        {
            CreationDate = creationDate;
            ProfitablePurchasesCount = profitablePurchasesCount;
            PurchasesCount = purchasesCount;
            SoldModelsCount = soldModelsCount;
            CumulativeLoginDays = cumulativeLoginDays;
            CumulativePendingAds = cumulativePendingAds;
            PlayedRandomCount = playedRandomCount;
            WonRandomCount = wonRandomCount;
            LostRandomCount = lostRandomCount;
            QuitRandomCount = quitRandomCount;
            PersonalModelsCount = personalModelsCount;
            HasEverPlayedFreeMode = hasEverPlayedFreeMode;
            LastPurchaseDate = lastPurchaseDate;
            HasEverReplacedModel = hasEverReplacedModel;
            HasEverRemovedModel = hasEverRemovedModel;
            HasEverTimeSkipped = hasEverTimeSkipped;
        }

        public PlayerStats(SimpleJSON.JSONNode data)
        {
            // Dates arrive as long values and become DateTime through TimeHelper.GetDateTime,
            // while counters and flags use AsInt and AsBool.
            CreationDate = TimeHelper.GetDateTime(data["creationDate"].AsLong);
            ProfitablePurchasesCount = data["profitablePurchasesCount"].AsInt;
            PurchasesCount = data["purchasesCount"].AsInt;
            SoldModelsCount = data["soldModelsCount"].AsInt;
            CumulativeLoginDays = data["cumulativeLoginDays"].AsInt;
            // Read from the JSON key "cumulativePendentAds", which differs from the property name;
            // keep that key when changing the serialized data.
            CumulativePendingAds = data["cumulativePendentAds"].AsInt;
            PlayedRandomCount = data["playedRandomCount"].AsInt;
            WonRandomCount = data["wonRandomCount"].AsInt;
            LostRandomCount = data["lostRandomCount"].AsInt;
            QuitRandomCount = data["quitRandomCount"].AsInt;
            PersonalModelsCount = data["personalModelsCount"].AsInt;
            HasEverPlayedFreeMode = data["hasEverPlayedFreeMode"].AsBool;
            LastPurchaseDate = TimeHelper.GetDateTime(data["lastPurchaseDate"].AsLong);
            HasEverReplacedModel = data["hasEverReplacedModel"].AsBool;
            HasEverRemovedModel = data["hasEverRemovedModel"].AsBool;
            HasEverTimeSkipped = data["hasEverTimeSkipped"].AsBool;
            IsLegacyUser = data["isLegacyUser"].AsBool;
        }

        public DateTime CreationDate { get; private set; }

        public int ProfitablePurchasesCount { get; private set; }

        public int PurchasesCount { get; private set; }

        public int SoldModelsCount { get; private set; }

        public int CumulativeLoginDays { get; private set; }

        public int CumulativePendingAds { get; private set; }

        public int PlayedRandomCount { get; private set; }

        public int WonRandomCount { get; private set; }

        public int LostRandomCount { get; private set; }

        public int QuitRandomCount { get; private set; }

        public int PersonalModelsCount { get; private set; }

        public bool HasEverPlayedFreeMode { get; set; }

        public DateTime LastPurchaseDate { get; set; }

        public bool HasEverReplacedModel { get; set; }

        public bool HasEverRemovedModel { get; set; }

        public bool HasEverTimeSkipped { get; set; }

        public bool IsLegacyUser { get; set; }

        /// <summary>
        /// Raised with no arguments by every random-match increment, so listeners read the new
        /// counts from this object.
        /// </summary>
        public event PlayedRandomEventHandler PlayedRandomChanged;

        /// <summary>
        /// Overwrites every property in place, IsLegacyUser included, without raising events, so
        /// this instance and its subscribers stay attached.
        /// </summary>
        public void CopyDataFrom(PlayerStats other)
        {
            CreationDate = other.CreationDate;
            ProfitablePurchasesCount = other.ProfitablePurchasesCount;
            PurchasesCount = other.PurchasesCount;
            SoldModelsCount = other.SoldModelsCount;
            CumulativeLoginDays = other.CumulativeLoginDays;
            CumulativePendingAds = other.CumulativePendingAds;
            PlayedRandomCount = other.PlayedRandomCount;
            WonRandomCount = other.WonRandomCount;
            LostRandomCount = other.LostRandomCount;
            QuitRandomCount = other.QuitRandomCount;
            PersonalModelsCount = other.PersonalModelsCount;
            HasEverPlayedFreeMode = other.HasEverPlayedFreeMode;
            LastPurchaseDate = other.LastPurchaseDate;
            HasEverReplacedModel = other.HasEverReplacedModel;
            HasEverRemovedModel = other.HasEverRemovedModel;
            HasEverTimeSkipped = other.HasEverTimeSkipped;
            IsLegacyUser = other.IsLegacyUser;
        }

        public void IncrementProfitablePurchases()
        {
            ProfitablePurchasesCount++;
            // Fires only on the step from 0 to 1. Starting at 0, the call makes 1 and invokes
            // BecameBuyer, while a count loaded as 3 goes to 4 silently.
            if (ProfitablePurchasesCount == 1 && BecameBuyer != null)
            {
                BecameBuyer(this, EventArgs.Empty);
            }
        }

        public void IncrementPurchases()
        {
            PurchasesCount++;
        }

        public void IncrementPlayedRandomCount()
        {
            PlayedRandomCount++;
            if (PlayedRandomChanged != null) PlayedRandomChanged();
        }

        public void IncrementWonRandomCount()
        {
            WonRandomCount++;
            if (PlayedRandomChanged != null) PlayedRandomChanged();
        }

        public void IncrementQuitRandomCount()
        {
            QuitRandomCount++;
            if (PlayedRandomChanged != null) PlayedRandomChanged();
        }

        public void IncrementLostRandomCount()
        {
            LostRandomCount++;
            if (PlayedRandomChanged != null) PlayedRandomChanged();
        }

        public void IncrementPersonalModelsCount()
        {
            PersonalModelsCount++;
        }

        public void DecrementPersonalModelsCount()
        {
            PersonalModelsCount--;
        }

        public void IncrementSoldModels()
        {
            SoldModelsCount++;
        }

        /// <summary>
        /// Increments only when the counter is 0, so repeated calls leave it at 1; a value above 1
        /// loaded from JSON is left as it is.
        /// </summary>
        public void IncrementCumulativePendingAds()
        {
            if (!HasPendingAds())
            {
                CumulativePendingAds++;
            }
        }

        /// <summary>
        /// Decrements only when non-zero, so from a non-negative value it stops at 0: 1 becomes 0
        /// and a further call does nothing.
        /// </summary>
        public void DecreaseCumulativePendingAds()
        {
            if (HasPendingAds())
            {
                CumulativePendingAds--;
            }
        }

        /// <summary>
        /// Any non-zero value counts as pending, a negative one included.
        /// </summary>
        public bool HasPendingAds()
        {
            return CumulativePendingAds != 0;
        }

        /// <summary>
        /// Resets every property to zero, false or DateTime.MinValue without raising
        /// PlayedRandomChanged or BecameBuyer; subscribers stay attached.
        /// </summary>
        public void ClearAll()
        {
            CreationDate = DateTime.MinValue;
            ProfitablePurchasesCount = 0;
            PurchasesCount = 0;
            PlayedRandomCount = 0;
            WonRandomCount = 0;
            LostRandomCount = 0;
            QuitRandomCount = 0;
            SoldModelsCount = 0;
            PersonalModelsCount = 0;
            CumulativeLoginDays = 0;
            CumulativePendingAds = 0;
            HasEverPlayedFreeMode = false;
            LastPurchaseDate = DateTime.MinValue;
            HasEverReplacedModel = false;
            HasEverRemovedModel = false;
            HasEverTimeSkipped = false;
            IsLegacyUser = false;
        }

        #region Event Handler Types
        /// <summary>
        /// Signature of PlayedRandomChanged; no arguments are passed.
        /// </summary>
        public delegate void PlayedRandomEventHandler();
        #endregion
    }
}
