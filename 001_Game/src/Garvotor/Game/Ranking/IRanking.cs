/*
 * Declares a source of the top RankingPlayer list for a completed stage.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Garvotor.Game.Ranking
{
    public interface IRanking
    {
        List<RankingPlayer> GetTopRanking(global::Game.Data.Challenge.StageCompletedData currentStageCompletedData);
    }
}
