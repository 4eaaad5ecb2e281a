/*
 * Builds a lookup of a player's base from JSON: lots, their patches and those patches' spots, each
 * flattened into a dictionary keyed by Id, plus a time-skipper definition. The constructor and
 * CopyDataFrom subscribe this object to each patch's activation event and each spot's place and
 * remove events, and re-raise them as PatchActivated and PlacedModelsChanged. The other members
 * answer queries over those dictionaries or act on every spot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Data.Player.Base.Events;
using Game.Data.Player.Base.Exceptions;
using Game.Utils.Collections;
using JetBrains.Annotations;
using SimpleJSON;

namespace Game.Data.Player.Base
{
    public class PlayerBase
    {
        public delegate void ChangedEventHandler();

        public delegate void PatchActivatedEventHandler();

        private Dictionary<string, Lot> lots;

        private Dictionary<string, Patch> patches;

        private Dictionary<string, Spot> spots;

        private TimeSkipperDefinition _timeSkipperDefinition;

        /// <summary>
        /// A null clock falls back to a SystemClock, and each Lot receives it. The Lots create the
        /// patches and spots, so the patch and spot dictionaries can only be filled after the lots
        /// exist. ToDictionary throws on a repeated Id at any level.
        /// </summary>
        public PlayerBase(JSONNode data, Utils.Infrastructure.IClock clock = null)
        {
            if (clock == null)
            {
                clock = new Utils.Infrastructure.SystemClock();
            }
            lots = (from lot in data["lots"].AsArray.Childs.Select((lotData, index) =>
                      {
                          return new Lot(this, lotData, index, clock);
                      })
                    select lot).ToDictionary((Lot lot) => lot.Id);
            patches = (from patch in lots.Values.SelectMany((Lot lot) => lot.Patches) select patch).ToDictionary((Patch patch) => patch.Id);
            patches.Values.ForEach((Patch patch) =>
            {
                patch.patchActivated += OnPatchActivated;
            });
            spots = (from spot in patches.Values.SelectMany((Patch patch) => patch.Spots) select spot).ToDictionary((Spot spot) => spot.Id);
            // When the data has no timeSkipper node, the default constructor gives a disabled
            // skipper with zero times.
            _timeSkipperDefinition = MakeTimeSkipper(data);
            AttachToSpotEvents();
        }

        private static TimeSkipperDefinition MakeTimeSkipper(JSONNode baseData)
        {
            var timeSkipperNode = baseData["timeSkipper"];
            if (timeSkipperNode == null)
            {
                return new TimeSkipperDefinition();
            } else
            {
                return new TimeSkipperDefinition(timeSkipperNode["accelerationTime"].AsFloat, timeSkipperNode["coolDownTime"].AsFloat, timeSkipperNode["enabled"].AsBool);
            }
        }

        /// <summary>
        /// Removing each handler before adding it keeps exactly one subscription per spot, even
        /// when this runs again from CopyDataFrom over spots that are already attached.
        /// </summary>
        private void AttachToSpotEvents()
        {
            spots.Values.ForEach((Spot spot) =>
            {
                spot.removedItem -= SpotRemovedItem;
                spot.placedItem -= SpotPlacedItem;
                spot.removedItem += SpotRemovedItem;
                spot.placedItem += SpotPlacedItem;
            });
        }

        public event ChangedEventHandler PlacedModelsChanged;

        public event PatchActivatedEventHandler PatchActivated;

        private void OnPatchActivated(object sender, ActivatePatchEventArgs e)
        {
            if (PatchActivated != null)
            {
                PatchActivated();
            }
        }

        private void SpotPlacedItem(object sender, PlaceItemEventArgs e)
        {
            if (PlacedModelsChanged != null)
            {
                PlacedModelsChanged();
            }
        }

        private void SpotRemovedItem(object sender, RemoveItemEventArgs e)
        {
            if (PlacedModelsChanged != null)
            {
                PlacedModelsChanged();
            }
        }

        /// <summary>
        /// Counts spots in the Productive state, whether or not their cycle has finished.
        /// </summary>
        public int PlacedModelsCount
        {
            get
            {
                return spots.Values.Count(spot => spot.IsProductive);
            }
        }

        public int ActiveExtraPatchesCount
        {
            get
            {
                return patches.Values.Count(patch => patch.IsExtra && patch.IsActive);
            }
        }

        /// <summary>
        /// The dictionaries are shared by reference, not copied, so later changes or a ClearAll on
        /// either instance affect both. The handlers of the other instance stay attached, so a spot
        /// event also reaches that instance.
        /// </summary>
        public void CopyDataFrom(PlayerBase other)
        {
            this.lots = other.lots;
            this.patches = other.patches;
            this.spots = other.spots;
            this._timeSkipperDefinition = other._timeSkipperDefinition;
            patches.Values.ForEach((Patch patch) =>
            {
                // Same remove-then-add pattern as AttachToSpotEvents, which avoids double
                // subscription when a patch is already attached here.
                patch.patchActivated -= OnPatchActivated;
                patch.patchActivated += OnPatchActivated;
            });
            AttachToSpotEvents();
        }

        [CanBeNull]
        public Lot GetLot(string lotId)
        {
            return lots.TryGetValue(lotId, out Lot lot) ? lot : null;
        }

        [CanBeNull]
        public Patch GetPatch(string patchId)
        {
            return patches.TryGetValue(patchId, out Patch patch) ? patch : null;
        }

        [CanBeNull]
        public Spot GetSpot(string spotId)
        {
            // A missing Id leaves value at its default, so this returns null, as GetLot and
            // GetPatch do.
            Spot value;
            spots.TryGetValue(spotId, out value);
            return value;
        }

        /// <summary>
        /// Returns a new list on each call, so changes to the list do not touch the dictionary.
        /// </summary>
        public List<Spot> GetSpots()
        {
            return spots.Values.ToList<Spot>();
        }

        public List<Patch> GetPatches()
        {
            return patches.Values.ToList<Patch>();
        }

        public List<String> GetLotIdsOrderByNumber()
        {
            return lots.Values.OrderBy((Lot lot) => lot.Number).Select((Lot lot) => lot.Id).ToList<string>();
        }

        /// <summary>
        /// Only empties the dictionaries. The event handlers stay attached to the removed patches
        /// and spots.
        /// </summary>
        public void ClearAll()
        {
            lots.Clear();
            patches.Clear();
            spots.Clear();
        }
        /// <summary>
        /// True when any spot holds an item whose cycle is not yet ready, as defined by
        /// Spot.IsProducing.
        /// </summary>
        public bool HasProducingSpots()
        {
            return spots.Values.Any((Spot spot) => spot.IsProducing);
        }

        /// <summary>
        /// Pulls every spot's StartTime back by the acceleration time, read as minutes. For
        /// example, with 30 and a spot started at 10:00, the start becomes 09:30, so it is ready 30
        /// minutes sooner. Idle spots have a null StartTime, which stays null. Nothing happens when
        /// the skipper is disabled.
        /// </summary>
        public void AccelerateSpots()
        {
            if (_timeSkipperDefinition.Enabled)
            {
                spots.Values.ForEach((Spot spot) => spot.Accelerate(TimeSpan.FromMinutes(_timeSkipperDefinition.AccelerationTime)));
            }
        }
        
        public bool IsTimeSkipperEnabled()
        {
            return _timeSkipperDefinition.Enabled;
        }

        ///Returns time skipper acceleration time given in minutes
        public float GetTimeSkipperAccelerationTime()
        {
            return _timeSkipperDefinition.AccelerationTime;
        }
    }
}
