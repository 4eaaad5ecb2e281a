/*
 * One stage of an island: the model it builds, its state (locked, to buy, active, completed), the
 * price to buy it, and once completed its grade and stats. Activating and completing raise the
 * events the map listens to and flag the change for the map's animations. A stage the player cannot
 * reach yet ("Locked") is one to buy that is locked, as the map shows it; completing a stage opens
 * the next one (of its island, or the next island's first) to be bought, as the server does.
 */
using System;
using System.Linq;
using Game.Data.Player.World.Events;
using Game.Settings;
using Game.Trades;
using Game.Utils.Collections;
using SimpleJSON;

namespace Game.PlayerData
{
    public class Stage
    {
        public event EventHandler<ActivateStageEventArgs> stageActivated;
        public event EventHandler<CompleteStageEventArgs> stageCompleted;

        private bool locked;

        public Stage(Island island, int number, JSONNode data)
        {
            Island = island;
            Number = number;
            Id = data["id"].Value;
            State = EnumUtils.Parse<StageState>(data["state"].Value, true);
            locked = State == StageState.Locked;
            if (locked)
            {
                State = StageState.Deactivated;
            }
            DisplayName = data["displayName"].Value;
            BlueprintId = data["blueprintId"].Value;
            BlueprintVersion = data["blueprintVersion"].AsInt;
            thumbnailUrl = data["thumbnailUrl"].Value;
            Grade = data["grade"].AsInt;
            Cost = data["cost"] == null ? null : CostHelper.GetCost(data["cost"]);
            Stats = new StageStats(data["stats"]);
        }

        public string Id { get; private set; }
        public int Number { get; private set; }
        public Island Island { get; private set; }
        public StageState State { get; private set; }
        public string DisplayName { get; private set; }
        public string BlueprintId { get; private set; }
        public int BlueprintVersion { get; private set; }
        public string thumbnailUrl { get; private set; }
        public int Grade { get; private set; }
        public Cost Cost { get; private set; }
        public StageStats Stats { get; set; }

        public bool AnimateActivated { get; set; }
        public bool AnimateActivatedDone { get; set; }
        public bool AnimateCompleted { get; set; }

        public bool IsLocked
        {
            get { return !GameSettings.DebugIgnoreLocks && (locked || Island.IsLocked); }
        }

        public void Activate()
        {
            State = StageState.Activated;
            locked = false;
            if (!Island.IsActivated)
            {
                Island.Activate();
            }

            if (stageActivated != null)
            {
                stageActivated(this, new ActivateStageEventArgs(this));
            }
        }

        public void Complete(int grade, StageStats stats)
        {
            var firstTime = State != StageState.Completed;
            State = StageState.Completed;
            Grade = Math.Max(Grade, grade);
            Stats = stats;
            if (firstTime)
            {
                AnimateCompleted = true;
                OpenNext();
                if (stageCompleted != null)
                {
                    stageCompleted(this, new CompleteStageEventArgs(this));
                }
            }
        }

        private void OpenNext()
        {
            var nextIsland = Island.World.GetIsland(Island.Number + 1);
            var next = Number < Island.Stages.Count ? Island.Stages[Number] : nextIsland == null ? null : nextIsland.Stages.FirstOrDefault();
            if (next != null && next.locked)
            {
                next.locked = false;
                next.AnimateActivated = true;
            }
        }
    }

    /// <summary>
    /// How a stage was built: seconds, glitches hit, wrong voxels, voxels, best streak, voxels built.
    /// </summary>
    public class StageStats
    {
        public StageStats(int seconds, int glitches, int missed, int totalVoxels, int maxStreak, int builtCount)
        {
            Seconds = seconds;
            Glitches = glitches;
            Missed = missed;
            TotalVoxels = totalVoxels;
            MaxStreak = maxStreak;
            BuiltCount = builtCount;
        }

        public StageStats(JSONNode data)
            : this(data["seconds"].AsInt, data["glitches"].AsInt, data["missed"].AsInt, data["totalVoxels"].AsInt, data["maxStreak"].AsInt, data["builtCount"].AsInt)
        {
        }

        public int Seconds { get; private set; }
        public int Glitches { get; private set; }
        public int Missed { get; private set; }
        public int TotalVoxels { get; private set; }
        public int MaxStreak { get; private set; }
        public int BuiltCount { get; private set; }

        public bool IsEmpty()
        {
            return TotalVoxels == 0 && BuiltCount == 0 && Seconds == 0;
        }

        public JSONClass ToJson()
        {
            return new JSONClass
            {
                { "seconds", new JSONData(Seconds) },
                { "glitches", new JSONData(Glitches) },
                { "missed", new JSONData(Missed) },
                { "totalVoxels", new JSONData(TotalVoxels) },
                { "maxStreak", new JSONData(MaxStreak) },
                { "builtCount", new JSONData(BuiltCount) }
            };
        }
    }
}
