/*
 * Hosts the ranking shown after a stage. It instantiates the ranking prefab under itself,
 * initializes that prefab's RankingView with the stage result, and later builds analytics data
 * from the user's position and grade.
 */
using Garvotor.Game.Ranking;
using Garvotor.Utils.Assets;
using Game.Data.Challenge;
using Game.Metrics;
using UnityEngine;

namespace Game.UI
{
    public class RankingPopup : MonoBehaviour
    {
        private RankingView _rankingView;

        public void InstantiateRankingContainer(StageCompletedData currentStageCompletedData)
        {
            var rankingPath = string.Format("{0}{1}", "Prefabs/Popups/WinStage/", "Ranking");
            var rankingPrefab = AssetsManager.LoadPrefab(rankingPath);
            var rankingContainer = Instantiate(rankingPrefab, transform);
            _rankingView = rankingContainer.GetComponent<RankingView>();
            _rankingView.Initialize(currentStageCompletedData);
        }
        
        /// <summary>
        /// Valid only after InstantiateRankingContainer, since both the view and its
        /// UserRankingPlayer are set there.
        /// </summary>
        public System.Collections.Generic.Dictionary<string,object> GetEventData() =>
            MetricsDataGenerator.DataForShowRanking(_rankingView.UserRankingPlayer.Position, _rankingView.UserRankingPlayer.Grade);
    }
}
