/*
 * The base's ground: lots (opened from a player level) hold patches (bought with gems unless free)
 * that hold the spots where models produce. Performance is what a spot yields and how long it
 * takes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Data.Player.Base.Events;
using Game.Facades;
using Game.Settings;
using Game.Trades;
using Game.Utils.Collections;
using Game.Utils.Infrastructure;
using SimpleJSON;

namespace Game.Data.Player.Base
{
    public enum SpotState
    {
        Locked,
        Idle,
        Productive
    }

    /// <summary>
    /// Locked is a stored per-patch state read from its data; a patch also counts as locked when
    /// its lot is level-locked.
    /// </summary>
    public enum PatchState
    {
        Locked,
        Idle,
        Active
    }

    /// <summary>
    /// Pairs a reward with the time it takes; both values are set once by the constructor and are
    /// read-only outside the class.
    /// </summary>
    public class Performance
    {
        public Performance(Reward reward, TimeSpan duration)
        {
            Reward = reward;
            Duration = duration;
        }

        public Reward Reward { get; private set; }

        public TimeSpan Duration { get; private set; }
    }

    public class Lot
    {
        /// <summary>
        /// The stored operation state is separate from IsLocked: a lot can be Idle here and still
        /// be locked by the player's level.
        /// </summary>
        public enum OperationState
        {
            Locked,
            Idle,
            Active
        }

        public Lot(PlayerBase playerBase, JSONNode data, int index, IClock clock)
        {
            Base = playerBase;
            Id = data["id"].Value;
            // When the data has no "number" field, the lot is numbered from its position in the
            // list, so index 0 becomes lot 1 and index 2 becomes lot 3.
            Number = data["number"] != null ? data["number"].AsInt : index + 1;
            State = EnumUtils.Parse<OperationState>(data["state"].Value, true);
            RequiredLevel = data["requiredLevel"].AsInt;
            // Patches are built in the order of the "patches" array, and each gets this lot as its
            // parent, so Patch.IsLocked can look up the lot's level lock through it.
            Patches = data["patches"].AsArray.Childs.Select(patchData => new Patch(this, patchData, clock)).ToList();
        }

        public PlayerBase Base { get; private set; }
        public string Id { get; private set; }
        public int Number { get; private set; }
        public OperationState State { get; private set; }
        public int RequiredLevel { get; private set; }
        public List<Patch> Patches { get; private set; }

        public bool IsActive
        {
            get { return State == OperationState.Active; }
        }

        /// <summary>
        /// Locked while the player's level is below RequiredLevel. For example, a lot that requires
        /// level 5 is locked at level 4 and open at level 5. The level is read live from
        /// PlayerFacade, so the answer changes as the player levels up without any change to this
        /// lot. GameSettings.DebugIgnoreLocks lifts the lock entirely.
        /// </summary>
        public bool IsLocked
        {
            get { return !GameSettings.DebugIgnoreLocks && PlayerFacade.Instance.GetUserLevel() < RequiredLevel; }
        }

        /// <summary>
        /// Only sets the state: it checks neither IsLocked nor RequiredLevel and raises no event,
        /// unlike Patch.Activate.
        /// </summary>
        public void Activate()
        {
            State = OperationState.Active;
        }
    }

    public class Patch
    {
        /// <summary>
        /// Raised by Activate after the cost is applied and the state is Active, with the patch as
        /// both the sender and the payload.
        /// </summary>
        public event EventHandler<ActivatePatchEventArgs> patchActivated;

        public Patch(Lot lot, JSONNode data, IClock clock)
        {
            Lot = lot;
            Id = data["id"].Value;
            State = EnumUtils.Parse<PatchState>(data["state"].Value, true);
            IsExtra = data["extra"].AsBool;
            // A patch with no "cost" field has a null Cost, so Activate opens it without charging
            // anything.
            Cost = data["cost"] == null ? null : CostHelper.GetCost(data["cost"]);
            // Every spot is built with this patch as its parent and receives the same clock the
            // lot passed down.
            Spots = data["spots"].AsArray.Childs.Select(spotData => new Spot(this, spotData, clock)).ToList();
        }

        public Lot Lot { get; private set; }
        public string Id { get; private set; }
        public PatchState State { get; private set; }
        public bool IsExtra { get; private set; }
        public Cost Cost { get; private set; }
        public List<Spot> Spots { get; private set; }

        public bool IsActive
        {
            get { return State == PatchState.Active; }
        }

        /// <summary>
        /// Locked when the patch's own state is Locked or its lot is level-locked; the debug flag
        /// bypasses both checks.
        /// </summary>
        public bool IsLocked
        {
            get { return !GameSettings.DebugIgnoreLocks && (State == PatchState.Locked || Lot.IsLocked); }
        }

        /// <summary>
        /// Pays the patch's price (if any) and opens it.
        /// </summary>
        public void Activate()
        {
            // The price is applied before the state flips and before listeners are told, so the
            // event always describes an already paid patch.
            if (Cost != null)
            {
                Cost.Apply();
            }

            State = PatchState.Active;
            // The null check skips raising the event when nobody has subscribed.
            if (patchActivated != null)
            {
                patchActivated(this, new ActivatePatchEventArgs(this));
            }
        }
    }
}

namespace Game.Data.Player.Base.Events
{
    /// <summary>
    /// Payloads for spot and patch events; each one only holds the references passed to its
    /// constructor.
    /// </summary>
    public class PlaceItemEventArgs : EventArgs
    {
        public PlaceItemEventArgs(PlayerData.InventoryItem item, Spot spot)
        {
            Item = item;
            Spot = spot;
        }

        public PlayerData.InventoryItem Item { get; private set; }
        public Spot Spot { get; private set; }
    }

    public class RemoveItemEventArgs : EventArgs
    {
        public RemoveItemEventArgs(Spot spot)
        {
            Spot = spot;
        }

        public Spot Spot { get; private set; }
    }

    public class CollectSpotEventArgs : EventArgs
    {
        public CollectSpotEventArgs(Spot spot)
        {
            Spot = spot;
        }

        public Spot Spot { get; private set; }
    }

    public class ActivatePatchEventArgs : EventArgs
    {
        public ActivatePatchEventArgs(Patch patch)
        {
            Patch = patch;
        }

        public Patch Patch { get; private set; }
    }
}

namespace Game.Data.Player.Base.Exceptions
{
}
