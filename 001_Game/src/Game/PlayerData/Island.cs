/*
 * Builds one map island from its JSON node: its identity, state, lock and an ordered list of
 * stages numbered from 1. Locked, completed and required-level values are worked out on each read
 * from the state, the lock and the stages. Activate switches the state, notifies listeners and
 * then rechecks triggers.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Data.Player.World.Events;
using Game.Facades;

namespace Game.PlayerData
{
    public class Island
    {
        public event EventHandler<ActivateIslandEventArgs> islandActivated;
        
        public Island(PlayerMap world, int number, JSONNode data)
        {
            World = world;
            Number = number;

            Id = data["id"].Value;
            State = Game.Utils.Collections.EnumUtils.Parse<IslandState>(data["state"]["id"].Value, true);
            Lock = Garvotor.Game.Locks.LockHelper.GetLock(data["state"]["lock"]);
            // The index overload of Select passes each stage's array position, which CreateStage
            // turns into a 1-based number, so the third stage gets Number 3.
            Stages = data["stages"].AsArray.Childs.Select(CreateStage).ToList();
        }

        public PlayerMap World { get; private set; }

        public string Id { get; private set; }

        public int Number { get; private set; }

        public IslandState State { get; private set; }

        public Garvotor.Locks.Definitions.Lock Lock { get; private set; }

        public List<Stage> Stages { get; private set; }

        private Stage CreateStage(JSONNode data, int index)
        {
            return new Stage(this, index + 1, data);
        }

        public bool IsActivated
        {
            get { return State == IslandState.Activated; }
        }

        public bool IsCompleted
        {
            // All returns true for an empty list, so an island without stages counts as completed.
            get { return Stages.All(stage => stage.State == StageState.Completed); }
        }

        public int RequiredLevel
        {
            get
            {
                // Gives 0 when there is no lock or the lock has no level condition.
                var levelUnlockDefinition = Lock == null ? null : Lock.GetUnlockCondition<Game.Locks.Definitions.LevelUnlockDefinition>();
                return levelUnlockDefinition == null
                    ? 0
                    : levelUnlockDefinition.Level;
            }
        }

        public bool IsLocked
        {
            get
            {
                if (Settings.GameSettings.DebugIgnoreLocks)
                {
                    return false;
                }

                // Only an island in the Locked state can report locked, and only while CheckLock
                // returns false for its Lock.
                return State == IslandState.Locked && !Garvotor.Locks.LockService.Instance.CheckLock(Lock);
            }
        }

        public void Activate()
        {
            State = IslandState.Activated;
            if (islandActivated != null)
            {
                // Listeners run after the state change and before CheckTriggers, so they already
                // see IsActivated as true.
                islandActivated(this, new ActivateIslandEventArgs(this));
            }
            TriggersFacade.Instance.CheckTriggers();
        }
    }
}
