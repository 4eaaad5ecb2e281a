/*
 * Builds the player's world map from JSON, indexing islands and all their stages by id, and
 * listens to every stage. Each stage activation or completion becomes a Changed notification
 * followed by the map's own stageActivated or stageCompleted event. StagesCompleted is counted at
 * load and then advanced by completion events, while IslandsActivated is counted only at load and
 * in CopyDataFrom. MaxIslandReached and MaxStageReached derive progress from lock and completion
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Data.Player.World.Events;
using SimpleJSON;

namespace Game.PlayerData
{
    public class PlayerMap
    {
        public event EventHandler<ActivateStageEventArgs> stageActivated;
        public event EventHandler<CompleteStageEventArgs> stageCompleted;
        public event Action Changed;

        private Dictionary<string, Island> islands;
        private Dictionary<string, Stage> stages;
        public int IslandsActivated { get; private set; }
        public int StagesCompleted { get; private set; }
        public Garvotor.Game.Ranking.FakeRanking FakeRanking { get; private set; }

        public PlayerMap(JSONNode data)
        {
            // Islands are numbered 1, 2, 3 by array position. ToDictionary throws if two islands
            // share an id, and the next step does the same for stage ids across all islands.
            islands = data["islands"].AsArray.Childs.Select((islandData, index) => 
                new Island(this, index + 1, islandData)
                ).ToDictionary(island => island.Id);
            stages = islands.Values.SelectMany(island => island.Stages).ToDictionary(stage => stage.Id);
            IslandsActivated = islands.Values.Count(island => island.State == IslandState.Activated);
            StagesCompleted =
                stages.Values.Count(stage => stage.State == StageState.Completed);
            
            // Subscribing every stage here is what lets the map re-raise their events.
            stages.Values.ToList().ForEach(stage =>
            {
                stage.stageActivated += OnStageActivated;
                stage.stageCompleted += OnStageCompleted;
            });
        }

        public void LoadFakeRankingPlayers()
        {
            if (FakeRanking == null)
            {
                FakeRanking = Garvotor.Game.Ranking.FakeRankingFactory.Create();
            }
        }

        public void CopyDataFrom(PlayerMap other)
        {
            // Takes the other map's dictionaries themselves, so both maps then share the same
            // Island and Stage objects, and this map also subscribes to those stages.
            this.islands = other.islands;
            this.stages = other.stages;
            IslandsActivated = islands.Values.Count(island => island.State == IslandState.Activated);
            StagesCompleted =
                stages.Values.Count(stage => stage.State == StageState.Completed);
            
            this.stages.Values.ToList().ForEach(stage =>
            {
                stage.stageActivated += OnStageActivated;
                stage.stageCompleted += OnStageCompleted;
            });
        }

        public IEnumerable<Island> Islands
        {
            get { return islands.Values; }
        }

        public Island GetIsland(string islandId)
        {
            Island result;
            return islands.TryGetValue(islandId, out result) ? result : null;
        }

        /// <summary>
        /// Linear scan by 1-based Number that returns null when no island matches.
        /// </summary>
        public Island GetIsland(int islandNumber)
        {
            foreach (var island in islands.Values)
            {
                if (island.Number == islandNumber)
                {
                    return island;
                }
            }

            return null;
        }

        public int MaxIslandReached
        {
            get
            {
                var maxIsland = 0;
                foreach (var island in islands.Values)
                {
                    // Counts unlocked islands rather than reading their numbers: with islands 1
                    // and 2 unlocked and 3 locked the result is 2, which MaxStageReached uses as
                    // an island number.
                    if (!island.IsLocked)
                    {
                        maxIsland++;
                    }
                }

                return maxIsland;
            }
        }

        public Stage GetStage(string stageId)
        {
            Stage result;
            return stages.TryGetValue(stageId, out result) ? result : null;
        }

        public Stage GetStage(int stageNumber)
        {
            foreach (var stage in stages.Values)
            {
                if (stage.Number == stageNumber)
                {
                    return stage;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the max stage reached id.
        /// </summary>
        public string MaxStageReached
        {
            get
            {
                var island = GetIsland(MaxIslandReached);
                var maxStage = string.Empty;

                // Remembers the id of each unlocked stage in order and stops at the first unlocked
                // one not completed. With s1 completed, s2 unlocked but open and s3 locked, the
                // result is s2's id. With no unlocked stage it stays empty.
                foreach (var stage in island.Stages)
                {
                    if (!stage.IsLocked)
                    {
                        maxStage = stage.Id;
                        if (stage.State != StageState.Completed)
                        {
                            break;
                        }
                    }
                }

                return maxStage;
            }
        }

        private void OnStageActivated(object sender, ActivateStageEventArgs args)
        {
            if (Changed != null)
            {
                Changed();
            }

            if (stageActivated != null)
            {
                stageActivated(this, args);
            }
        }

        private void OnStageCompleted(object sender, CompleteStageEventArgs args)
        {
            // Incremented before notifying, so Changed and stageCompleted listeners read the new
            // total.
            StagesCompleted++;
            if (Changed != null)
            {
                Changed();
            }

            if (stageCompleted != null)
            {
                stageCompleted(this, args);
            }
        }

        public void ClearAll()
        {
            // Unsubscribes first so the stages stop calling back into this map. Dictionaries
            // shared through CopyDataFrom are emptied for every map holding them.
            stages.Values.ToList().ForEach(stage =>
            {
                stage.stageActivated -= OnStageActivated;
                stage.stageCompleted -= OnStageCompleted;
            });

            islands.Clear();
            stages.Clear();
        }
    }
}
