/*
 * The stage ranking the win popup shows: made-up players with times and grades spread around a
 * good result, with the player placed among them by grade, then time.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Data.Challenge;
using Game.Facades;

namespace Garvotor.Game.Ranking
{
    /// <summary>
    /// One ranking row; Position is 1-based and is set only by GetTopRanking.
    /// </summary>
    public class RankingPlayer
    {
        public string Username { get; set; }
        public string Avatar { get; set; }
        public int Position { get; set; }
        public int Grade { get; set; }
        public int Time { get; set; }
    }

    /// <summary>
    /// Only the current player's row has this type; the made-up rows are plain RankingPlayer.
    /// </summary>
    public class UserRankingPlayer : RankingPlayer
    {
    }

    public class FakeRanking : IRanking
    {
        private readonly List<RankingPlayer> players;

        public FakeRanking(List<RankingPlayer> players)
        {
            this.players = players;
        }

        public List<RankingPlayer> GetTopRanking(StageCompletedData currentStageCompletedData)
        {
            var user = new UserRankingPlayer
            {
                Username = PlayerFacade.Instance.GetProfile().Name,
                Avatar = FakeRankingFactory.AvatarPath + "user",
                Grade = currentStageCompletedData.Grade,
                Time = currentStageCompletedData.Seconds
            };
            // Copies the stored players on each call, so the positions written below leave the
            // held list untouched. Sorts by higher grade, then lower time; the sort is stable and
            // the user comes last, so on an equal grade and time the user ranks below the made-up
            // player.
            var ranking = players.Select(p => new RankingPlayer { Username = p.Username, Avatar = p.Avatar, Grade = p.Grade, Time = p.Time })
                .Concat(new[] { user })
                .OrderByDescending(p => p.Grade).ThenBy(p => p.Time).ToList();
            for (int i = 0; i < ranking.Count; i++)
            {
                ranking[i].Position = i + 1;
            }

            return ranking;
        }
    }

    public static class FakeRankingFactory
    {
        internal const string AvatarPath = "Textures/Avatars/";

        private static readonly string[] Names = { "Luna", "Max", "Nora", "Leo", "Iris" };

        public static FakeRanking Create()
        {
            // With i from 0 to 4, integer division gives grades 3, 3, 2, 2, 1 and times 40, 65,
            // 90, 115, 140. A user with grade 2 in 80 s comes after Luna and Max, ahead of Nora,
            // at position 3.
            var players = Names.Select((name, i) => new RankingPlayer
            {
                Username = name,
                Avatar = AvatarPath + "avatar" + i,
                Grade = 3 - i / 2,
                Time = 40 + 25 * i
            }).ToList();
            return new FakeRanking(players);
        }
    }
}
