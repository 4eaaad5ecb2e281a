/*
 * Models one slot of a patch that can hold an inventory item and produce a reward on a timed
 * cycle. The constructor reads state, lock, collect count, the placed model, an optional tutorial
 * duration and one Performance for each rarity from JSON, and it restores the running cycle if the
 * spot is productive. PlaceItem, Collect and RemoveItem move the spot between Idle and Productive,
 * keep StartTime and Performance in step, and raise events that PlayerBase listens to. Readiness
 * and remaining time are computed from the injected clock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Game.Locks;
using Garvotor.Locks;
using Garvotor.Locks.Definitions;
using Game.Data.Player.Base.Events;
using Game.Data.Player.Base.Exceptions;
using Game.Settings;
using Game.Trades;
using Game.Utils.Collections;
using Game.Utils.Infrastructure;
using JetBrains.Annotations;
using SimpleJSON;

namespace Game.Data.Player.Base
{
    public class Spot
    {
        /// <summary>
        /// Before this many collects, GetPerformance replaces the cycle duration with TutorialTime
        /// when that is set.
        /// </summary>
        public const int TutorialCollects = 1;

        private readonly IClock _clock;

        public Spot(Patch patch, JSONNode data, IClock clock)
        {
            _clock = clock;
            Patch = patch;
            Id = (string) data["id"];
            State = EnumUtils.Parse<SpotState>(data["state"]["id"].Value);
            Lock = LockHelper.GetLock(data["state"]["lock"]);
            Collects = data["collects"].AsInt;
            var modelData = data["state"]["model"];
            if (modelData != null)
            {
                DisplayName = (string) modelData["displayName"];
                BlueprintId = (string) modelData["blueprintId"];
                BlueprintVersion = modelData["blueprintVersion"].AsInt;
                Rarity = EnumUtils.Parse<Inventory.ModelRarity>(modelData["rarity"].Value, true);
                Type = EnumUtils.Parse<Inventory.ModelType>(modelData["type"].Value, true);
            }
            var tutorialData = data["tutorialTime"];
            if (tutorialData != null)
            {
                TutorialTime = TimeSpan.FromSeconds(tutorialData.AsInt);
            }
            var performances = data["performances"];
            // Builds a Performance for every ModelRarity value, so the performances node is read
            // once for each rarity name.
            PerformancePerRarity =
                EnumUtils.GetValues<Inventory.ModelRarity>().ToDictionary(rarity => rarity, rarity =>
                    {
                        var rarityData = performances[rarity.ToString()];
                        var reward = RewardHelper.GetReward(rarityData);
                        var duration = TimeSpan.FromSeconds(rarityData["duration"].AsDouble);
                        return new Performance(reward, duration);
                    }
                );

            // Only a productive spot has a running cycle, so StartTime and Performance stay null
            // for other states.
            if (IsProductive)
            {
                StartTime = _clock.GetDateTime(data["state"]["startedTime"].AsLong);
                var performance = data["state"]["performance"];
                Performance = new Performance(RewardHelper.GetReward(performance),
                    TimeSpan.FromSeconds(performance["duration"].AsInt));
            }
        }

        public event EventHandler<PlaceItemEventArgs> placedItem;

        public event EventHandler<RemoveItemEventArgs> removedItem;

        public event EventHandler<CollectSpotEventArgs> collectedSpot;

        public string Id { get; private set; }

        public Patch Patch { get; private set; }

        public SpotState State { get; private set; }
        
        public string DisplayName { get; private set; }
        
        public string BlueprintId { get; private set; }

        public int BlueprintVersion { get; private set; }

        public int Collects { get; private set; }

        public Inventory.ModelRarity Rarity { get; private set; }
        
        public Inventory.ModelType Type { get; private set; }
        
        public DateTime? StartTime { get; private set; }

        public TimeSpan? TutorialTime { get; private set; }

        public Performance Performance { get; private set; }

        public Dictionary<Inventory.ModelRarity, Performance> PerformancePerRarity { get; private set; }

        public Lock Lock { get; private set; }

        /// <summary>
        /// Under the debug setting a spot is never locked. Otherwise it is locked only when it is
        /// in the Locked state and LockService reports its Lock as not satisfied.
        /// </summary>
        public bool IsLocked
        {
            get
            {
                if (GameSettings.DebugIgnoreLocks)
                {
                    return false;
                }
                
                return State == SpotState.Locked && !LockService.Instance.CheckLock(Lock);
            }
        }
        
        public bool IsProductive { get => State == SpotState.Productive; }

        public bool IsIdle { get => State == SpotState.Idle; }
        
        /// <summary>
        /// Reads the clock on each access, so the value can change between calls.
        /// </summary>
        public bool IsReady { get => IsReadyOn(_clock.Now()); }
        
        /// <summary>
        /// Null when no cycle is running, zero once ready, otherwise the time left until StartTime
        /// plus Duration. For example, a start of 10:00, 30 minutes of duration and a time of 10:20
        /// give 10 minutes.
        /// </summary>
        public TimeSpan? RemainingTime 
        {
            get
            {
                if (!StartTime.HasValue)
                {
                    return null;
                }
                var now = _clock.Now();
                var endTime = StartTime.Value + Performance.Duration;
                var remainingTime = IsReady ? TimeSpan.Zero : endTime - now;
                return remainingTime;
            } 
        }

        /// <summary>
        /// True while an item is placed and its cycle has not finished.
        /// </summary>
        public bool IsProducing { get => IsProductive && !IsReady; }

        /// <summary>
        /// False when no cycle is running. This relies on Performance being set whenever StartTime
        /// is, as PlaceItem, Collect and the constructor do.
        /// </summary>
        public bool IsReadyOn(DateTime dateTime)
        {
            return StartTime.HasValue && dateTime >= StartTime.Value + Performance.Duration;
        }

        /// <summary>
        /// Keeps the reward for the rarity but swaps in the tutorial duration until the first
        /// collect. For example, with Collects 0 and TutorialTime 5 s, the cycle lasts 5 s. Once
        /// Collects reaches 1, the duration for the rarity applies.
        /// </summary>
        private Performance GetPerformance(Inventory.ModelRarity rarity)
        {
            var computedPerformance = PerformancePerRarity[rarity];
            if (Collects < TutorialCollects && TutorialTime != null)
            {
                return new Performance(computedPerformance.Reward, TutorialTime.Value);;
            }
            return computedPerformance;
        }
        
        /// <summary>
        /// Updates all state before raising placedItem, so that PlayerBase listeners counting
        /// productive spots see the new value.
        /// </summary>
        public void PlaceItem(PlayerData.InventoryItem item, DateTime startTime)
        {
            State = SpotState.Productive;
            DisplayName = item.DisplayName;
            BlueprintId = item.BlueprintId;
            BlueprintVersion = item.BlueprintVersion;
            Rarity = item.Rarity;
            Type = item.Type;
            StartTime = startTime;
            Performance = GetPerformance(Rarity);

            if (placedItem != null)
            {
                placedItem(this, new PlaceItemEventArgs(item, this));
            }
        }

        /// <summary>
        /// Rarity and Type keep their last values. Only the fields shown are reset before
        /// removedItem is raised.
        /// </summary>
        public void RemoveItem()
        {
            State = SpotState.Idle;
            DisplayName = null;
            BlueprintId = null;
            BlueprintVersion = 0;
            StartTime = null;
            Performance = null;

            if (removedItem != null)
            {
                removedItem(this, new RemoveItemEventArgs(this));
            }
        }

        /// <summary>
        /// Needs a placed item, because it dereferences Performance. Readiness is not checked here.
        /// The reward of the finished cycle is applied before Performance is recomputed. Collects
        /// is incremented first so that the tutorial duration stops after the first collect.
        /// </summary>
        public void Collect(DateTime startTime)
        {
            StartTime = startTime;
            Performance.Reward.Apply();
            Collects++;
            Performance = GetPerformance(Rarity);
            if (collectedSpot != null)
            {
                collectedSpot(this, new CollectSpotEventArgs(this));
            }
        }

        /// <summary>
        /// Moving StartTime earlier shortens the wait by the given span. A null StartTime stays
        /// null.
        /// </summary>
        public void Accelerate(TimeSpan minutes)
        {
            StartTime = StartTime - minutes;
        }
    }
}
